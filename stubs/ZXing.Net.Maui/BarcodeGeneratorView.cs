// Stand-in for the ZXing.Net.Maui.Controls package: a barcode generator view that has ZXing.Net encode
// its value and keeps the resulting module matrix for a renderer to draw. There is no renderer here.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using ZXing.Common;

namespace ZXing.Net.Maui
{
    public enum BarcodeFormat
    {
        Code128,
    }
}

namespace ZXing.Net.Maui.Controls
{
    public class BarcodeGeneratorView : View
    {
        public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(BarcodeFormat), typeof(BarcodeGeneratorView), BarcodeFormat.Code128);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(BarcodeGeneratorView), null,
            propertyChanged: (b, o, n) => ((BarcodeGeneratorView)b).Encode());

        public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(BarcodeGeneratorView), Colors.Black);

        public BarcodeFormat Format
        {
            get => (BarcodeFormat)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public Color ForegroundColor
        {
            get => (Color)GetValue(ForegroundColorProperty);
            set => SetValue(ForegroundColorProperty, value);
        }

        /// <summary>
        /// The encoded barcode at its smallest size (one cell a module, one row for a linear code), or
        /// null without a value.
        /// </summary>
        public BitMatrix Matrix { get; private set; }

        void Encode()
        {
            Matrix = string.IsNullOrEmpty(Value) ? null : new MultiFormatWriter().encode(Value, ZXing.BarcodeFormat.CODE_128, 0, 0);
            OnPropertyChanged(nameof(Matrix));
        }
    }

    public static class BarcodeReaderExtensions
    {
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}
