using System.ComponentModel;
using MelroRio.Client.Helpers;
using MelroRio.Client.Pages;
using MelroRio.Client.Resources.Localization;
using MelroRio.Server;

namespace MelroRio.Client.Models;

/// <summary>
/// View model for the login page: donor number and password are sent to the server, which answers
/// with a pending login that the verification page completes.
/// </summary>
public class LoginPageModel : INotifyPropertyChanged
{
    private string? _donorCode;
    private string? _password;
    private string? _busyForegroundText;
    private Command? _loginCommand;
    private Command? _entryDoneCommand;
    private Command? _scanBarcodeCommand;

    /// <summary>
    /// Set by the page once its first-load delay has run, so it runs only once.
    /// </summary>
    public bool splashScreenProcess;

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    public string? DonorCode
    {
        get => _donorCode;
        set
        {
            _donorCode = value;
            OnPropertyChanged(nameof(DonorCode));
        }
    }

    public string? Password
    {
        get => _password;
        set
        {
            _password = value;
            OnPropertyChanged(nameof(Password));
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

            LoginCommand?.ChangeCanExecute();
            EntryDoneCommand?.ChangeCanExecute();
            ScanBarcodeCommand?.ChangeCanExecute();
        }
    }

    public bool IsInteractive => string.IsNullOrWhiteSpace(BusyForegroundText);

    public Command? LoginCommand
    {
        get => _loginCommand;
        private set
        {
            _loginCommand = value;
            OnPropertyChanged(nameof(LoginCommand));
        }
    }

    /// <summary>
    /// Return key of the password entry (parameter: the entry): hides the keyboard and logs in.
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

    public Command? ScanBarcodeCommand
    {
        get => _scanBarcodeCommand;
        private set
        {
            _scanBarcodeCommand = value;
            OnPropertyChanged(nameof(ScanBarcodeCommand));
        }
    }

    public LoginPageModel()
    {
        LoginCommand = new Command(async () => await Login(), () => IsInteractive);

        EntryDoneCommand = new Command(async entry =>
        {
            (entry as Entry)?.Unfocus();
            await Login();
        }, entry => IsInteractive);

        ScanBarcodeCommand = new Command(async () =>
        {
            BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;
            try
            {
                if (await AppController.RequestCameraPermission() != PermissionStatus.Granted)
                {
                    await AppController.DisplayAlert(Strings.Error_GenericTitle, Strings.Permissions_Camera_ErrorMessage, Strings.Error_OkButtonTitle);
                    return;
                }
                var scanner = new BarcodeScannerPage();
                await AppController.PushAsync(scanner);
                // Null when the user leaves the scanner without a code; the number typed so far stays.
                string? code = await scanner.ScannedCode;
                if (!string.IsNullOrWhiteSpace(code))
                {
                    DonorCode = code.Trim();
                }
            }
            finally
            {
                BusyForegroundText = null;
            }
        }, () => IsInteractive);
    }

    private async Task Login()
    {
        BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;
        try
        {
            var req = new LoginReq { DonorCode = DonorCode?.Trim(), Password = Password };
            var res = await Utils.GetApiClient(30).LoginAsync(Utils.FillGenericRequestFields(req));

            await AppController.PushAsync(new LoginVerificationPage(new LoginVerificationPageModel(res)));
        }
        catch (Exception ex)
        {
            await DisplayError(Strings.Error_GenericTitle, ex);
        }
        BusyForegroundText = null;
    }

    /// <summary>
    /// A managed server error shows the server's title; anything else the generic login failure
    /// with the error's own text.
    /// </summary>
    public Task DisplayError(string title, Exception ex)
    {
        if (ex is OperationCanceledException)
            ex = new TimeoutException(Strings.Error_TimeoutOccurred, ex);

        return AppController.DisplayAlert(title, Utils.GetErrorMessage(Strings.Error_Login_Failed, ex), Strings.Error_OkButtonTitle);
    }
}
