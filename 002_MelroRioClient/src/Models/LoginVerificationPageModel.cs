/*
 * Drives the second login step: it keeps the pending login's id from the first step's response,
 * shows the server's instructions, the remaining tries and a one-second countdown to the code's
 * expiry, and sends either the typed code for verification or a request for a new code. The
 * constructor and a successful resend both go through FillModel, which restarts the countdown, and
 * a rejected code updates the tries and expiry the same way. While a request runs,
 * BusyForegroundText is non-empty, which disables all three commands through their can-execute
 * checks.
 */
using System.ComponentModel;
using MelroRio.Client.Helpers;
using MelroRio.Client.Resources.Localization;
using MelroRio.Server;

namespace MelroRio.Client.Models;

/// <summary>
/// View model for the login verification page. A verified code registers the device: its ids are
/// stored and the main page replaces the login pages.
/// </summary>
public class LoginVerificationPageModel : INotifyPropertyChanged
{
    /// <summary>
    /// Set once from the login response, and every verify and resend request carries it, so one
    /// model instance serves one pending login.
    /// </summary>
    private readonly Guid _loginId;
    /// <summary>
    /// Ticks once a second on the UI dispatcher to refresh RemainingTime. SetValidTo starts it, and
    /// it stops on a successful verification or when the countdown reaches zero.
    /// </summary>
    private readonly IDispatcherTimer _timer;
    /// <summary>
    /// Expiry of the current code, kept with Utc kind so that subtracting DateTime.UtcNow gives the
    /// real time left.
    /// </summary>
    private DateTime _validTo;
    private string? _instructionsText;
    private string? _verificationCode;
    private int _remainingTries;
    private TimeSpan _remainingTime;
    private string? _busyForegroundText;
    private Command? _verificationCommand;
    private Command? _entryDoneCommand;
    private Command? _resendCodeCommand;

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>
    /// HTML from the server.
    /// </summary>
    public string? InstructionsText
    {
        get => _instructionsText;
        private set
        {
            _instructionsText = value;
            OnPropertyChanged(nameof(InstructionsText));
        }
    }

    public string? VerificationCode
    {
        get => _verificationCode;
        set
        {
            _verificationCode = value;
            OnPropertyChanged(nameof(VerificationCode));
        }
    }

    public int RemainingTries
    {
        get => _remainingTries;
        private set
        {
            _remainingTries = value;
            OnPropertyChanged(nameof(RemainingTries));
        }
    }

    /// <summary>
    /// Whole seconds left until the code expires, never below zero.
    /// </summary>
    public TimeSpan RemainingTime
    {
        get => _remainingTime;
        private set
        {
            _remainingTime = value;
            OnPropertyChanged(nameof(RemainingTime));
        }
    }

    public string? BusyForegroundText
    {
        get => _busyForegroundText;
        set
        {
            _busyForegroundText = value;
            OnPropertyChanged(nameof(BusyForegroundText));
            OnPropertyChanged(nameof(IsInteractive));
            // CanResendCode only mirrors IsInteractive, so it has to be raised together with it or
            // a binding on the resend control would keep a stale value.
            OnPropertyChanged(nameof(CanResendCode));

            VerificationCommand?.ChangeCanExecute();
            EntryDoneCommand?.ChangeCanExecute();
            ResendCodeCommand?.ChangeCanExecute();
        }
    }

    public bool IsInteractive => string.IsNullOrWhiteSpace(BusyForegroundText);

    public bool CanResendCode => IsInteractive;

    public Command? VerificationCommand
    {
        get => _verificationCommand;
        private set
        {
            _verificationCommand = value;
            OnPropertyChanged(nameof(VerificationCommand));
        }
    }

    /// <summary>
    /// Return key of the code entry (parameter: the entry): hides the keyboard and verifies.
    /// </summary>
    public Command? EntryDoneCommand
    {
        get => _entryDoneCommand;
        private set
        {
            _entryDoneCommand = value;
            OnPropertyChanged(nameof(EntryDoneCommand));
        }
    }

    public Command? ResendCodeCommand
    {
        get => _resendCodeCommand;
        private set
        {
            _resendCodeCommand = value;
            OnPropertyChanged(nameof(ResendCodeCommand));
        }
    }

