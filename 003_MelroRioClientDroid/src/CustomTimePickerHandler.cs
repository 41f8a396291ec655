/*
 * Removes focus from a TimePicker as soon as its Time changes, by listening to the view's
 * PropertyChanged events between handler connect and disconnect. Subscription and removal use the
 * same method on the current VirtualView, so each connect should be matched by a disconnect.
 */
using Android.Content;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using System.ComponentModel;

namespace MelroRio.Client.Droid
{

    public class CustomTimePickerHandler : TimePickerHandler
    {
        protected override void ConnectHandler(MauiTimePicker platformView)
        {
            if (VirtualView is TimePicker timePicker)
            {
                // Subscribe to property changes
                timePicker.PropertyChanged += TimePicker_PropertyChanged;
            }

            base.ConnectHandler(platformView);
        }

        private void TimePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyChanged fires for every property; only Time changes reach the unfocus step.
            if (sender is TimePicker timePicker && e.PropertyName == nameof(TimePicker.Time))
            {
                // A Time set from code while the picker is unfocused skips Unfocus.
                if (timePicker.IsFocused)
                {
                    timePicker.Unfocus();
                }

            }
        }

        protected override void DisconnectHandler(MauiTimePicker platformView)
        {
            if (VirtualView is TimePicker timePicker)
            {
                // Unsubscribe from property changes to avoid memory leaks
                timePicker.PropertyChanged -= TimePicker_PropertyChanged;
            }

            base.DisconnectHandler(platformView);
        }
    }
}
