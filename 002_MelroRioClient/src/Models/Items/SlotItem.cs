/*
 * A server slot made bindable, where DisplayValue shows its nullable TimeFrom and TimeTo as
 * localized range text.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MelroRio.Client.Resources.Localization;
using MelroRio.Server;

namespace MelroRio.Client.Models.Items
{
    public class SlotItem : Server.Slot, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A change to TimeFrom or TimeTo also raises DisplayValue; the recursion stops there
        /// because DisplayValue matches neither name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            if (propertyName == nameof(TimeFrom) || propertyName == nameof(TimeTo))
            {
                OnPropertyChanged(nameof(DisplayValue));
            }
        }

        public string DisplayValue
        {
            get
            {
                if (TimeFrom.HasValue && TimeTo.HasValue)
                {
                    // The template refers to argument 0, so the second copy is rewritten to {1: to
                    // point at TimeTo; a template such as {0:HH:mm} gives 08:00 - 09:30.
                    return string.Format(Strings.Format_DateTime_HoursAndMinutes + " - " + Strings.Format_DateTime_HoursAndMinutes.Replace("{0:", "{1:"), TimeFrom.Value, TimeTo.Value);
                }
                // Here the word DateSince or DateUntil takes argument 0, so the time template is
                // shifted to argument 1.
                if (TimeFrom.HasValue && !TimeTo.HasValue)
                {
                    return string.Format("{0} " + Strings.Format_DateTime_HoursAndMinutes.Replace("{0:", "{1:"), Strings.DateSince, TimeFrom.Value);
                }
                if (!TimeFrom.HasValue && TimeTo.HasValue)
                {
                    return string.Format("{0} " + Strings.Format_DateTime_HoursAndMinutes.Replace("{0:", "{1:"), Strings.DateUntil, TimeTo.Value);
                }

                // When neither bound is set, the slot shows the unavailable text.
                return Strings.DateUnavailable;
            }
        }
    }
}
