// Stand-in for the Plugin.FirebasePushNotifications package: the push client the app registers with.
// No push service is reachable here, so DeliverMessage hands a message in as the service would.
using System.Security.Cryptography;
using Plugin.FirebasePushNotifications.Model;

namespace Plugin.FirebasePushNotifications
{
    public static class CrossFirebasePushNotification
    {
        static readonly object currentSync = new();
        static FirebasePushNotification current;
        static FirebasePushNotificationOptions options = new();

        /// <summary>
        /// Set when the app starts (UseFirebasePushNotifications): the app gets a new push client.
        /// </summary>
        internal static FirebasePushNotificationOptions Options
        {
            get => options;
            set { lock (currentSync) { options = value; current = null; } }
        }

        public static bool IsSupported => true;

        public static FirebasePushNotification Current
        {
            get { lock (currentSync) { return current ??= new FirebasePushNotification(options.AutoInitEnabled); } }
        }
    }

    public class FirebasePushNotification
    {
        readonly object sync = new();
        bool registered;
        string token;

        internal FirebasePushNotification(bool autoInit)
        {
            if (autoInit)
            {
                registered = true;
                token = NewToken();
            }
        }

        public event EventHandler<FirebasePushNotificationDataEventArgs> NotificationReceived;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> NotificationOpened;
        public event EventHandler<FirebasePushNotificationTokenEventArgs> TokenRefreshed;

        public string Token
        {
            get { lock (sync) { return token; } }
        }

        public Task RegisterForPushNotificationsAsync()
        {
            string newToken = NewToken();
            lock (sync)
            {
                registered = true;
                token = newToken;
            }
            TokenRefreshed?.Invoke(this, new FirebasePushNotificationTokenEventArgs(newToken));
            return Task.CompletedTask;
        }

        public Task UnregisterForPushNotificationsAsync()
        {
            lock (sync)
            {
                registered = false;
                token = null;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Hands in a message as the push service would: opened (the user tapped its notification) is
        /// always raised, received only while registered.
        /// </summary>
        public void DeliverMessage(IDictionary<string, object> data, bool opened)
        {
            if (opened)
            {
                NotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
                return;
            }
            lock (sync)
            {
                if (!registered) { return; }
            }
            NotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }

        /// <summary>
        /// This stub makes the token locally from 32 random bytes written as 64 lowercase hex
        /// characters, unlike the package, where Firebase Cloud Messaging issues it. A new one is
        /// made on every registration and whenever a new client starts with auto-init enabled.
        /// </summary>
        static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
    }

    public class FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) : EventArgs
    {
        public IDictionary<string, object> Data { get; } = data;
    }

    public class FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) : EventArgs
    {
        public IDictionary<string, object> Data { get; } = data;
    }

    public class FirebasePushNotificationTokenEventArgs(string token) : EventArgs
    {
        public string Token { get; } = token;
    }
}
