using Microsoft.Maui.Controls.Xaml;
using MelroRio.Client.Models;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LoginPage : CustomContentPage
{
    private readonly LoginPageModel _model;
    public LoginPage()
    {
        InitializeComponent();
        Loaded += LoginPage_Loaded;
        _model = new LoginPageModel();
        BindingContext = _model;
    }

    private async void LoginPage_Loaded(object sender, EventArgs e)
    {
        try
        {
            if (!_model.splashScreenProcess)
            {
                _model.splashScreenProcess = true;
                // DEV - umaci docasne okno
#if DEBUG
                await Task.Delay(2000);
#endif
            }
        }
        catch (Exception ex)
        {
            await _model.DisplayError(Strings.LoginPage_TechnicalIssueTitle, ex);
        }
        finally
        {
            Unloaded += LoginPage_Unloaded;
        }

    }

    private void LoginPage_Unloaded(object sender, EventArgs e)
    {
        Loaded -= LoginPage_Loaded;
        Unloaded -= LoginPage_Unloaded;
    }
}
