/*
 * Hosts the MAUI app in a portrait, single-task activity that handles the listed configuration
 * changes itself instead of being recreated. Push-notification intents go to the Firebase plugin
 * both at creation and when the running instance receives a new intent. On configuration changes
 * it recolors the system bars, and a touch-down outside the focused view clears that focus and
 * hides the soft keyboard before normal dispatch.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Microsoft.Maui;
using Plugin.FirebasePushNotifications;

namespace MelroRio.Client.Droid
{
    [Activity(Theme = "@style/MainTheme",
               ScreenOrientation = ScreenOrientation.Portrait,
               LaunchMode = LaunchMode.SingleTask,
               ClearTaskOnLaunch = false,
               FinishOnTaskLaunch = false,
               MainLauncher = false,
               ConfigurationChanges =
                ConfigChanges.ScreenSize |
                ConfigChanges.Orientation |
                ConfigChanges.UiMode |
                ConfigChanges.ScreenLayout |
                ConfigChanges.SmallestScreenSize |
                ConfigChanges.Density |
                ConfigChanges.Locale)]
    public class MainActivity : MauiAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Intent is the one that started this activity; with SingleTask, later launches arrive
            // through OnNewIntent instead.
            CrossFirebasePushNotification.Current.ProcessIntent(this, Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            CrossFirebasePushNotification.Current.ProcessIntent(this, intent);
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Because UiMode and the other listed changes skip recreation, the bar colors are
            // reapplied here.
            SetTheme();
        }

        void SetTheme()
        {
            // Below Android 11 (API 30) the bar colors are left as they are.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
            {
                Window?.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimary, null));
                Window?.SetNavigationBarColor(Resources.GetColor(Resource.Color.colorPrimary, null));
            }
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                var focusedView = CurrentFocus;
                if (focusedView != null)
                {
                    int[] location = new int[2];
                    focusedView.GetLocationOnScreen(location);
                    // Screen coordinates are used so the rect matches RawX and RawY, not the
                    // view-relative X and Y.
                    var viewRect = new Microsoft.Maui.Graphics.Rect(location[0], location[1], focusedView.Width, focusedView.Height);

                    int x = (int)e.RawX;
                    int y = (int)e.RawY;

                    // A tap inside the focused view, such as moving the caret in a text field,
                    // keeps focus and the keyboard.
                    if (!viewRect.Contains(x, y))
                    {
                        if (focusedView.IsFocused)
                        {
                            focusedView.ClearFocus();

                            var inputMethodManager = GetSystemService(InputMethodService) as InputMethodManager;
                            inputMethodManager?.HideSoftInputFromWindow(focusedView.WindowToken, HideSoftInputFlags.None);
                        }
                    }
                }
            }

            // The event is passed on in every case, so the tapped control still receives it after
            // focus is cleared.
            return base.DispatchTouchEvent(e);
        }
    }
}
