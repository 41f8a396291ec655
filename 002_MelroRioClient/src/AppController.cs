/*
 * Coordinates the client app from one static class. It keeps device identity and push-permission
 * flags in secure storage, holds the server data cache for the logged-in session, wraps navigation
 * and alerts around a root NavigationPage and a tabbed MainPage, and handles Firebase push
 * notifications. InitApplication must run first, then InitMainPage sets up the session, and
 * ApplicationInitialized asks for push permission and registers the device. Each incoming
 * notification is deduplicated by message id, shown as a modal popup and queued as a delivery
 * report. Queued reports are sent under a semaphore while online and saved to the MonkeyCache
 * barrel otherwise; LogOff tears the session down and returns to a login page.
 */
using Plugin.FirebasePushNotifications;

using MonkeyCache.FileStore;

using CommunityToolkit.Maui.Core;

using System.Threading.Tasks;

using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

using MelroRio.Client.Helpers;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Pages;
using MelroRio.Client.Interfaces;

using MelroRio.Server;

using Microsoft.Maui.Authentication;
using System.Security.Cryptography;
using System.Web;
using Microsoft.Maui.Networking;

namespace MelroRio.Client;

internal static class AppController
{
    #region Constants
    /// <summary>
    /// The storage keys come from the property names through nameof, so the stored keys read
    /// "DeviceId" and "DeviceLookupId".
    /// </summary>
    private const string DEVICE_ID = nameof(DeviceId);
    private const string DEVICE_LOOKUP_ID = nameof(DeviceLookupId);
    private const string PUSH_NOTIFICATIONS_AVAILABLE = "PushNotificationsAvailable";
    private const string SHOW_PUSH_NOTIFICATIONS_PERMISSION_RATIONALE = "ShowPushNotificationsPermissionRationale";
    public const string LINK_ID_AvailableRewards = "DrabeVo_AvailableRewards";
    public const string LINK_ID_Faq = "DrabeVo_Faq";
    public const string LINK_ID_Gdpr = "DrabeVo_Gdpr";
    #endregion

    #region Properties
    /// <summary>
    /// Reads secure storage synchronously by blocking on the async call. A missing or blank value
    /// gives Guid.Empty, and any other stored text goes through Guid.Parse. The setter writes the
    /// "D" format (hyphenated digits, no braces), which Guid.Parse reads back.
    /// </summary>
    public static Guid DeviceId
    {
        get
        {
            string id = SecureStorageCompat.GetAsync(DEVICE_ID).Result ?? string.Empty;
            return string.IsNullOrWhiteSpace(id) ? Guid.Empty : Guid.Parse(id);
        }
        private set
        {
            SecureStorageCompat.SetAsync(DEVICE_ID, value.ToString("D"));
        }
    }

    /// <summary>
    /// Uses -1 as the "not registered" value when nothing is stored; otherwise the stored text is
    /// parsed as a long.
    /// </summary>
    public static long DeviceLookupId
    {
        get
        {
            string id = SecureStorageCompat.GetAsync(DEVICE_LOOKUP_ID).Result ?? string.Empty;
            return string.IsNullOrWhiteSpace(id) ? -1 : long.Parse(id);
        }
        private set
        {
            SecureStorageCompat.SetAsync(DEVICE_LOOKUP_ID, value.ToString());
        }
    }

    /// <summary>
    /// A missing value reads as false. The setter stores bool.ToString, which gives "True" or
    /// "False", and bool.Parse reads that back.
    /// </summary>
    public static bool IsPushNotificationsAvailable
    {
        get
        {
            string value = SecureStorageCompat.GetAsync(PUSH_NOTIFICATIONS_AVAILABLE).Result ?? string.Empty;
            return !string.IsNullOrWhiteSpace(value) && bool.Parse(value);
        }
        private set
        {
            SecureStorageCompat.SetAsync(PUSH_NOTIFICATIONS_AVAILABLE, value.ToString());
        }
    }

