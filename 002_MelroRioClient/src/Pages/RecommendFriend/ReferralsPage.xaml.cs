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

    private async void ReferralsPage_Loaded(object sender, EventArgs e)
    {
        // The referrals are loaded once, when the page first opens.
        Loaded -= ReferralsPage_Loaded;
        await _model.LoadData();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _model.Refresh();
    }
}
