/*
 * Holds one date, its selection flag and its time slots for data binding. Date and IsSelected
 * raise PropertyChanged on every assignment, even when the new value equals the old one.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MelroRio.Client.Models.Items
{
    public class DateItem : INotifyPropertyChanged
    {
        private DateTime _date;
        /// <summary>
        /// Created once with the item and exposed without a setter, so callers fill and clear this
        /// same collection and views follow its own collection-change events.
        /// </summary>
        private readonly ObservableCollection<SlotItem> _availableTimeSlots = new();
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                _date = value;
                OnPropertyChanged(nameof(Date));
            }            
        }

        public ObservableCollection<SlotItem> AvailableTimeSlots
        {
            get { return _availableTimeSlots; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
