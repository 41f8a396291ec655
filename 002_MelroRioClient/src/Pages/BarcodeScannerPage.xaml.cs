using Microsoft.Maui.Controls.Xaml;

namespace MelroRio.Client.Pages;

/// <summary>
/// Scans the donor card's barcode and hands its text back through <see cref="ScannedCode"/>,
/// which completes with null when the page is left without a code.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BarcodeScannerPage : ContentPage
{
    private readonly TaskCompletionSource<string?> _scannedCode = new();

    public Task<string?> ScannedCode => _scannedCode.Task;

    public BarcodeScannerPage()
    {
        InitializeComponent();
        Scanner.BarcodeDetectedCommand = new Command<string>(async text =>
        {
            // Only the first detection counts; the camera keeps reporting while the page closes.
            Scanner.BarcodeDetectionEnabled = false;
            _scannedCode.TrySetResult(text);
            await Navigation.PopAsync();
        });
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _scannedCode.TrySetResult(null);
    }
}
