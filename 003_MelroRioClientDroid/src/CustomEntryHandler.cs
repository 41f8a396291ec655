/*
 * Takes focus away from an Entry once it raises Completed, typically when the user confirms input.
 * The subscription is added in ConnectHandler and removed in DisconnectHandler on the same
 * VirtualView.
 */
using Android.Content;
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using System;

namespace MelroRio.Client.Droid
{
    public class CustomEntryHandler : EntryHandler
    {
        protected override void ConnectHandler(AppCompatEditText platformView)
        {
            if (VirtualView is Entry entry)
            {
                // Subscribe to the Completed event
                entry.Completed += Entry_Completed;
            }
            base.ConnectHandler(platformView);
        }

        private void Entry_Completed(object sender, EventArgs e)
        {
            // The sender is used, not VirtualView, so the entry that completed is the one
            // unfocused.
            if (sender is Entry entry)
            {
                // Skips Unfocus when Completed fires on an entry that has no focus.
                if (entry.IsFocused)
                {
                    entry.Unfocus();
                }
            }
        }
        protected override void DisconnectHandler(AppCompatEditText platformView)
        {
            if (VirtualView is Entry entry)
            {
                // Unsubscribe from the Completed event to avoid memory leaks
                entry.Completed -= Entry_Completed;
            }

            base.DisconnectHandler(platformView);
        }
    }
}
