// Stand-in for the Plugin.FirebasePushNotifications package: the builder call and the options the
// phone stand-in sets. Only AutoInitEnabled changes what the stand-in does.
using Microsoft.Maui.Hosting;
using Plugin.FirebasePushNotifications.Model;

namespace Plugin.FirebasePushNotifications
{
    public static class FirebasePushNotificationsExtensions
    {
        public static MauiAppBuilder UseFirebasePushNotifications(this MauiAppBuilder builder, Action<FirebasePushNotificationOptions> configure)
        {
            var options = new FirebasePushNotificationOptions();
            configure(options);
            CrossFirebasePushNotification.Options = options;
            return builder;
        }
    }
}

namespace Plugin.FirebasePushNotifications.Model
{
    public class FirebasePushNotificationOptions
    {
        /// <summary>
        /// When false, no token exists before RegisterForPushNotificationsAsync.
        /// </summary>
        public bool AutoInitEnabled { get; set; } = true;

        public object QueueFactory { get; set; }
    }
}

namespace Plugin.FirebasePushNotifications.Model.Queues
{
    public class PersistentQueueFactory
    {
    }
}
