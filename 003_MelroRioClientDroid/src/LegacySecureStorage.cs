using Android.App;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using MelroRio.Client.Interfaces;
using System;
using System.Threading.Tasks;

namespace MelroRio.Client.Droid
{
    public class LegacySecureStorage : ILegacySecureStorage
    {
        /// <summary>
        /// Used both as the preferences file name and as the key store alias argument.
        /// </summary>
        internal readonly string Alias = $"{AppInfo.PackageName}.xamarinessentials";

        // One lock for every call, so key store access is serialized across threads.
        static readonly object locker = new object();

        public Task<string> GetAsync(string key)
        {
            // A whitespace-only key also throws ArgumentNullException.
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));

            var value = string.Empty;

            var result = Preferences.Get(key, null, Alias);
            // A missing or empty stored value returns an empty string, not null.
            if (!string.IsNullOrEmpty(result))
            {
                // The stored value is Base64 of encrypted bytes. Malformed text throws
                // FormatException.
                var data = Convert.FromBase64String(result);
                lock (locker)
                {
                    // Set hasAlias to false, the old version of xamarin essentials was using an alias that's no longer used.
                    var km = new AndroidKeyStore(Platform.AppContext, Alias, false);
                    value = km.Decrypt(data);
                }
            }

            return Task.FromResult(value);
        }

        /// <summary>
        /// Always returns true, whether or not the key existed.
        /// </summary>
        public bool Remove(string key)
        {
            Preferences.Remove(key, Alias);
            return true;
        }

        public void RemoveAll()
        {
            Preferences.Clear(Alias);
        }
    }
}
