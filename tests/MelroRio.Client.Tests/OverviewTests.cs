/*
 * Drives the app's main page through the Phone harness inherited from AppTest: each test logs in,
 * waits for text in the rendered screen, taps, answers alerts or switches the network off and on,
 * then asserts on the screen, on the app cache read on the UI thread through Phone.Run, or on the
 * links the phone opened. Changes made on the server behind the app's back, a stopped server and
 * removed devices drive the refresh, failure and log-off paths. One test starts a separate host
 * process and drives it through its standard input and output.
 */
extern alias backend;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using backend::MelroRio.Backend;
using MelroRio.Client.Helpers;
using MelroRio.Server;
using Microsoft.Maui.Controls;

namespace MelroRio.Client.Tests;

/// <summary>The main page and its Overview tab: first load, next reservation, points, questionnaires and news,
/// refresh, cancel, dismiss, the ways to other pages, and loads that fail.</summary>
public class OverviewTests : AppTest
{
    [Fact]
    public void First_load_shows_the_reservation_in_the_centres_time_zone_points_questionnaires_and_news()
    {
        LogIn();
        string screen = Phone.WaitFor("Praha – Vinohrady");
        // The cache holds the reservation start in UTC; converting it to Prague time gives what
        // the card must show, whatever the zone of the test machine is.
        DateTime at = TimeZoneInfo.ConvertTimeFromUtc(Phone.Run(() => AppController.AppCache.NextReservation.TimeFrom.Value),
            TimeZoneInfo.FindSystemTimeZoneById("Europe/Prague"));
        Assert.Contains($"Date and time  {at:dddd dd/MM/yyyy}", screen);
        // Hours and minutes with a literal h and m, e.g. 09:05 becomes 09h05m.
        Assert.Contains($"  {at:HH'h'mm'm'}", screen);
        Assert.Contains("[70]  [Loyalty Program Points]", screen);
        // The deadline is read from the cache and formatted with the default DateTime format, as
        // the card prints it.
        DateTime until = Phone.Run(() => AppController.AppCache.Questionnaires.First(q => q.Title == "Health questionnaire").DateTo.Value);
        Assert.Contains($"[Health questionnaire]\n[Please fill it in before your next donation.]\n[Until {until}]", screen);
        Assert.Contains("From the Organization\n[image]\n[image]", screen);
        // After the first load the data flag is set and every tab, not only Home, is enabled.
        Assert.True(Phone.Run(() => AppController.DataLoaded) && Tabs().All(t => t.IsEnabled));

        // Tapping the first news image opens its link outside the app, which the phone records in
        // Opened.
        Phone.Tap("image");
        Assert.Equal(["opened: https://drabevo.example/news/summer-campaign"], Phone.Opened);
    }

    [Fact]
    public async Task Pull_to_refresh_reloads_and_the_tab_shows_what_another_page_wrote_to_the_cache()
    {
        LogIn();
        Phone.WaitFor("How was your visit?");
        // The dismissal goes straight to the server through the API client, so the phone's screen
        // does not change until it reloads.
        await Utils.GetApiClient().DismissQuestionnaireAsync(Utils.FillGenericRequestFields(new DismissQuestionnaireReq { QuestionnaireId = 2 }));
        Phone.Refresh();
        Phone.WaitFor(s => !s.Contains("How was your visit?") && s.Contains("Health questionnaire"));

        // As the reservation pages do after a change.
        Phone.Run(() => AppController.AppCache.WriteCache(new NextReservationRes()));
        // Writing the cache alone leaves the visible card unchanged.
        Assert.Contains("Reservation made", Phone.Screen);
        Phone.Tab("Rewards");
        // Coming back to the tab makes it show the cache again, where an empty reservation answer
        // means no reservation.
        Phone.Tab("Home");
        Phone.WaitFor("You haven't made a donation reservation");
    }

    [Fact]
    public void Cancel_asks_first_and_then_shows_the_no_reservation_card()
    {
        LogIn();
        Phone.WaitFor("Reservation made");
        Phone.Tap("Cancel");
        Phone.WaitFor("Are you sure you want to cancel your reservation?");
        // Declining the confirmation sends nothing and keeps the card.
        Phone.Answer("No");
        Assert.Contains("Reservation made", Phone.Screen);

        Phone.Tap("Cancel");
        Phone.WaitFor("cancel your reservation?");
        Phone.Answer("Yes");
        Phone.WaitFor("You haven't made a donation reservation\n");
    }

    [Theory]
    [InlineData("Yes", "You haven't made a donation reservation")]
    [InlineData("No", "Reservation made")]
    public void A_failed_cancel_offers_a_retry(string retry, string shown)
    {
        LogIn();
        Phone.WaitFor("Reservation made");
        // The network is off when the cancel is confirmed, so the request fails; it is back on
        // before the retry question is answered, so Yes retries and succeeds while No leaves the
        // reservation in place.
        Phone.Network(false);
        Phone.Tap("Cancel");
        Phone.WaitFor("cancel your reservation?");
        Phone.Answer("Yes");
        Phone.WaitFor("Unable to cancel the reservation Try again");
        Phone.Network(true);
        Phone.Answer(retry);
        // Waits until the alert has gone as well, so the check sees the final state.
        Phone.WaitFor(s => s.Contains(shown) && !s.Contains("alert"));
    }

