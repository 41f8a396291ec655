/*
 * Acts as the launcher activity, locked to portrait and shown with the splash theme. It blocks the
 * back button and then opens MainActivity. NoHistory keeps it off the back stack. When the launch
 * intent carries extras, they are copied to MainActivity. On Android 12 and later in that case, it
 * finishes first and starts MainActivity with the icon splash-screen style.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Window;
using AndroidX.AppCompat.App;

namespace MelroRio.Client.Droid
{
	[Activity(Theme = "@style/SplashScreen", Icon = "@mipmap/icon", RoundIcon = "@mipmap/icon_round", MainLauncher = true, NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class SplashScreenActivity : AppCompatActivity
	{
		/// <summary>
		/// Created enabled, so once it is registered it handles every back press.
		/// </summary>
		VoidBackPressedCallback voidBackPressedCallback = new VoidBackPressedCallback(true);
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Disable the back button on the Android splashscreen
			OnBackPressedDispatcher.AddCallback(this, voidBackPressedCallback);

			Bundle bundle = new Bundle();
			Intent intent = new Intent(ApplicationContext, typeof(MainActivity));
			// ClearTop makes Android close any activities above an existing MainActivity instance
			// instead of stacking a new one on top.
			intent.SetFlags(ActivityFlags.ClearTop);

			if (Intent?.Extras != null)
			{
				intent.PutExtras(Intent.Extras);

				if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
				{
					bundle.PutInt("android.activity.splashScreenStyle", (int)SplashScreenStyle.Icon);
					Finish();
					StartActivity(intent, bundle);
					return;
				}
			}

			StartActivity(intent);
		}

		private class VoidBackPressedCallback : AndroidX.Activity.OnBackPressedCallback
		{
			public VoidBackPressedCallback(bool enabled) : base(enabled)
			{
			}

			public VoidBackPressedCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			/// <summary>
			/// The empty body uses up the back press, so it has no effect.
			/// </summary>
			public override void HandleOnBackPressed()
			{
			}
		}
	}
}
