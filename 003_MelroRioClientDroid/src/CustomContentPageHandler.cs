/*
 * Sets HideSoftInputOnTapped on any ContentPage this handler connects to, so a tap on the page
 * away from an input hides the soft keyboard; other pages pass through unchanged.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;

namespace MelroRio.Client.Droid
{
    public class CustomContentPageHandler : PageHandler
    {
        protected override void ConnectHandler(Microsoft.Maui.Platform.ContentViewGroup platformView)
        {
            if (VirtualView is ContentPage contentPage)
            {
                contentPage.HideSoftInputOnTapped = true;
            }

            base.ConnectHandler(platformView);
        }
    }
}
