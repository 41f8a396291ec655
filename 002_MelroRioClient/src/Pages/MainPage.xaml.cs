using MelroRio.Client.Models;
using MelroRio.Client.Pages.Main;

namespace MelroRio.Client.Pages;

///
/// Hlavní stránka mobilní aplikace.
/// 
public partial class MainPage : TabbedPage
{
    public static BindableProperty CanNavigateProperty = BindableProperty.Create(nameof(CanNavigate), typeof(bool), typeof(MainPage), true, BindingMode.OneWay);

    public bool CanNavigate { get => (bool)GetValue(CanNavigateProperty); set => SetValue(CanNavigateProperty, value); }

    /// 
    /// Vytvoří novou hlavní stránku.
    /// 
    public MainPage()
	{
		InitializeComponent();
		// Binding to itself lets the XAML title follow CurrentPage.Title.
		BindingContext = this;
		Loaded += MainPage_Loaded;
	}

	private async void MainPage_Loaded(object sender, EventArgs e)
	{
		// First load only: the Overview loads the base data while the other tabs stay disabled.
		if (AppController.DataLoaded) return;
		var overview = Children.OfType<OverviewTabPage>().First();
		AppController.SetMainPageInteraction(false, overview);
		await ((OverviewTabPageModel)overview.BindingContext).LoadData(true, true);
		AppController.SetMainPageInteraction(true, overview);
	}

	protected override bool OnBackButtonPressed()
	{
		// Returning true consumes the back press, so while CanNavigate is false the hardware back
		// button cannot leave the screen.
		return CanNavigate ? base.OnBackButtonPressed() : true;
	}
}