    /// <summary>
    /// Unlike the flag above, a missing value reads as true, so the rationale is offered the first
    /// time. Once RequestPushNotificationsPermission stores false, it stays false until
    /// ForgetSettings wipes storage.
    /// </summary>
    public static bool IsShowPostNotificationRationale
    {
        get
        {
            string value = SecureStorageCompat.GetAsync(SHOW_PUSH_NOTIFICATIONS_PERMISSION_RATIONALE).Result ?? string.Empty;
            return string.IsNullOrWhiteSpace(value) || bool.Parse(value);
        }
        private set
        {
            SecureStorageCompat.SetAsync(SHOW_PUSH_NOTIFICATIONS_PERMISSION_RATIONALE, value.ToString());
        }
    }

    #endregion

    #region PN Delivery Reports staff
    /// <summary>
    /// A count of one makes this a lock around PushNotificationDeliveryReports and its copy in the
    /// barrel. Both ClearPushNotificationDeliveryReports and SendPushNotificationDeliveryReport
    /// take it.
    /// </summary>
    private static SemaphoreSlim _mutex = new SemaphoreSlim(1);
    private const string PN_DELIVERY_REPORTS = "PushNotification_DeliveryReports";
    /// <summary>
    /// Barrel key for recently seen message ids, used by ProcessPushNotification to drop the same
    /// notification when it arrives more than once.
    /// </summary>
    private const string PN_RECEIVED_MESSAGE_IDS = "PushNotification_ReceivedMessageIds";
    /// <summary>
    /// Null until InitApplication creates it. The load, clear and send methods return early while
    /// it is null.
    /// </summary>
    public static List<PushNotificationDeliveryReport> PushNotificationDeliveryReports { get; private set; }

    /// <summary>
    /// One pending report: the message id plus the name of the handler that saw it, either the
    /// received or the opened handler.
    /// </summary>
    public class PushNotificationDeliveryReport
    {
        public required string MessageId { get; set; }
        public string EventType { get; set; }
    }
    #endregion

    #region Cache staff
    /// <summary>
    /// In-memory copy of server data for one session. Each WriteCache overload replaces only its
    /// own part of the data, stamps LastUpdate with local time and returns that time.
    /// </summary>
    internal class Cache
    {
        public DateTime LastUpdate { get; private set; } = DateTime.MinValue;
        public List<NewsBanner> NewsBanners { get; set; } = [];
        public List<Questionnaire> Questionnaires { get; set; } = [];
        public List<DonorCenter> DonorCenters { get; set; } = [];
        public Reservation? NextReservation { get; set; } = null;
        public List<Link> Links { get; set; } = [];
        public Donor? DonorData { get; set; } = null;
        public ReferralInvitation? DonorInvitation { get; set; } = null;

        /// <summary>
        /// Full refresh: every section is cleared first, so a section the response leaves null or
        /// empty ends up empty instead of keeping old data. For example, with three cached banners
        /// and a response whose NewsBanners is null, the cache ends with zero banners.
        /// </summary>
        public DateTime WriteCache(BaseDataRes data)
        {
            NewsBanners.Clear();
            Questionnaires.Clear();
            DonorCenters.Clear();
            NextReservation = null;
            Links.Clear();
            DonorData = null;
            DonorInvitation = null;

            if (data.NewsBanners != null && data.NewsBanners.Count > 0) { NewsBanners.AddRange(data.NewsBanners); }
            if (data.Questionnaires != null && data.Questionnaires.Count > 0) { Questionnaires.AddRange(data.Questionnaires); }
            if (data.DonorCenters != null && data.DonorCenters.Count > 0) { DonorCenters.AddRange(data.DonorCenters); }
            if (data.Links != null && data.Links.Count > 0) { Links.AddRange(data.Links); }
            NextReservation = data.NextReservation;
            DonorData = data.DonorData;
            DonorInvitation = data.DonorInvitation;
            return LastUpdate = DateTime.Now;
        }

