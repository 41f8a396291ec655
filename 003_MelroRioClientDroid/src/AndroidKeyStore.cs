using Android.Content;
using Java.Security;
using Javax.Crypto;
using Javax.Crypto.Spec;
using System;
using System.Text;

namespace MelroRio.Client.Droid
{
    /// <summary>
    /// Reads the values that the earlier version of the app kept in its secure storage: 12 bytes of
    /// IV, then AES/GCM data with a 128-bit tag, UTF-8 text. The AES key is the key store entry
    /// named by the alias, or, with asymmetric storage, a key kept wrapped in the preferences file
    /// and unwrapped by the RSA pair named alias + ".asymmetric".
    /// </summary>
    internal class AndroidKeyStore
    {
        const string KeyStoreName = "AndroidKeyStore";
        const string CipherTransformation = "AES/GCM/NoPadding";
        const string WrapTransformation = "RSA/ECB/PKCS1Padding";
        const string AsymmetricSuffix = ".asymmetric";
        const string UseSymmetricPreferenceKey = "essentials_use_symmetric";
        const string WrappedKeyPreferenceKey = "SecureStorageKey";
        const int IvLength = 12;
        const int TagLengthBits = 128;

        readonly Context context;
        readonly string alias;
        readonly bool alwaysUseAsymmetricKey;
        readonly KeyStore keyStore;

        internal AndroidKeyStore(Context context, string alias, bool alwaysUseAsymmetricKey)
        {
            this.context = context;
            this.alias = alias;
            this.alwaysUseAsymmetricKey = alwaysUseAsymmetricKey;

            keyStore = KeyStore.GetInstance(KeyStoreName);
            keyStore.Load(null);
        }

        /// <summary>
        /// Null when the data is too short to hold the IV or no key exists to read it with. A
        /// wrong key or altered data throws.
        /// </summary>
        internal string Decrypt(byte[] data)
        {
            if (data.Length < IvLength)
                return null;

            var key = GetKey();
            if (key == null)
                return null;

            var iv = new byte[IvLength];
            Buffer.BlockCopy(data, 0, iv, 0, IvLength);

            var cipher = Cipher.GetInstance(CipherTransformation);
            cipher.Init(CipherMode.DecryptMode, key, new GCMParameterSpec(TagLengthBits, iv));
            var decrypted = cipher.DoFinal(data, IvLength, data.Length - IvLength);

            return Encoding.UTF8.GetString(decrypted);
        }

        IKey GetKey()
        {
            var preferences = context.GetSharedPreferences(alias, FileCreationMode.Private);

            // A missing preference means the key was kept in the key store itself.
            if (!alwaysUseAsymmetricKey && preferences.GetBoolean(UseSymmetricPreferenceKey, true))
                return keyStore.GetKey(alias, null);

            var wrappedKey = preferences.GetString(WrappedKeyPreferenceKey, null);
            var privateKey = keyStore.GetKey(alias + AsymmetricSuffix, null);
            if (string.IsNullOrEmpty(wrappedKey) || privateKey == null)
                return null;

            var cipher = Cipher.GetInstance(WrapTransformation);
            cipher.Init(CipherMode.UnwrapMode, privateKey);
            return cipher.Unwrap(Convert.FromBase64String(wrappedKey), "AES", KeyType.SecretKey);
        }
    }
}
