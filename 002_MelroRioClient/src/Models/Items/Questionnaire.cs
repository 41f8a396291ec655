/*
 * Bindable summary of a questionnaire: an id, a title, a description and an optional date range.
 * Each setter stores its value and raises PropertyChanged for that one property on every
 * assignment, with no comparison to the old value.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace MelroRio.Client.Models.Items
{
    public class Questionnaire : INotifyPropertyChanged
    {
        private long _id;
        private string _title;
        private string _description;
        /// <summary>
        /// Either bound of the range may be null; nothing in this class checks that DateFrom
        /// precedes DateTo or that either is set.
        /// </summary>
        private Nullable<DateTime> _dateFrom;
        private Nullable<DateTime> _dateTo;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public long Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public Nullable<DateTime> DateFrom
        {
            get { return _dateFrom; }
            set 
            { 
                _dateFrom = value;
                OnPropertyChanged(nameof(DateFrom));
            }
        }

        public Nullable<DateTime> DateTo 
        {
            get { return _dateTo; }
            set
            {
                _dateTo = value;
                OnPropertyChanged(nameof(DateTo));
            }
        }
    }
}