        /// <summary>
        /// Updates only the point fields on the existing donor. DonorData must already be set by a
        /// full refresh, or the first assignment throws NullReferenceException.
        /// </summary>
        public DateTime WriteCache(MarketingPointTransactionsRes data)
        {
            DonorData.MarketingPoints = data.MarketingPoints;
            DonorData.MarketingPointsCatchup = data.MarketingPointsCatchup;
            return LastUpdate = DateTime.Now;
        }

        /// <summary>
        /// The four questionnaire responses all go through the collection overload below. A null
        /// response clears the questionnaire list.
        /// </summary>
        public DateTime WriteCache(DismissQuestionnaireRes data)
        {
            return WriteCache(data != null ? data.Questionnaires : null);
        }
        public DateTime WriteCache(ClearQuestionnaireRes data)
        {
            return WriteCache(data != null ? data.Questionnaires : null);
        }
        public DateTime WriteCache(SaveQuestionnaireRes data)
        {
            return WriteCache(data != null ? data.Questionnaires : null);
        }
        public DateTime WriteCache(SubmitQuestionnaireRes data)
        {
            return WriteCache(data != null ? data.Questionnaires : null);
        }
        /// <summary>
        /// Replaces the whole list; a null or empty collection leaves it empty.
        /// </summary>
        public DateTime WriteCache(ICollection<Questionnaire> data)
        {
            Questionnaires.Clear();
            if (data != null && data.Count > 0)
            {
                Questionnaires.AddRange(data);
            }
            return LastUpdate = DateTime.Now;
        }

        public DateTime WriteCache(ReferralsRes data)
        {
            DonorInvitation = data.DonorInvitation;
            return LastUpdate = DateTime.Now;
        }

        public DateTime WriteCache(NextReservationRes data)
        {
            NextReservation = data.NextReservation;
            return LastUpdate = DateTime.Now;
        }
    }

    /// <summary>
    /// Created fresh by InitMainPage and set to null by LogOff.
    /// </summary>
    public static Cache AppCache { get; private set; }
    private static NavigationPage AppNavigationPage { get; set; }
    private static MainPage AppMainPage { get; set; }
    /// <summary>
    /// Reset to false by InitMainPage and LogOff. It turns true the first time
    /// SetMainPageInteraction enables interaction.
    /// </summary>
    public static bool DataLoaded { get; private set; }
    #endregion

    #region General stuff
    /// <summary>
    /// Removes every secure-storage value, including the device ids and both push flags, so the
    /// rationale flag goes back to its default of true.
    /// </summary>
    public static void ForgetSettings()
    {
        SecureStorageCompat.RemoveAll();
    }

    /// <summary>
    /// The list must exist before LoadPushNotificationDeliveryReports runs, because that method
    /// returns early on null. Barrel.ApplicationId is set before Barrel.Current is first used. The
    /// two notification handlers attached here stay attached for the life of the process; LogOff
    /// does not remove them.
    /// </summary>
    public static NavigationPage InitApplication()
    {
        PushNotificationDeliveryReports = [];

        Barrel.ApplicationId = AppInfo.PackageName;
        Barrel.Current.AutoExpire = true;

        LoadPushNotificationDeliveryReports();

        CrossFirebasePushNotification.Current.NotificationReceived += Firebase_OnNotificationReceived;
        CrossFirebasePushNotification.Current.NotificationOpened += Firebase_OnNotificationOpened;

        return AppNavigationPage = new NavigationPage(new LoaderPage());
    }

    /// <summary>
    /// The ids are stored only when both are given; otherwise the values already in storage are
    /// kept. Each call replaces the cache and the main page, so earlier session data is dropped.
    /// </summary>
    public static MainPage InitMainPage(Guid? deviceId = null, long? deviceLookupId = null)
    {
        if (deviceId != null && deviceLookupId != null)
        {
            DeviceId = (Guid)deviceId;
            DeviceLookupId = (long)deviceLookupId;
        }
        AppCache = new Cache();
        AppMainPage = new MainPage();
        DataLoaded = false;
        return AppMainPage;
    }

