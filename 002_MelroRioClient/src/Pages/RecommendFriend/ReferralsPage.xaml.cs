using MelroRio.Client.Models;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.RecommendFriend;

public partial class ReferralsPage : CustomContentPage
{
    private readonly ReferralsPageModel _model;

    public ReferralsPage()
    {
        InitializeComponent();

        _model = new ReferralsPageModel();
        BindingContext = _model;
        Loaded += ReferralsPage_Loaded;
    }

    private void ReferralsPage_Loaded(object sender, EventArgs e)
    {
        // The referrals are loaded once, when the page first opens, as a pull loads them: the refresh
        // view runs RefreshCommand (LoadData) when it turns refreshing, also when LoadData sets
        // IsBusyBackground, so a direct call would load twice.
        Loaded -= ReferralsPage_Loaded;
        refreshView.IsRefreshing = true;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _model.Refresh();
    }
}
