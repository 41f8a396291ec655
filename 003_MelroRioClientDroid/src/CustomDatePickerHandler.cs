/*
 * Removes focus from a DatePicker as soon as its Date changes, by listening to the view's
 * PropertyChanged events between handler connect and disconnect. ConnectHandler subscribes and
 * DisconnectHandler removes the same method, so a connect without a matching disconnect leaves the
 * view holding a reference to this handler.
 */
using Android.Content;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using System.ComponentModel;

namespace MelroRio.Client.Droid
{

    public class CustomDatePickerHandler : DatePickerHandler
    {
        protected override void ConnectHandler(MauiDatePicker platformView)
        {
            if (VirtualView is DatePicker datePicker)
            {
                // Subscribe to property changes
                datePicker.PropertyChanged += DatePicker_PropertyChanged;
            }

            base.ConnectHandler(platformView);
        }

        private void DatePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change raises this event, so only Date changes pass the filter.
            if (sender is DatePicker datePicker && e.PropertyName == nameof(DatePicker.Date))
            {
                // A Date set from code while the picker is not focused skips Unfocus.
                if (datePicker.IsFocused)
                {
                    datePicker.Unfocus();
                }
            }
        }

        protected override void DisconnectHandler(MauiDatePicker platformView)
        {
            if (VirtualView is DatePicker datePicker)
            {
                // Unsubscribe from property changes to avoid memory leaks
                datePicker.PropertyChanged -= DatePicker_PropertyChanged;
            }

            base.DisconnectHandler(platformView);
        }
    }
}
