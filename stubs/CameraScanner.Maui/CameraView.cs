// Stand-in for the CameraScanner.Maui package: a camera barcode-scanner view. No camera exists here, so
// it never detects on its own; ReportDetection is how a device hands it a code it saw. As in the package,
// the camera is off until CameraEnabled is set. Member names are those of the package's public API, so
// the same page builds against the real package on Android.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace CameraScanner.Maui
{
    [Flags]
    public enum BarcodeFormats
    {
        None = 0,
        Code128 = 2,
    }

    public class BarcodeResult
    {
        public string DisplayValue { get; set; }
    }

    public class OnDetectionFinishedEventArg : EventArgs
    {
        public BarcodeResult[] BarcodeResults { get; set; } = [];
    }

    public class CameraView : View
    {
        public static readonly BindableProperty BarcodeFormatsProperty = BindableProperty.Create(nameof(BarcodeFormats), typeof(BarcodeFormats), typeof(CameraView), BarcodeFormats.Code128);

        public static readonly BindableProperty CameraEnabledProperty = BindableProperty.Create(nameof(CameraEnabled), typeof(bool), typeof(CameraView), false);

        public static readonly BindableProperty PauseScanningProperty = BindableProperty.Create(nameof(PauseScanning), typeof(bool), typeof(CameraView), false);

        /// <summary>
        /// Only codes of these formats are reported.
        /// </summary>
        public BarcodeFormats BarcodeFormats
        {
            get => (BarcodeFormats)GetValue(BarcodeFormatsProperty);
            set => SetValue(BarcodeFormatsProperty, value);
        }

        public bool CameraEnabled
        {
            get => (bool)GetValue(CameraEnabledProperty);
            set => SetValue(CameraEnabledProperty, value);
        }

        public bool PauseScanning
        {
            get => (bool)GetValue(PauseScanningProperty);
            set => SetValue(PauseScanningProperty, value);
        }

        public event EventHandler<OnDetectionFinishedEventArg> OnDetectionFinished;

        /// <summary>
        /// A code the camera saw; reported while the camera is on, scanning is not paused and the format
        /// is one of BarcodeFormats.
        /// </summary>
        public void ReportDetection(string text, BarcodeFormats format)
        {
            if (!CameraEnabled || PauseScanning || (BarcodeFormats & format) == 0) { return; }
            OnDetectionFinished?.Invoke(this, new OnDetectionFinishedEventArg
            {
                BarcodeResults = [new BarcodeResult { DisplayValue = text }]
            });
        }
    }

    public static class CameraScannerExtensions
    {
        public static MauiAppBuilder UseCameraScanner(this MauiAppBuilder builder) => builder;
    }
}
