using Android.OS;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using static Android.Provider.Settings;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using MelroRio.Client.Droid;
using MelroRio.Client.Interfaces;

namespace MelroRio.Client.Droid
{
    public class DeviceId : IDeviceId
    {
        /// <summary>
        /// Cached after the first non-blank result. A blank result is looked up again on the next
        /// call.
        /// </summary>
        string id;
        public string GetDeviceId()
        {
            if (!string.IsNullOrWhiteSpace(id))
                return id;

            id = GetSerialField();
            // "unknown" and "0" count as no serial, so those cases fall back to the Android ID.
            if (string.IsNullOrWhiteSpace(id) || id == "unknown" || id == "0")
            {
                // If this fails, id keeps the serial value just rejected, and a blank one is
                // retried next call.
                try
                {
                    // AppContext can be null, and the application context is used then.
                    var ctx = Platform.AppContext ?? Android.App.Application.Context;

                    // Android ID is a 64-bit number in hex form.
                    id = Android.Provider.Settings.Secure.GetString(ctx.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                }
                catch (System.Exception)
                {
                    // ignored - best effort
                }
            }
            return id;
        }
        // Serial may be available on some OEM builds; read via JNI to avoid deprecation issues.
        private static string GetSerialField()
        {
            // Any JNI failure, including a missing field, yields an empty string so the caller
            // falls back.
            try
            {
                // JNI access (Build.SERIAL is deprecated in API 26+)
                var serialRef = buildMembers.StaticFields.GetObjectValue("SERIAL.Ljava/lang/String;");
                // TransferLocalRef lets the conversion release the local reference.
                return JNIEnv.GetString(serialRef.Handle, JniHandleOwnership.TransferLocalRef);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Static, so the peer members are built once per process.
        /// </summary>
        static JniPeerMembers buildMembers = new XAPeerMembers("android/os/Build", typeof(Build));
    }
}
