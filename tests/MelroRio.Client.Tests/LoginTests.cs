/*
 * Drives the app on a test phone against the seeded backend through start-up, log-in with a
 * verification code, the donor card scanner and log-off. Each test checks what the screen shows,
 * the navigation stack that Pages reads, and the server's device count. OpenVerification and
 * Verify hold the steps that several tests share.
 */
extern alias backend;
using System.Text.RegularExpressions;
using backend::MelroRio.Backend;
using CameraScanner.Maui;
using MelroRio.Client.Pages;

namespace MelroRio.Client.Tests;

/// <summary>Start-up, log-in with the verification code, scanning the donor card and log-off.</summary>
public class LoginTests : AppTest
{
    const string DonorField = "123 456 789", PasswordField = "Enter your Plasma account's password";
    const string CodeField = "Input the code you received on your mobile phone (via SMS)";

    /// <summary>
    /// Reads the first window's navigation stack inside Phone.Run and returns the page type names,
    /// root first.
    /// </summary>
    string[] Pages() => Phone.Run(() => Application.Current.Windows[0].Page.Navigation.NavigationStack.Select(p => p.GetType().Name).ToArray());

    /// <summary>
    /// Parses the first run of non-space characters after "Remaining time"; if the screen has no
    /// countdown, the empty group makes TimeSpan.Parse throw a FormatException.
    /// </summary>
    static TimeSpan RemainingTime(string screen) => TimeSpan.Parse(Regex.Match(screen, @"Remaining time\s+(\S+)").Groups[1].Value);

    void OpenVerification()
    {
        StartPhone().WaitFor("Log In");
        Phone.Type(DonorField, Donor);
        Phone.Type(PasswordField, Password);
        // Submits with the password field's done action, where LogIn taps the button.
        Phone.Done(PasswordField);
        Phone.WaitFor("Verify");
    }

    void Verify(string code, string alert)
    {
        Phone.Type(CodeField, code);
        Phone.Tap("Verify");
        // The verification page keeps its busy overlay under the alert.
        Assert.Contains("Please wait...", Phone.WaitFor(alert));
        Phone.Answer("Ok");
    }

    [Fact]
    public void A_start_without_a_registered_device_shows_only_the_login_page()
    {
        StartPhone().WaitFor("Log In");
        Assert.Equal(["LoginPage"], Pages());
    }

    [Fact]
    public void Log_in_with_a_wrong_a_resent_and_the_right_code()
    {
        OpenVerification();
        string first = Phone.WaitFor("Remaining attempts  3");
        Assert.Contains("+420 *** *** 456", first);
        // Waits for a value below the first one, which shows that the countdown is running.
        Phone.WaitFor(s => RemainingTime(s) < RemainingTime(first), what: "the countdown");

        string code = Server.LastCode(Donor);
        // Keeps the first five characters and changes the sixth, so the code is surely wrong:
        // "482910" becomes "482911", and "482913" becomes "482910".
        Verify(code[..5] + (code[5] == '0' ? '1' : '0'), "Invalid verification code");
        Phone.WaitFor("Remaining attempts  2");

        Phone.Tap("Send again");
        // Waits both for the server to issue a new code and for the busy overlay to clear before
        // typing.
        Phone.WaitFor(s => Server.LastCode(Donor) != code && !s.Contains("Please wait..."), what: "a new code");
        Phone.Type(CodeField, Server.LastCode(Donor));
        Phone.Tap("Verify");
        Phone.WaitFor("Home");
        Assert.Equal(["MainPage"], Pages());
        Assert.Equal(1, Server.DeviceCount(Donor));
    }

    [Fact]
    public void A_refused_login_shows_the_servers_reason()
    {
        StartPhone().WaitFor("Log In");
        Phone.Type(DonorField, Donor);
        Phone.Type(PasswordField, "wrong");
        Phone.Tap("Log In");
        Phone.WaitFor("The donor number or password is not valid.");
        Phone.Answer("Ok");
        Assert.Equal(["LoginPage"], Pages());
    }

    [Fact]
    public void An_expired_code_shows_an_error_and_keeps_the_page()
    {
        OpenVerification();
        // Expires the code after it was sent, so the right code is refused only for its age.
        Server.ExpireLoginCodes(Donor);
        Verify(Server.LastCode(Donor), "The verification code has expired. Please ask for a new one.");
        Assert.Equal(["LoginPage", "LoginVerificationPage"], Pages());
        Assert.Equal(0, Server.DeviceCount(Donor));
    }

    [Fact]
    public void A_start_with_a_registered_device_opens_the_main_page()
    {
        LogIn();
        // The restart keeps the data folder, so the stored registration leads straight to the main
        // page.
        StartPhone().WaitFor("Home");
        Assert.Equal(["MainPage"], Pages());
    }

    [Fact]
    public void Scanning_the_donor_card_ends_in_the_camera_permission_message()
    {
        StartPhone().WaitFor("Log In");
        // The test expects the camera permission to be refused here, so the login page stays alone
        // on the stack.
        Phone.Tap("scan_button.png");
        Phone.WaitFor("Can not operate when camera permission is refused");
        Phone.Answer("Ok");
        Assert.Equal(["LoginPage"], Pages());
    }

    [Fact]
    public async Task The_scanner_hands_back_the_first_donor_barcode_and_closes()
    {
        StartPhone().WaitFor("Log In");
        var scanner = Phone.Run(() => new BarcodeScannerPage());
        Phone.Run(() => { AppController.PushAsync(scanner); });
        // Finds the camera by its name so the test can report detections without a real camera.
        var camera = Phone.Run(() => scanner.FindByName<CameraView>("Scanner"));
        camera.ReportDetection("123456789", BarcodeFormats.Code128);
        // This second detection must be ignored, because ScannedCode keeps the first one.
        camera.ReportDetection("999999999", BarcodeFormats.Code128);
        // WaitAsync stops the test with a TimeoutException after ten seconds.
        Assert.Equal("123456789", await scanner.ScannedCode.WaitAsync(TimeSpan.FromSeconds(10)));
        Phone.WaitFor(_ => Pages().SequenceEqual(["LoginPage"]), what: "the scanner to close");
    }

    [Fact]
    public void Log_off_from_the_profile_tab_after_confirming()
    {
        LogIn();
        Phone.Tab("Profile");
        Phone.WaitFor("[Log off]\n");
        Phone.Tap("Log off");
        Phone.WaitFor("Do I want to log off?");
        // Answering No keeps the device registered, which the count below confirms.
        Phone.Answer("No");
        Phone.Tap("Log off");
        Phone.WaitFor("Do I want to log off?");
        Assert.Equal(1, Server.DeviceCount(Donor));
        Phone.Answer("Yes");
        Phone.WaitFor("Log In");
        Assert.Equal(["LoginPage"], Pages());
        Assert.Equal(0, Server.DeviceCount(Donor));
        // After log-off a restart still shows the log-in page, so the registration is gone from
        // the data folder too.
        StartPhone().WaitFor("Log In");
        Assert.Equal(["LoginPage"], Pages());
    }

    [Fact]
    public void A_device_removed_on_the_server_is_logged_off_with_the_reason()
    {
        LogIn();
        Server.RemoveDevices(Donor);
        // The app finds out about the removal only on the next start.
        StartPhone().WaitFor("If you wish to manually register, please sign off and sign in again");
        Phone.Answer("Ok");
        Phone.WaitFor("Log In");
        Assert.Equal(["LoginPage"], Pages());
    }
}
