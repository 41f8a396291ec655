// Stand-in for the CameraScanner.Maui package: a camera barcode-scanner view. No camera exists here, so
// it never detects on its own; ReportDetection is how a device hands it a code it saw.
using System.Windows.Input;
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

    public class CameraView : View
    {
        public static readonly BindableProperty BarcodeFormatsProperty = BindableProperty.Create(nameof(BarcodeFormats), typeof(BarcodeFormats), typeof(CameraView), BarcodeFormats.Code128);

        public static readonly BindableProperty CameraEnabledProperty = BindableProperty.Create(nameof(CameraEnabled), typeof(bool), typeof(CameraView), true);

        public static readonly BindableProperty BarcodeDetectionEnabledProperty = BindableProperty.Create(nameof(BarcodeDetectionEnabled), typeof(bool), typeof(CameraView), true);

        public static readonly BindableProperty BarcodeDetectedCommandProperty = BindableProperty.Create(nameof(BarcodeDetectedCommand), typeof(ICommand), typeof(CameraView));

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

        public bool BarcodeDetectionEnabled
        {
            get => (bool)GetValue(BarcodeDetectionEnabledProperty);
            set => SetValue(BarcodeDetectionEnabledProperty, value);
        }

        /// <summary>
        /// Executed with the detected text as parameter.
        /// </summary>
        public ICommand BarcodeDetectedCommand
        {
            get => (ICommand)GetValue(BarcodeDetectedCommandProperty);
            set => SetValue(BarcodeDetectedCommandProperty, value);
        }

        /// <summary>
        /// A code the camera saw; reported while the camera and detection are on and the format is
        /// one of BarcodeFormats.
        /// </summary>
        public void ReportDetection(string text, BarcodeFormats format)
        {
            if (!CameraEnabled || !BarcodeDetectionEnabled || (BarcodeFormats & format) == 0) { return; }
            if (BarcodeDetectedCommand?.CanExecute(text) == true)
            {
                BarcodeDetectedCommand.Execute(text);
            }
        }
    }

    public static class CameraScannerExtensions
    {
        public static MauiAppBuilder UseCameraScanner(this MauiAppBuilder builder) => builder;
    }
}