    public LoginVerificationPageModel(LoginRes login)
    {
        _loginId = login.LoginId;

        // Application.Current must exist when the model is built. The timer is created here but
        // not started until FillModel calls SetValidTo below.
        _timer = Application.Current!.Dispatcher.CreateTimer();
        _timer.Interval = TimeSpan.FromSeconds(1);
        _timer.Tick += (s, e) => UpdateRemainingTime();
        FillModel(login.InstructionsText, login.RemainingTries, login.ValidTo);

        VerificationCommand = new Command(async () => await Verify(), () => IsInteractive);

        EntryDoneCommand = new Command(async entry =>
        {
            (entry as Entry)?.Unfocus();
            await Verify();
        }, entry => IsInteractive);

        ResendCodeCommand = new Command(async () =>
        {
            BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;
            try
            {
                var req = new ResendLoginCodeReq { LoginId = _loginId };
                var res = await Utils.GetApiClient(30).ResendLoginCodeAsync(Utils.FillGenericRequestFields(req));
                FillModel(res.InstructionsText, res.RemainingTries, res.ValidTo);
            }
            catch (Exception ex)
            {
                // On failure FillModel is skipped, so the previous instructions, tries and expiry
                // stay on screen.
                await DisplayError(Strings.Error_LoginVerificationResend_Failed, ex);
            }
            BusyForegroundText = null;
        }, () => CanResendCode);
    }

    private async Task Verify()
    {
        BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;
        try
        {
            // The code is trimmed so stray spaces from pasting or autocomplete don't cause a
            // rejection. A null code stays null.
            var req = new VerifyLoginReq { LoginId = _loginId, VerificationCode = VerificationCode?.Trim() };
            var res = await Utils.GetApiClient(30).VerifyLoginAsync(Utils.FillGenericRequestFields(req));

            if (res.IsVerified)
            {
                // Stopping the countdown before leaving the login pages means the timer's tick no
                // longer updates this model.
                _timer.Stop();
                await AppController.InsertNewRootPage(AppController.InitMainPage(res.DeviceId, res.DeviceLookupId));
                // Cleared before ApplicationInitialized runs, because the return below skips the
                // shared clear at the end of the method.
                BusyForegroundText = null;
                await AppController.ApplicationInitialized(true);
                return;
            }

            // A rejected code still returns fresh tries and expiry, and SetValidTo restarts the
            // timer even if it had already stopped at zero.
            RemainingTries = res.RemainingTries;
            SetValidTo(res.ValidTo);
            await AppController.DisplayAlert(Strings.Error_GenericTitle, Strings.Error_LoginVerification_Failed, Strings.Error_OkButtonTitle);
        }
        catch (Exception ex)
        {
            await DisplayError(Strings.Error_LoginVerification_Failed, ex);
        }
        // Reached after a rejected code or an error; the success path has already returned.
        BusyForegroundText = null;
    }

    private void FillModel(string? instructionsText, int remainingTries, DateTime validTo)
    {
        InstructionsText = instructionsText;
        RemainingTries = remainingTries;
        SetValidTo(validTo);
    }

    private void SetValidTo(DateTime validTo)
    {
        // SpecifyKind relabels the value as UTC without shifting its clock value, which matches
        // the server's expiry being given in UTC.
        _validTo = DateTime.SpecifyKind(validTo, DateTimeKind.Utc);
        UpdateRemainingTime();
        _timer.Start();
    }

    private void UpdateRemainingTime()
    {
        // Floor rounds toward negative infinity. With 12.7 s left the display shows 12 s. With
        // -0.3 s left, Floor gives -1, the value below is clamped to 0 and the timer stops.
        double seconds = Math.Floor((_validTo - DateTime.UtcNow).TotalSeconds);
        RemainingTime = TimeSpan.FromSeconds(Math.Max(0, seconds));
        // The countdown ends at zero; a resent code starts it again.
        if (seconds <= 0)
            _timer.Stop();
    }

    private Task DisplayError(string unmanagedMessage, Exception ex)
    {
        // A cancelled request is reported as a timeout, with the original exception kept as the
        // inner one.
        if (ex is OperationCanceledException)
            ex = new TimeoutException(Strings.Error_TimeoutOccurred, ex);

        // The caller chooses the fallback message for errors that aren't managed by the server,
        // while the title is always the generic one.
        return AppController.DisplayAlert(Strings.Error_GenericTitle, Utils.GetErrorMessage(unmanagedMessage, ex), Strings.Error_OkButtonTitle);
    }
}
