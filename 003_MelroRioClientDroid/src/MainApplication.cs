/*
 * Android application entry point that builds the MAUI app through MauiProgram.CreateMauiApp; the
 * IntPtr and JniHandleOwnership constructor lets the runtime create the managed peer.
 */
using Android.App;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using Plugin.FirebasePushNotifications;
using System;

namespace MelroRio.Client.Droid
{
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
