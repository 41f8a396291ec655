/*
 * Tests push handling by logging in, feeding notifications to the phone's push plugin through
 * Phone.Notify, and reading the results from three places: the modal stack for popups, the
 * server's per-donor delivery reports and token, and the JSON files of secure storage in the data
 * folder. Network switches and restarts of the phone check that reports queued offline are kept,
 * sent later or dropped on log-off.
 */
extern alias backend;
using System.Text.Json;
using backend::MelroRio.Backend;
using FFImageLoading.Maui;
using MelroRio.Client.Pages;
using Plugin.FirebasePushNotifications;

namespace MelroRio.Client.Tests;

/// <summary>Push registration, the notification popup, delivery reports and the secure storage migration.</summary>
public class PushTests : AppTest
{
    /// <summary>
    /// The event names the server records next to each message id in a delivery report.
    /// </summary>
    const string Received = "Firebase_OnNotificationReceived", Opened = "Firebase_OnNotificationOpened";

    /// <summary>
    /// Reads a storage file of the phone as key-value pairs; the legacy store is read by passing
    /// its file name.
    /// </summary>
    Dictionary<string, string> Storage(string file = "secure-storage.json") =>
        JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(DataDir, file)));

    /// <summary>
    /// Each pair splits at its first equals sign only, so "body=a=b" gives key body and value a=b;
    /// the values go to the plugin as objects.
    /// </summary>
    void Notify(bool opened, params string[] pairs) =>
        Phone.Notify(opened, pairs.Select(p => p.Split('=', 2)).ToDictionary(kv => kv[0], kv => (object)kv[1]));

    /// <summary>
    /// Popups are modal pages, so their count is the depth of the first window's modal stack.
    /// </summary>
    int Popups() => Phone.Run(() => Application.Current.Windows[0].Page.Navigation.ModalStack.Count);

    /// <summary>
    /// Passes only when the server's reports for the donor equal the expected ones in the same
    /// order.
    /// </summary>
    void WaitForReports(params (string, string)[] expected) =>
        Phone.WaitFor(_ => Server.Reports(Donor).SequenceEqual(expected), what: "the delivery reports");

    [Fact]
    public void Registers_logged_out_then_sends_a_refreshed_token_once_logged_in()
    {
        StartPhone().WaitFor("Log In");
        Assert.NotNull(CrossFirebasePushNotification.Current.Token);
        // Registration happens before login: a token exists and availability is stored.
        Assert.Equal("True", Storage()["PushNotificationsAvailable"]);

        LogIn();
        // Logged in, the app registers, listens for new tokens, then writes its report queue.
        Phone.WaitFor(_ => Directory.EnumerateFiles(DataDir, "PushNotification_DeliveryReports*", SearchOption.AllDirectories).Any(), what: "push handling");
        // The push service hands out a new token.
        Phone.Run(() => { CrossFirebasePushNotification.Current.RegisterForPushNotificationsAsync(); });
        // The donor's token on the server must catch up with the new one.
        Phone.WaitFor(_ => Server.NotificationToken(Donor) == CrossFirebasePushNotification.Current.Token, what: "the new token");
    }

    [Fact]
    public void Permission_withdrawn_unregisters_after_one_rationale()
    {
        LogIn();
        Phone.PushPermission(false);
        // With the permission withdrawn, the next start shows the rationale once.
        StartPhone().WaitFor("We need access to send notifications");
        Phone.Answer("Continue");
        // Continue leads to unregistering: availability is stored as False and the token is gone.
        Phone.WaitFor(_ => Storage()["PushNotificationsAvailable"] == "False", what: "unregistering");
        Assert.Null(CrossFirebasePushNotification.Current.Token);

        // A further start shows no alert, as the rationale is not asked again.
        Assert.DoesNotContain("alert", StartPhone().WaitFor("Home"));
    }

    [Fact]
    public void A_notification_opens_one_popup_with_tappable_links_and_a_sized_image()
    {
        string image = Path.Combine(DataDir, "banner.png");
        // The file only has to give the image's size, 1200 by 800, for the popup to scale it.
        File.WriteAllBytes(image, Png(1200, 800));
        LogIn();

        Notify(false, "google.message_id=m1", "title=Hello", "body=See https://example.org or info@example.org", $"image_url={image}");
        Phone.WaitFor("Hello");
        // Opening the message already shown adds no second popup, as the count below checks.
        Notify(true, "google.message_id=m1");
        Phone.Tap("info@example.org");
        Phone.Tap("https://example.org");
        // The email address opens as a mailto link and the web address comes back with a trailing
        // slash.
        Assert.Equal(["opened: mailto:info@example.org", "opened: https://example.org/"], Phone.Opened);

        // The phone lays the popup out 330 wide; its padding leaves 300 for the image.
        var popup = Phone.Run(() => (NotificationPopupPage)Application.Current.Windows[0].Page.Navigation.ModalStack[0]);
        Phone.Run(() => popup.FindByName<Border>("FrmContainer").Layout(new Rect(0, 0, 330, 500)));
        var img = Phone.Run(() => popup.FindByName<CachedImage>("ImgObject"));
        // Scaled to 300 wide, the 1200 by 800 image keeps its ratio: 800 × 300 / 1200 = 200 high.
        Phone.WaitFor(_ => Phone.Run(() => (img.WidthRequest, img.HeightRequest)) == (300, 200), what: "the image size");

        Assert.Equal(1, Popups());
        // Only the receipt of m1 is reported, not its opening.
        WaitForReports(("m1", Received));
        Phone.Tap("Dismiss");
        Phone.WaitFor(_ => Popups() == 0, what: "the popup to close");
    }

    [Theory]
    [InlineData("app_notify.title=App news", 1)]
    [InlineData("title=Plain news", 0)]
    public void An_opened_notification_shows_a_popup_only_for_an_app_message(string title, int popups)
    {
        LogIn();
        Notify(true, "google.message_id=m2", title);
        WaitForReports(("m2", Opened));
        // The report can land before the popup is shown; the pause gives any popup time to appear
        // before counting.
        Thread.Sleep(300);
        Assert.Equal(popups, Popups());
    }

    [Fact]
    public void Reports_made_offline_are_kept_and_sent_at_the_next_start_or_when_online()
    {
        LogIn();
        Phone.Network(false);
        Notify(false, "google.message_id=m1", "title=One");
        Phone.WaitFor("One");
        // The report queued offline is sent once the phone starts again.
        StartPhone().WaitFor("Home");
        WaitForReports(("m1", Received));

        Phone.Network(false);
        Notify(false, "google.message_id=m2", "title=Two");
        Phone.WaitFor("Two");
        // The second report stays queued while offline, so the server still holds only one.
        Assert.Single(Server.Reports(Donor));
        Phone.Network(true);
        WaitForReports(("m1", Received), ("m2", Received));
    }

    [Fact]
    public void Log_off_drops_the_reports_still_queued()
    {
        LogIn();
        Phone.Network(false);
        Notify(false, "google.message_id=m1", "title=One");
        Phone.WaitFor("One");
        // Removed on the server, the device's reports are refused and its start ends in a log-off.
        Server.RemoveDevices(Donor);
        StartPhone().WaitFor("sign off and sign in again");
        Phone.Answer("Ok");
        Phone.WaitFor("Log In");
        // Exactly one report queue file exists; its Data list must become empty after the log-off.
        string queue = Directory.EnumerateFiles(DataDir, "PushNotification_DeliveryReports*", SearchOption.AllDirectories).Single();
        Phone.WaitFor(_ => File.ReadAllText(queue).Contains("\"Data\":[]"), what: "an empty queue");
    }

    [Fact]
    public void A_value_in_the_legacy_store_moves_to_secure_storage_on_first_read_and_log_off_clears_both()
    {
        LogIn();
        Phone.Stop();
        var stored = Storage();
        // The device id is moved by hand from secure storage into the legacy file, next to a key
        // that stays unread.
        stored.Remove("DeviceId", out string id);
        File.WriteAllText(Path.Combine(DataDir, "legacy-secure-storage.json"), JsonSerializer.Serialize(new Dictionary<string, string> { ["DeviceId"] = id, ["Unread"] = "x" }));
        File.WriteAllText(Path.Combine(DataDir, "secure-storage.json"), JsonSerializer.Serialize(stored));

        // The start reads the device id to choose its first page.
        StartPhone().WaitFor("Home");
        // Reading the device id moved only that key; the unread one stays in the legacy file.
        Assert.Equal(["Unread"], Storage("legacy-secure-storage.json").Keys);
        Assert.Equal(id, Storage()["DeviceId"]);

        Phone.Tab("Profile");
        Phone.Tap("Log off");
        Phone.Answer("Yes");
        Phone.WaitFor("Log In");
        // Log off empties both stores.
        Assert.Empty(Storage("legacy-secure-storage.json"));
        Assert.Empty(Storage());
    }

    /// <summary>The start of a PNG file: its signature and header chunk, which give the image's size.</summary>
    static byte[] Png(int width, int height) =>
        [0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
         .. BitConverter.GetBytes(width).Reverse(), .. BitConverter.GetBytes(height).Reverse(), 8, 2, 0, 0, 0, 0, 0, 0, 0];
}
