// Stand-in for the FFImageLoading.Maui package: an image view that, once shown (Loaded), loads its source
// (URL, file or stream) in the background, reads the image's pixel size and reports it through Success,
// or Error, then Finish. There is no renderer here, so it draws nothing.
using static FFImageLoading.Maui.CachedImageEvents;
using FFImageLoading.Work;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace FFImageLoading.Maui
{
    public class CachedImage : View
    {
        /// <summary>
        /// There is no image cache in this stub: each new source is read again through this client
        /// or the file system, while FFImageLoading keeps loaded images in memory and disk caches.
        /// </summary>
        static readonly HttpClient http = new();

        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null,
            propertyChanged: (b, o, n) => ((CachedImage)b).StartLoading());

        ImageSource loadedSource;

        public CachedImage()
        {
            // A page's Loaded comes before its children's, so handlers it attaches then see every event.
            Loaded += (s, e) => StartLoading();
        }

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// The fade and downsample settings are stored but never read here, whereas FFImageLoading
        /// uses them when it draws the image.
        /// </summary>
        public bool FadeAnimationEnabled { get; set; }

        public bool FadeAnimationForCachedImages { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public event EventHandler<SuccessEventArgs> Success;
        public event EventHandler<CachedImageEvents.ErrorEventArgs> Error;
        public event EventHandler<FinishEventArgs> Finish;

        void StartLoading()
        {
            ImageSource source = Source;
            if (!IsLoaded || source == null || source.IsEmpty || source == loadedSource) { return; }
            loadedSource = source;
            _ = Task.Run(async () =>
            {
                try
                {
                    byte[] bytes = await LoadAsync(source);
                    Success?.Invoke(this, new SuccessEventArgs(ImageHeader.Read(bytes)));
                }
                catch (Exception)
                {
                    // The exception is dropped because this stub's ErrorEventArgs is empty, while
                    // FFImageLoading passes the exception in its ErrorEventArgs.
                    Error?.Invoke(this, new CachedImageEvents.ErrorEventArgs());
                }
                Finish?.Invoke(this, new FinishEventArgs());
            });
        }

        static async Task<byte[]> LoadAsync(ImageSource source)
        {
            switch (source)
            {
                case UriImageSource uri when uri.Uri.IsFile:
                    return await File.ReadAllBytesAsync(uri.Uri.LocalPath);
                case UriImageSource uri:
                    return await http.GetByteArrayAsync(uri.Uri);
                case FileImageSource file:
                    return await File.ReadAllBytesAsync(file.File);
                case StreamImageSource stream:
                    using (var s = await stream.Stream(CancellationToken.None))
                    using (var copy = new MemoryStream())
                    {
                        await s.CopyToAsync(copy);
                        return copy.ToArray();
                    }
                default:
                    throw new NotSupportedException($"Unsupported image source {source.GetType().Name}.");
            }
        }
    }

    /// <summary>
    /// Reads the pixel size from a PNG, GIF or JPEG header.
    /// </summary>
    static class ImageHeader
    {
        public static ImageInformation Read(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return Info(BigEndian(b, 16, 4), BigEndian(b, 20, 4));
            }
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                return Info(b[6] | b[7] << 8, b[8] | b[9] << 8);
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length && b[i] == 0xFF)
                {
                    byte marker = b[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    // Start-of-frame markers C0-CF, except DHT (C4), JPG (C8) and DAC (CC), hold the size.
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        return Info(BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
                    }
                    i += 2 + BigEndian(b, i + 2, 2);
                }
            }
            throw new InvalidDataException("Not a PNG, GIF or JPEG image, or its header is damaged.");
        }

        static int BigEndian(byte[] b, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) { v = v << 8 | b[at + i]; }
            return v;
        }

        static ImageInformation Info(int width, int height)
        {
            if (width <= 0 || height <= 0) { throw new InvalidDataException("The image has no size."); }
            return new ImageInformation { OriginalWidth = width, OriginalHeight = height };
        }
    }

    public static class FFImageLoadingExtensions
    {
        /// <summary>
        /// Returns the builder unchanged, whereas FFImageLoading's version registers its image
        /// handlers.
        /// </summary>
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder) => builder;
    }
}

namespace FFImageLoading.Maui
{
    public static class CachedImageEvents
    {
        public class SuccessEventArgs(ImageInformation imageInformation) : EventArgs
        {
            public ImageInformation ImageInformation { get; } = imageInformation;
        }

        public class ErrorEventArgs : EventArgs
        {
        }

        public class FinishEventArgs : EventArgs
        {
        }
    }
}

namespace FFImageLoading.Work
{
    public class ImageInformation
    {
        public int OriginalWidth { get; set; }

        public int OriginalHeight { get; set; }
    }
}
