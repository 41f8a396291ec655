/*
 * A data holder for a date span and the day labels within it; object initializers must set all
 * three properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace MelroRio.Client.Views
{
    public class DayRange
    {
        public required DateTime DateFrom { get; set; }
        public required DateTime DateTo { get; set; }
        public required ObservableCollection<DayItem> DayItemsInRange { get; set; }
    }
}
