/*
 * Tests the profile tab by logging in, opening the tab once the overview's load has enabled it,
 * and tapping its entries. Each test then checks the rendered screen, the links the phone opened,
 * values changed in the app cache beforehand, or the barcode matrix read from the donor id page.
 */
using MelroRio.Client.Pages.Profile;
using MelroRio.Client.Resources.Localization;
using ZXing.Net.Maui.Controls;
using ZXing.OneD;

namespace MelroRio.Client.Tests;

/// <summary>The profile tab and the pages its entries open.</summary>
public class ProfileTests : AppTest
{
    void OpenProfile()
    {
        LogIn();
        Phone.Tab("Profile");
        // The tab is enabled once the overview has loaded the data.
        Phone.WaitFor("[Log off]\n");
    }

    [Fact]
    public void Profile_tab_shows_app_info_and_runs_each_entry()
    {
        OpenProfile();
        string screen = Phone.Screen;
        // The header line and the info block both carry the app name, version, build number and
        // platform.
        Assert.Contains("MelroRio, v1.0 (1)\nAndroid", screen);
        Assert.Contains("Version 1.0 \nBuild ID: 1\nOS: Android", screen);
        // The links come with the data loaded after the tab was built: their entries are enabled now.
        Assert.DoesNotContain("(disabled)", screen);

        Phone.Tap("Settings");
        Phone.Tap("Frequently asked questions");
        Phone.Tap("Regulatory Information");
        // Opening links is awaited until all three taps are recorded, in the order tapped.
        Phone.WaitFor(_ => Phone.Opened.Count == 3);
        Assert.Equal(["opened: app settings", "opened: https://drabevo.example/faq", "opened: https://drabevo.example/privacy"], Phone.Opened);

        Phone.Tap("Log off");
        Phone.Answer("Yes");
        Phone.WaitFor("Log In");
        // The whole run, log off included, must leave no errors logged by the phone.
        Assert.Empty(Phone.Errors);
    }

    [Fact]
    public void Faq_and_regulatory_entries_follow_the_cached_links()
    {
        OpenProfile();
        // With the cached links cleared, going to another page and back makes the profile show
        // those entries again, now disabled.
        Phone.Run(() => AppController.AppCache.Links.Clear());
        Phone.Tap("My Donor ID");
        Phone.Back();
        string screen = Phone.WaitFor("My Profile");
        Assert.Contains("[Frequently asked questions] (disabled)", screen);
        Assert.Contains("[Regulatory Information] (disabled)", screen);

        // A refresh of the overview brings the links back.
        Phone.Tab("Home");
        Phone.Refresh();
        // Waits for the refresh indicator to go, so the links are reloaded before the tab is
        // opened.
        Phone.WaitFor(s => !s.Contains("(refreshing)"));
        Phone.Tab("Profile");
        Assert.DoesNotContain("(disabled)", Phone.WaitFor("My Profile"));
    }

    [Fact]
    public void Donor_id_shows_the_donor_number_as_a_code128_barcode()
    {
        OpenProfile();
        Phone.Tap("My Donor ID");
        string screen = Phone.WaitFor(Strings.DonorIdPage_Notice);
        Assert.Contains($"== < Donor ID ==\n{Donor}\n", screen);

        // The generator view's matrix is read on the UI thread from the current page of the
        // navigation stack.
        var matrix = Phone.Run(() => ((DonorIdPage)((NavigationPage)Application.Current.Windows[0].Page).CurrentPage).FindByName<BarcodeGeneratorView>("DonorBarcode").Matrix);
        // Code 128 is a one-row barcode, so decoding row 0 with the ZXing reader must give back
        // the donor number.
        Assert.Equal(Donor, new Code128Reader().decodeRow(0, matrix.getRow(0, null), null).Text);
    }

    [Fact]
    public void Personal_data_shows_the_cached_donor_and_the_data_notice()
    {
        OpenProfile();
        Phone.Tap("My personal data");
        string screen = Phone.WaitFor("Blood type");
        // Dates are built with the current culture's short date format, as the page prints them,
        // so the check holds in any culture.
        Assert.Contains($"First name\nJana\nLast name\nNováková\nDate of birth\n{new DateTime(1988, 4, 12).ToShortDateString()}\nPhone\n+420 777 123 456\n" +
            "Email address\njana.novakova@mail.example\nContact address\nKorunní 12, 120 00 Praha 2\nPermanent address\nHusova 5, 370 01 České Budějovice\n" +
            $"Blood type\nA Rh+\nRegistration date\n{new DateTime(2015, 9, 1).ToShortDateString()}", screen);

        Phone.Tap(Strings.PersonalDataPage_AlertButtonTitle);
        // The notice appears as an alert box with a title, the notice text and one Ok button.
        Assert.Contains($"+-- alert: Take note\n| {Strings.PersonalDataPage_DataNotice}\n+-- [Ok]", Phone.WaitFor("alert"));
        Phone.Answer("Ok");
    }

    [Fact]
    public void Personal_data_shows_not_available_for_missing_values()
    {
        OpenProfile();
        Phone.Run(() =>
        {
            var donor = AppController.AppCache.DonorData;
            // A phone number of only whitespace counts as missing just as the null email and birth
            // date do: all three show Not available.
            donor.PhoneNumber = " ";
            donor.EmailAddress = null;
            donor.BirthDate = null;
        });
        Phone.Tap("My personal data");
        string screen = Phone.WaitFor("Blood type");
        Assert.Contains("Date of birth\nNot available\nPhone\nNot available\nEmail address\nNot available\n", screen);
    }

    [Fact]
    public void Visits_shows_the_next_reservation_and_the_forms_from_the_cache()
    {
        OpenProfile();
        // Read before navigating and converted from UTC to the centre's zone, as the overview
        // does.
        DateTime start = Phone.Run(() => TimeZoneInfo.ConvertTimeFromUtc(AppController.AppCache.NextReservation.TimeFrom.Value, TimeZoneInfo.FindSystemTimeZoneById("Europe/Prague")));
        Phone.Tap("My donation history and forms");
        string screen = Phone.WaitFor("Questionnaires");
        Assert.Contains($"Reservations for donations\nPraha – Vinohrady\n{start:dddd dd/MM/yyyy}\n{start:HH'h'mm'm'}\nQuestionnaires\nHealth questionnaire\n", screen);
    }
}
