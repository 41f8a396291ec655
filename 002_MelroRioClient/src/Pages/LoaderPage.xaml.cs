/*
 * Acts as a startup page: once loaded, it puts the login page or the main page beneath itself,
 * depending on whether a device id is set, pops back to that page, then reports initialization.
 */
using MelroRio.Client.Controllers;
using MelroRio.Client.Resources.Styles.Themes;

namespace MelroRio.Client.Pages;

public partial class LoaderPage : ContentPage
{
    public LoaderPage()
    {
        InitializeComponent();

        Loaded += LoaderPage_Loaded;
    }

    async void LoaderPage_Loaded(object sender, EventArgs e)
    {
        await CheckLogin();
    }

    async Task CheckLogin()
    {
        if (AppController.DeviceId == Guid.Empty)
        {
            // An empty DeviceId counts as not logged in.
            Navigation.InsertPageBefore(new LoginPage(), this);
        }
        else
        {
            Navigation.InsertPageBefore(AppController.InitMainPage(), this);
        }

        // The chosen page sits below this one, so popping to root removes this loader page.
        await Navigation.PopToRootAsync();
        await AppController.ApplicationInitialized(AppController.DeviceId != Guid.Empty);
    }
}
