/*
 * A bindable referral row in which each setter stores its value and raises PropertyChanged.
 * DonationsText is computed from a format template and the donation count, so it must be refreshed
 * whenever Donations changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MelroRio.Client.Helpers;
using MelroRio.Client.Resources.Localization;

namespace MelroRio.Client.Models.Items
{
    public class Referral : INotifyPropertyChanged
    {
        private string _donorName;

        public string DonorName
        {
            set
            {
                _donorName = value;
                OnPropertyChanged(nameof(DonorName));
            }
            get => _donorName;
        }


        private string _donorSource;

        public string DonorSource
        {
            set
            {
                _donorSource = value;
                OnPropertyChanged(nameof(DonorSource));
            }
            get => _donorSource;
        }


        private int _donations;

        public int Donations
        {
            set
            {
                _donations = value;
                OnPropertyChanged(nameof(Donations));
                // DonationsText is derived from Donations, so bound views must be told to read it
                // again.
                OnPropertyChanged(nameof(DonationsText));
            }
            get => _donations;
        }


        private string _donationsText = Strings.RewardsTabPage_ReferralsOverview_DonationsTitle;

        /// <summary>
        /// The setter stores a format template, and the getter returns that template filled with
        /// {0}, the donation count, and {1}, the point suffix. For example, a template of {0} {1}
        /// with 3 donations gives 3 followed by Points_Many234.
        /// </summary>
        public string DonationsText
        {
            set
            {
                _donationsText = value;
                OnPropertyChanged(nameof(DonationsText));
            }
            get => MakeDonationsText(_donationsText);
        }

        private string MakeDonationsText(string txt)
        {
            // A blank template shows as empty text instead of reaching string.Format.
            if (string.IsNullOrWhiteSpace(txt))
            {
                return string.Empty;
            }
            return string.Format(txt, Donations, Utils.GetPointsSuffix(_donations));
        }


        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
