/*
 * Takes focus away from an Editor once it raises Completed, so the field leaves editing when the
 * user finishes. ConnectHandler and DisconnectHandler add and remove the same method on the
 * current VirtualView, and the handler method acts only on the editor that sent the event.
 */
using Android.Content;
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using System;
using System.ComponentModel;
using System.Linq;

namespace MelroRio.Client.Droid
{
    public class CustomEditorHandler : EditorHandler
    {
        protected override void ConnectHandler(AppCompatEditText platformView)
        {
            if (VirtualView is Editor editor)
            {
                // Subscribe to the Completed event
                editor.Completed += Editor_Completed;
            }
            base.ConnectHandler(platformView);
        }

        private void Editor_Completed(object sender, EventArgs e)
        {
            // Using the sender rather than VirtualView ties the action to the control that raised
            // Completed.
            if (sender is Editor editor)
            {
                // A Completed raised on an unfocused editor does not call Unfocus.
                if (editor.IsFocused)
                {
                    editor.Unfocus();
                }
            }
        }
        protected override void DisconnectHandler(AppCompatEditText platformView)
        {
            if (VirtualView is Editor editor)
            {
                // Unsubscribe from the Completed event to avoid memory leaks
                editor.Completed -= Editor_Completed;
            }

            base.DisconnectHandler(platformView);
        }
    }
}