    [Fact]
    public void Dismiss_by_swipe_asks_first_and_removes_the_questionnaire()
    {
        LogIn();
        Phone.WaitFor("Health questionnaire");
        // The first Dismiss on screen removes the health questionnaire; the next one removes the
        // rating questionnaire, which leaves the empty-state text.
        Phone.Tap("Dismiss");
        Phone.WaitFor("Are you sure you want to dismiss the questionnaire?");
        Phone.Answer("Yes");
        Phone.WaitFor(s => !s.Contains("Health questionnaire") && s.Contains("How was your visit?"));

        Phone.Tap("Dismiss");
        Phone.WaitFor("dismiss the questionnaire?");
        Phone.Answer("Yes");
        Phone.WaitFor("Questionnaires\nNo questionnaires need to be filled");
    }

    /// <summary>
    /// Each row names the button to tap and the page header or tab marker expected after it; the
    /// last row logs in a second seeded donor with no reservation, whose card offers booking
    /// instead of Reschedule.
    /// </summary>
    [Theory]
    [InlineData(Donor, Password, "Rewards to collect", "*Rewards*")]
    [InlineData(Donor, Password, "Learn more!", "== < Referrals ==")]
    [InlineData(Donor, Password, "Reschedule", "== < Reservation ==")]
    [InlineData("987654321", "pedro1234", "Make your donation reservation now!", "== < Reservation ==")]
    public void The_overview_leads_to_rewards_referrals_and_booking(string donor, string password, string tap, string shown)
    {
        LogIn(donor, password);
        Phone.WaitFor("Learn more!");
        Phone.Tap(tap);
        Phone.WaitFor(shown);
    }

    [Fact]
    public void A_failed_refresh_shows_its_error_and_keeps_the_data()
    {
        LogIn();
        Phone.WaitFor("Reservation made");
        // With the network off the refresh fails on the survey questions load; after Ok the
        // earlier data is still shown and no alert remains.
        Phone.Network(false);
        Phone.Refresh();
        Phone.WaitFor("Unable to load survey questions data\n| ---");
        Phone.Answer("Ok");
        Phone.WaitFor(s => s.Contains("Reservation made") && !s.Contains("alert"));
    }

    [Fact]
    public async Task A_failed_first_load_keeps_the_other_tabs_disabled_and_offers_a_retry()
    {
        LogIn();
        // Stopping the phone and then the server makes the next start, still logged in from the
        // stored device, fail its first load.
        Phone.Stop();
        await Server.StopAsync();
        StartPhone().WaitFor("Unable to load survey questions data Try again");
        // Only Home stays enabled and the data flag stays false while no load has succeeded.
        Assert.True(Tabs().Skip(1).All(t => !t.IsEnabled) && !Phone.Run(() => AppController.DataLoaded));
    }

    [Fact]
    public void A_failed_first_load_with_the_retry_declined_and_nothing_cached_closes_the_app()
    {
        LogIn();
        Phone.Stop();
        // The app calls Process.Kill, so it runs in a phone of its own, against an address where nothing listens.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The stub host's build output lies beside the test output, so its folder comes from
        // swapping the project part of this path.
        string host = AppContext.BaseDirectory.Replace(Path.Combine("tests", "MelroRio.Client.Tests"), Path.Combine("stubs", "MauiHost"));
        // Redirected input and output let the test read the printed screens and send the show and
        // answer commands.
        var start = new ProcessStartInfo("dotnet", [Path.Combine(host, "MauiHost.dll")]) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["MELRORIO_API_URL"] = $"http://127.0.0.1:{port}";
        // Sharing the data folder lets the host start as the donor logged in above.
        start.Environment["MELRORIO_HOST_DATA"] = DataDir;
        var output = new StringBuilder();
        using var phone = Process.Start(start);
        // Output lines arrive on another thread, so the appends and the clear below share a lock.
        phone.OutputDataReceived += (_, e) => { lock (output) { output.AppendLine(e.Data); } };
        phone.BeginOutputReadLine();

        void Answer(string text, string button)
        {
            // A screen the same as the one printed last is printed again only when asked.
            for (var end = DateTime.UtcNow.AddSeconds(20); !output.ToString().Contains(text); Thread.Sleep(200))
            {
                Assert.True(DateTime.UtcNow < end, $"Waited in vain for '{text}':\n{output}");
                phone.StandardInput.WriteLine("show");
            }
            // Clearing before answering makes the next wait see only screens printed after the
            // answer, so the same text twice in a row means the alert came back.
            lock (output) { output.Clear(); }
            phone.StandardInput.WriteLine($"answer {button}");
        }
        // Yes retries and fails again, No declines, and with nothing cached the app announces that
        // it will close; Ok ends the process.
        Answer("Unable to load survey questions data Try again", "Yes");
        Answer("Unable to load survey questions data Try again", "No");
        Answer("The application will now close", "Ok");
        Assert.True(phone.WaitForExit(20000));
        Assert.Equal(137, phone.ExitCode);
    }

    [Theory]
    [InlineData("Rewards")]
    [InlineData("Learn more!")]
    public void A_load_refused_for_an_unregistered_device_logs_off(string step)
    {
        LogIn();
        Phone.WaitFor("Reservation made");
        // The server forgets the donor's devices, so the next load is refused whether it is
        // started by the Rewards tab or by the Learn more link.
        Server.RemoveDevices(Donor);
        if (step == "Rewards") { Phone.Tab(step); }
        else { Phone.Tap(step); }
        Phone.WaitFor("If you wish to manually register, please sign off and sign in again");
        Phone.Answer("Ok");
        // After Ok the app has logged off and shows the login page.
        Phone.WaitFor("Log In");
    }

    /// <summary>
    /// The window's page is a NavigationPage whose root is the TabbedPage; its children are copied
    /// into a list on the UI thread.
    /// </summary>
    List<Page> Tabs() => Phone.Run(() => ((TabbedPage)((NavigationPage)Application.Current.Windows[0].Page).RootPage).Children.ToList());
}
