/*
 * Takes focus away from a Picker right after its selection changes, so the choice closes the
 * control's focused state. ConnectHandler subscribes to SelectedIndexChanged and DisconnectHandler
 * removes the same method, keeping the view from holding this handler after disconnect.
 */
using Android.Content;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using System;
using System.Linq;

namespace MelroRio.Client.Droid
{
    public class CustomPickerHandler : PickerHandler
    {
        protected override void ConnectHandler(MauiPicker platformView)
        {
            if (VirtualView is Picker picker)
            {
                // Subscribe to the SelectedIndexChanged event
                picker.SelectedIndexChanged += Picker_SelectedIndexChanged;
            }
            base.ConnectHandler(platformView);
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sender is the picker whose selection changed; non-Picker senders are ignored.
            if (sender is Picker picker)
            {              
                // A selection changed from code while the picker is not focused, for example
                // resetting SelectedIndex to -1, leaves focus untouched.
                if (picker.IsFocused)
                {
                    picker.Unfocus();
                }
            }
        }
        protected override void DisconnectHandler(MauiPicker platformView)
        {
            if (VirtualView is Picker picker)
            {
                // Unsubscribe from the SelectedIndexChanged event to avoid memory leaks
                picker.SelectedIndexChanged -= Picker_SelectedIndexChanged;
            }

            base.DisconnectHandler(platformView);
        }
    }
}
