using System.Runtime.InteropServices;
using MelroRio.Client.Helpers;
using MelroRio.Client.Models;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Main;

public partial class ProfileTabPage : CustomContentPage
{
    private readonly ProfileTabPageModel _model;

    public ProfileTabPage(ProfileTabPageModel model)
    {
        InitializeComponent();

        _model = model;
        BindingContext = _model;

        // {7} has no place in the text, so null fills it.
        FooterLabel.Text = string.Format(Strings.ProfileTabPage_FooterTitle,
            AppInfo.VersionString, AppInfo.BuildString,
            DeviceInfo.Platform, DeviceInfo.VersionString, RuntimeInformation.OSArchitecture, Environment.Is64BitOperatingSystem ? 64 : 32,
            DateTime.Now, null, Utils.API_URL, typeof(Application).Assembly.GetName().Version);
    }

    /// <summary>
    /// The FAQ and regulatory commands can run only once the cache holds their links, which the
    /// overview loads after this page is built, so they are re-queried each time the tab shows.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();

        _model.FaqDashCommand.ChangeCanExecute();
        _model.RegulatoryInfoDashCommand.ChangeCanExecute();
    }
}