    /// <summary>
    /// Does nothing before a main page exists. DataLoaded is set on the calling thread, while page
    /// changes are posted to the main thread. The page passed in is skipped, so it keeps its
    /// current enabled state while every other tab is switched.
    /// </summary>
    public static void SetMainPageInteraction(bool enabled, Page page)
    {
        if (AppMainPage == null) { return; }
        if (enabled && !DataLoaded) { DataLoaded = true; }
        MainThread.BeginInvokeOnMainThread(() =>
        {
            AppMainPage.CanNavigate = enabled;
            foreach (Page p in AppMainPage.Children)
            {
                if (p != page)
                {
                    p.IsEnabled = enabled;
                }
            }
        });
    }

    /// <summary>
    /// Uses the main page once it exists and falls back to the navigation page during startup or
    /// login. It throws if neither has been created yet.
    /// </summary>
    public static Task DisplayAlert(string title, string message, string cancel)
    {
        if (AppMainPage != null)
        {
            return AppMainPage.DisplayAlert(title, message, cancel);
        }
        if (AppNavigationPage != null)
        {
            return AppNavigationPage.DisplayAlert(title, message, cancel);
        }
        throw new NullReferenceException($"Both {nameof(AppMainPage)} & {nameof(AppNavigationPage)} are NULL!");
    }

    /// <summary>
    /// The returned task gives true when the user picks the accept button and false for cancel.
    /// </summary>
    public static Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
    {
        if (AppMainPage != null)
        {
            return AppMainPage.DisplayAlert(title, message, accept, cancel);
        }
        if (AppNavigationPage != null)
        {
            return AppNavigationPage.DisplayAlert(title, message, accept, cancel);
        }
        throw new NullReferenceException($"Both {nameof(AppMainPage)} & {nameof(AppNavigationPage)} are NULL!");
    }

    /// <summary>
    /// This navigation helper and the two after it do nothing until InitApplication has created the
    /// navigation page.
    /// </summary>
    public static async Task PushModalAsync(Page p)
    {
        if (AppNavigationPage == null) { return; }
        await AppNavigationPage.Navigation.PushModalAsync(p);
    }

    public static async Task PushAsync(Page p)
    {
        if (AppNavigationPage == null) { return; }
        await AppNavigationPage.PushAsync(p);
    }

    public static async Task PopToRootAsync()
    {
        if (AppNavigationPage == null) { return; }
        await AppNavigationPage.PopToRootAsync();
    }

