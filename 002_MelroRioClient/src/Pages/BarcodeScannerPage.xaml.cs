using CameraScanner.Maui;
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
        Scanner.OnDetectionFinished += Scanner_OnDetectionFinished;
    }

    private void Scanner_OnDetectionFinished(object sender, OnDetectionFinishedEventArg e)
    {
        string? text = e.BarcodeResults.FirstOrDefault()?.DisplayValue;
        if (string.IsNullOrWhiteSpace(text)) { return; }
        // The camera reports off the main thread and keeps reporting while the page closes: only the
        // first code counts.
        Dispatcher.Dispatch(async () =>
        {
            if (!_scannedCode.TrySetResult(text)) { return; }
            Scanner.PauseScanning = true;
            await Navigation.PopAsync();
        });
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _scannedCode.TrySetResult(null);
    }
}
