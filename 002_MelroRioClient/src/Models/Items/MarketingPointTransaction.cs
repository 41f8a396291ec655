/*
 * Bindable row for one points transaction. Plain setters store a value and notify. The two string
 * properties are formatted on demand from TransactionDate and PointsChange, and those two setters
 * also raise notifications for them so bound text stays in step.
 */
using System;
using System.ComponentModel;

namespace MelroRio.Client.Models.Items
{
    public class MarketingPointTransaction : INotifyPropertyChanged
    {
        private bool _isBusy;
        private DateTime? _transactionDate;
        private string _transactionType;
        private string _transactionDescription;
        private int _pointsChange;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public DateTime? TransactionDate
        {
            get { return _transactionDate; }
            set
            {
                _transactionDate = value;
                OnPropertyChanged(nameof(TransactionDate));
                // TransactionDateString has no field of its own, so its notification must follow
                // every date change.
                OnPropertyChanged(nameof(TransactionDateString));
            }
        }

        public string TransactionDateString
        {
            get
            {
                // A missing date shows as an empty string rather than as a default date.
                if (!TransactionDate.HasValue) return string.Empty;
                // Formatted with the current culture's short date pattern.
                return TransactionDate.Value.ToShortDateString();
            }
        }

        public string TransactionType
        {
            get { return _transactionType; }
            set
            {
                _transactionType = value;
                OnPropertyChanged(nameof(TransactionType));
            }
        }

        public string TransactionDescription
        {
            get { return _transactionDescription; }
            set
            {
                _transactionDescription = value;
                OnPropertyChanged(nameof(TransactionDescription));
            }
        }

        public int PointsChange
        {
            get { return _pointsChange; }
            set
            {
                _pointsChange = value;
                OnPropertyChanged(nameof(PointsChange));
                // PointsChangeString is computed from PointsChange, so it is notified with it.
                OnPropertyChanged(nameof(PointsChangeString));
            }
        }

        public string PointsChangeString
        {
            get
            {
                // Non-negative values get an explicit plus sign: 5 gives "+5" and 0 gives "+0",
                // while -3 keeps its own sign as "-3".
                return (PointsChange >= 0) ? string.Format("+{0}", PointsChange) : PointsChange.ToString();
            }
        }
    }
}
