/*
 * A page whose content slot and busy message are bindable properties. While a busy message is set,
 * the page swallows the hardware back button.
 */
using MelroRio.Client.Triggers;

namespace MelroRio.Client.Views;

public partial class CustomContentPage : ContentPage
{
    public static BindableProperty MainContentProperty = BindableProperty.Create(nameof(MainContent),
     typeof(View),
     typeof(CustomContentPage),
     null, BindingMode.OneWay);

    public static BindableProperty BusyTextProperty = BindableProperty.Create(nameof(BusyText),
     typeof(string),
     typeof(CustomContentPage),
     string.Empty, BindingMode.OneWay);

    public View MainContent
    {
        get => (View)GetValue(MainContentProperty);
        set => SetValue(MainContentProperty, value);
    }

    public string BusyText
    {
        get
        {
            return (string)GetValue(BusyTextProperty);
        }
        set
        {
            SetValue(BusyTextProperty, value);
        }
    }

    public CustomContentPage()
	{
		InitializeComponent();
	}

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the press as handled, so any non-blank BusyText blocks leaving the
        // page. Null, empty or whitespace text falls through to the default handling.
        if (!string.IsNullOrWhiteSpace(this.BusyText))
            return true;

        return base.OnBackButtonPressed();
    }
}
