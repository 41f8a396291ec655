using MelroRio.Client.Models;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Profile;

public partial class VisitsPage : CustomContentPage
{
    /// <summary>
    /// Shows the next reservation and the questionnaires as the cache holds them: the overview's
    /// model fills itself from the cache without a server call.
    /// </summary>
    public VisitsPage()
    {
        InitializeComponent();

        var model = new OverviewTabPageModel();
        model.Refresh();
        BindingContext = model;
    }
}