    /// <summary>
    /// Inserts p below the current root, which makes p the new root. With navigateTo,
    /// PopToRootAsync removes everything above p, including the old root. Without it, the old root
    /// and its pages stay on the stack above p.
    /// </summary>
    public static async Task InsertNewRootPage(Page p, bool navigateTo = true)
    {
        if (AppNavigationPage == null) { return; }
        Page root = AppNavigationPage.RootPage;
        if (root == null) { return; }
        AppNavigationPage.Navigation.InsertPageBefore(p, root);
        if (navigateTo)
        {
            await AppNavigationPage.PopToRootAsync();
        }
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of pageType is not selected. If no tab
    /// matches, the current tab is left as it is.
    /// </summary>
    public static void SelectTabPage(Type pageType)
    {
        if (AppMainPage == null) { return; }
        Page p = AppMainPage.Children.FirstOrDefault(p => p.GetType() == pageType);
        if (p != null)
        {
            AppMainPage.CurrentPage = p;
        }
    }

    /// <summary>
    /// Unsubscribes first so that token refreshes and network changes stop sending reports for the
    /// ending session. Clearing the queue also saves an empty list to the barrel, and it runs
    /// before secure storage is wiped. The login page is then inserted under the bottom of the
    /// stack and everything above it is popped.
    /// </summary>
    public static async Task LogOff()
    {
        CrossFirebasePushNotification.Current.TokenRefreshed -= Firebase_OnTokenRefresh;
        Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;


        AppCache = null;
        AppMainPage = null;

        DataLoaded = false;

        await ClearPushNotificationDeliveryReports();

        ForgetSettings();

        AppNavigationPage.Navigation.InsertPageBefore(new LoginPage(), AppNavigationPage.Navigation.NavigationStack.First());
        await AppNavigationPage.Navigation.PopToRootAsync();
    }

    public static void OpenAppSettings()
    {
        AppInfo.ShowSettingsUI();
    }

    /// <summary>
    /// A granted status returns at once. On iOS, Unknown means the user was never asked, so the
    /// flag is forced true. On iOS, a Denied status with the flag set only clears the flag and
    /// returns. In every other case with the flag set, the rationale is shown once, the flag is
    /// cleared and the system request follows. With the flag false, the current status comes back
    /// without a prompt. For example, on a first Android run the status is Denied and the flag
    /// defaults to true, so the user gets the rationale and the request; on the next launch, a
    /// Denied status returns silently. Exceptions are swallowed, and the last status read is
    /// returned.
    /// </summary>
    public static async Task<PermissionStatus> RequestPushNotificationsPermission()
    {
        PermissionStatus status = PermissionStatus.Unknown;
        try
        {
            IPushNotificationsPermission service = DependencyService.Get<IPushNotificationsPermission>();

            status = await service.CheckStatusAsync();
            if (status == PermissionStatus.Granted) { return status; }
            if (DeviceInfo.Platform == DevicePlatform.iOS && status == PermissionStatus.Unknown)
            {
                IsShowPostNotificationRationale = true;
            }
            if (IsShowPostNotificationRationale)
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS && status == PermissionStatus.Denied)
                {
                    IsShowPostNotificationRationale = false;
                    return status;
                }
                await DisplayAlert(Strings.Warning_GenericTitle, Strings.Permissions_PushNotifications_RationaleMessage, Strings.Prompt_Continue);
                IsShowPostNotificationRationale = false;
                status = await service.RequestAsync();
            }
        }
        catch (Exception ex) { }
        return status;
    }

    /// <summary>
    /// No stored flag is used here; the rationale appears only when the platform reports
    /// ShouldShowRationale. Answering No returns the current status without a request. On iOS, a
    /// Denied status returns at once.
    /// </summary>
    public static async Task<PermissionStatus> RequestCameraPermission()
    {
        PermissionStatus status = PermissionStatus.Unknown;
        try
        {
            status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status == PermissionStatus.Granted) { return status; }
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS) { return status; }
            if (Permissions.ShouldShowRationale<Permissions.Camera>())
            {
                if (!await DisplayAlert(Strings.Warning_GenericTitle, Strings.Permissions_Camera_RationaleMessage, Strings.Prompt_Yes, Strings.Prompt_No))
                {
                    return status;
                }
            }
            status = await Permissions.RequestAsync<Permissions.Camera>();
        }
        catch (Exception ex) { }
        return status;
    }

    /// <summary>
    /// A string that does not parse as a URI raises Error_UrlNotValid. Any failure to open it ends
    /// as Error_UrlExecutionError. The message check lets this method's own "returned false"
    /// exception be rethrown as is, while other exceptions are wrapped with the original as the
    /// inner exception.
    /// </summary>
    public static async Task OpenUri(string uri, bool addTracking = false)
    {
        if (!Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out var url))
        {
            throw new Exception(Strings.Error_UrlNotValid);
        }

        try
        {
            if (!await Launcher.OpenAsync(url))
            {
                throw new Exception(Strings.Error_UrlExecutionError);
            }
        }
        catch (Exception ex)
        {
            if (ex.Message != Strings.Error_UrlExecutionError)
            {
                throw new Exception(Strings.Error_UrlExecutionError, ex);
            }
            else
            {
                throw;
            }
        }
    }
    #endregion

    #region Push Notifications handlers
    /// <summary>
    /// Both handlers pass their own name as the event type. ProcessPushNotification branches on
    /// that name and also stores it as the EventType of the delivery report.
    /// </summary>
    private static void Firebase_OnNotificationOpened(object sender, FirebasePushNotificationResponseEventArgs e)
    {
        ProcessPushNotification(e.Data, nameof(Firebase_OnNotificationOpened));
    }

    private static void Firebase_OnNotificationReceived(object sender, FirebasePushNotificationDataEventArgs e)
    {
        ProcessPushNotification(e.Data, nameof(Firebase_OnNotificationReceived));
    }

    /// <summary>
    /// Parses the FCM options text into key/value pairs. It strips the braces, splits on a
    /// semicolon followed by a newline, cuts each part at its first '=', trims the key, and trims
    /// the value and removes its surrounding quotes. Parts with no '=' are skipped. A repeated key
    /// makes Add throw.
    /// </summary>
    private class FcmOption : Dictionary<string, string>
    {
        public FcmOption(string options)
        {
            /*
             Example of FCM options as received on iOS if the notification has an image attached
            {image="<image url>"; analytics_label="2023_09_26_10_21_56"; }
             */

            if(string.IsNullOrWhiteSpace(options)) { return; }
            options = options.TrimStart('{');
            options = options.TrimEnd('}');
            options = options.TrimStart();
            string[] parts = options.Split(";\n");
            foreach(string p in parts)
            {
                string key = null;
                string text = p.Trim();
                int ix = text.IndexOf('=');
                if(ix != -1)
                {
                    key = text.Substring(0, ix).Trim();
                    text = text.Substring(ix+1).Trim().Trim('"');
                    Add(key, text);
                }
            }
        }
    }

    /// <summary>
    /// Any key containing "app_notify." marks an app-defined payload. Its title, body and image are
    /// used for both events and both platforms. For a received event, the message id and the
    /// fallback fields come from platform-specific keys: the aps.alert and fcm_options entries on
    /// iOS, and the plain keys on Android. For an opened event, only the message id is read, so an
    /// opened notification shows a popup only if it carries app_notify fields. Platforms other than
    /// iOS and Android, and unknown event names, throw NotImplementedException.
    /// </summary>
    private static async void ProcessPushNotification(IDictionary<string, object> data, string eventType)
    {
        if (data == null || string.IsNullOrWhiteSpace(eventType)) { return; }
        string fcmOptions = null;
        string title = null;
        string? imageUrl = null;
        string body = null;
        string notificationMessageId = null;

        bool isAppNotification = data.Keys.Any(k => k.Contains("app_notify."));
        
        if (isAppNotification)
        {
            title = data.ContainsKey("app_notify.title") ? (string)data["app_notify.title"] : null;
            body = data.ContainsKey("app_notify.body") ? (string)data["app_notify.body"] : null;
            imageUrl = data.ContainsKey("app_notify.image_url") ? (string)data["app_notify.image_url"] : null;
        }

        if (eventType.Equals(nameof(Firebase_OnNotificationReceived)))
        {
            if(DeviceInfo.Platform == DevicePlatform.iOS)
            {
                notificationMessageId = data.ContainsKey("gcm.message_id") ? (string)data["gcm.message_id"] : null;
                if(!isAppNotification)
                {
                    title = data.ContainsKey($"aps.alert.{nameof(title)}") ? (string)data[$"aps.alert.{nameof(title)}"] : null;
                    body = data.ContainsKey($"aps.alert.{nameof(body)}") ? (string)data[$"aps.alert.{nameof(body)}"] : null;
                    fcmOptions = data.ContainsKey("fcm_options") ? (string)data["fcm_options"] : null;
                    if(!string.IsNullOrWhiteSpace(fcmOptions))
                    {
                        FcmOption options = new FcmOption(fcmOptions);
                        if(options.ContainsKey("image"))
                        {
                            imageUrl = options["image"];
                        }
                    }
                }
            }
            else if(DeviceInfo.Platform == DevicePlatform.Android)
            {
                notificationMessageId = data.ContainsKey("google.message_id") ? (string)data["google.message_id"] : null;
                if (!isAppNotification)
                {
                    title = data.ContainsKey(nameof(title)) ? (string)data[nameof(title)] : null;
                    body = data.ContainsKey(nameof(body)) ? (string)data[nameof(body)] : null;
                    imageUrl = data.ContainsKey("image_url") ? (string)data["image_url"] : null;
                }
            }
            else { throw new NotImplementedException(); }
        }
        else if (eventType.Equals(nameof(Firebase_OnNotificationOpened)))
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                notificationMessageId = data.ContainsKey("gcm.message_id") ? (string)data["gcm.message_id"] : null;
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                notificationMessageId = data.ContainsKey("google.message_id") ? (string)data["google.message_id"] : null;
            }
            else { throw new NotImplementedException(); }
        }
        else { throw new NotImplementedException(); }

        // Deduplicates by message id. The whole id list is written back with a one-minute expiry,
        // so it lives until a minute after the last new id. For example, if a message is received
        // and then opened within that minute, the opened event returns here with no second popup
        // and no second report.
        if (!string.IsNullOrWhiteSpace(notificationMessageId))
        {
            List<string> receivedMessageIds = Barrel.Current.Get<List<string>>(PN_RECEIVED_MESSAGE_IDS) ?? [];
            if(receivedMessageIds.Contains(notificationMessageId)) { return; }
            receivedMessageIds.Add(notificationMessageId);
            Barrel.Current.Add(PN_RECEIVED_MESSAGE_IDS, receivedMessageIds, TimeSpan.FromMinutes(1));
        }

        // Trims title and body only when they contain something other than white space.
        if (!string.IsNullOrWhiteSpace(title))
        {
            title = title.Trim();
        }
        if (!string.IsNullOrWhiteSpace(body))
        {
            body = body.Trim();
        }
        if(!string.IsNullOrWhiteSpace(imageUrl)) { imageUrl = imageUrl.Trim(); }

        // The popup is shown if any one of title, body or image is present. It is pushed through
        // the main thread because the notification events may be raised on another thread.
        if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(body) || !string.IsNullOrEmpty(imageUrl))
        {
            MainThread.BeginInvokeOnMainThread(async () => { await PushModalAsync(new NotificationPopupPage(title, body, imageUrl)); });
        }

        // Queues a report and tries to send it after the popup has been scheduled. Notifications
        // without a message id are shown but not reported.
        if (!string.IsNullOrWhiteSpace(notificationMessageId))
        {
            await SendPushNotificationDeliveryReport(notificationMessageId, eventType);
        }
    }

    /// <summary>
    /// Called once from InitApplication. It appends reports that were saved in a previous run and
    /// not yet sent.
    /// </summary>
    private static void LoadPushNotificationDeliveryReports()
    {
        if(PushNotificationDeliveryReports == null) { return; }
        List<PushNotificationDeliveryReport> pnDeliveryReports = Barrel.Current.Get<List<PushNotificationDeliveryReport>>(PN_DELIVERY_REPORTS);
        if(pnDeliveryReports != null) { PushNotificationDeliveryReports.AddRange(pnDeliveryReports); }
    }

    /// <summary>
    /// Releases the semaphore before calling the send method. SemaphoreSlim is not reentrant, so
    /// calling it while still holding the count would wait forever. The send call with no id then
    /// saves the now-empty list.
    /// </summary>
    private static async Task ClearPushNotificationDeliveryReports()
    {
        await _mutex.WaitAsync();
        if (PushNotificationDeliveryReports == null) { _mutex.Release(); return; }
        PushNotificationDeliveryReports.Clear();
        _mutex.Release();
        await SendPushNotificationDeliveryReport();
    }

    public async static Task SendPushNotificationDeliveryReport()
    {
        await SendPushNotificationDeliveryReport(null, null);
    }

    /// <summary>
    /// Adds the new report, if any, and then, while online, tries every queued report one at a
    /// time. The ids that succeed are collected and removed only after the loop, because the list
    /// cannot change while foreach is enumerating it. RemoveAll drops every entry with that id,
    /// including a second event for the same message. For example, with three pending reports where
    /// the second call fails, the first and third are removed and the second waits for the next
    /// call. Failures are swallowed.
    /// </summary>
    public async static Task SendPushNotificationDeliveryReport(string? messageId, string? eventType)
    {
        await _mutex.WaitAsync();
        if (PushNotificationDeliveryReports == null) { _mutex.Release(); return; }
        if (!string.IsNullOrWhiteSpace(messageId))
        {
            PushNotificationDeliveryReports.Add(new PushNotificationDeliveryReport { MessageId = messageId, EventType = eventType });
        }
        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
        {
            List<string> reported = [];
            foreach (PushNotificationDeliveryReport report in PushNotificationDeliveryReports)
            {
                try
                {
                    var req = new ReportPushNotificationDeliveryReq { MessageId = report.MessageId, EventType = report.EventType };
                    await Utils.GetApiClient(30).ReportPushNotificationDeliveryAsync(Utils.FillGenericRequestFields(req));
                    reported.Add(report.MessageId);
                }
                catch (Exception ex) { }
            }
            foreach (string id in reported)
            {
                PushNotificationDeliveryReports.RemoveAll(x => x.MessageId.Equals(id));
            }
        }
        // The list is written back after every call, including when offline, so unsent reports
        // survive a restart. A hundred years keeps the entry from expiring even though AutoExpire
        // is on (TimeSpan.MaxValue would overflow the expiry date).
        Barrel.Current.Add(PN_DELIVERY_REPORTS, PushNotificationDeliveryReports, TimeSpan.FromDays(36500));
        _mutex.Release();
    }
    #endregion

    #region FCM staff
    /// <summary>
    /// Does nothing when the push plugin is unsupported. When permission is granted, the flag is
    /// stored and the device registers. Only a logged-in session then hooks token refresh and
    /// connectivity changes and flushes pending reports. When permission is not granted, a device
    /// that was registered before is unregistered and the flag is cleared. A logged-in session
    /// still flushes its queue.
    /// </summary>
    public static async Task ApplicationInitialized(bool isLoggedIn)
    {
        if (CrossFirebasePushNotification.IsSupported)
        {
            PermissionStatus pnPermission = await RequestPushNotificationsPermission();
            if (pnPermission == PermissionStatus.Granted)
            {
                IsPushNotificationsAvailable = true;
                await CrossFirebasePushNotification.Current.RegisterForPushNotificationsAsync();
                if (!isLoggedIn) { return; }
                CrossFirebasePushNotification.Current.TokenRefreshed += Firebase_OnTokenRefresh;
                await SendPushNotificationDeliveryReport();
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }
            else
            {
                if (IsPushNotificationsAvailable)
                {
                    IsPushNotificationsAvailable = false;
                    await CrossFirebasePushNotification.Current.UnregisterForPushNotificationsAsync();
                }
                if (!isLoggedIn) { return; }
                await SendPushNotificationDeliveryReport();
            }
        }
    }

    /// <summary>
    /// Skips the refresh entirely when offline; there is no retry when the connection returns.
    /// Errors from the server call are ignored.
    /// </summary>
    private static async void Firebase_OnTokenRefresh(object sender, FirebasePushNotificationTokenEventArgs e)
    {
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            return;
        }
        try
        {
            var req = new GenericAuthorizedRequest();
            await Utils.GetApiClient(30).RefreshDeviceRegistrationAsync(Utils.FillGenericRequestFields(req));
        }
        catch (Exception ex) { }
    }

    /// <summary>
    /// Flushes queued delivery reports as soon as internet access returns. This is attached only
    /// for logged-in sessions and removed again by LogOff.
    /// </summary>
    private static async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
        if (e.NetworkAccess == NetworkAccess.Internet)
        {
            await SendPushNotificationDeliveryReport();
        }
    }
    #endregion
}
