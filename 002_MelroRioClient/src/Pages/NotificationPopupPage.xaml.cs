/*
 * A modal popup page shows a notification's title, a body split into tappable link and email
 * spans, and an optional cached image sized to fit its container. The constructor makes the page
 * its own binding context and sets properties whose setters raise change notifications, including
 * the derived IsNotificationContentVisible. Handlers for container size and image loading are
 * attached on Loaded and detached on Unloaded. Image success stores the image details, and both
 * image finish and a width change call SetSizes, which acts only once details and a positive width
 * are both known; an image error hides the image instead.
 */
using FFImageLoading.Work;
using MelroRio.Client.Helpers;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FFImageLoading.Maui;
using static FFImageLoading.Maui.CachedImageEvents;
using Microsoft.Maui.Controls.Xaml;
using Localization = MelroRio.Client.Resources.Localization;

namespace MelroRio.Client.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPopupPage
    {
        private Command _dismissCommand;
        private string _imageUrl;
        private FormattedString _body;
        private ImageInformation _imgInfo;

        public Command DismissCommand
        {
            get
            {
                return _dismissCommand;
            }
            set
            {
                _dismissCommand = value;
                OnPropertyChanged(nameof(DismissCommand));
            }
        }

        /// <summary>
        /// Hides the base Title so that setting it also raises a notification for
        /// IsNotificationContentVisible, which depends on it.
        /// </summary>
        public new string Title
        {
            get
            {
                return base.Title;
            }
            set
            {
                base.Title = value;
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(IsNotificationContentVisible));
            }
        }

        public string ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                _imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        public FormattedString Body
        {
            get
            {
                return _body;
            }
            set
            {
                _body = value;
                OnPropertyChanged(nameof(Body));
                OnPropertyChanged(nameof(IsNotificationContentVisible));
            }
        }

        public bool IsNotificationContentVisible
        {
            get
            {
                // True when any one of these holds: a non-blank title, a non-null body
                // (FormatString returns null for blank text), or a visible image. The value is
                // computed on each read, so every input change must raise its notification by
                // hand.
                return !string.IsNullOrWhiteSpace(Title) || Body != null || ImgObject.IsVisible;
            }
        }

        /// <summary>
        /// -1 means no width has been measured yet; SetSizes requires a positive width, so no
        /// sizing happens before the first SizeChanged.
        /// </summary>
        private double _lastFrmContainerWidth = -1;

        public NotificationPopupPage(string title, string body, string imageUrl)
        {
            InitializeComponent();
            // Bindings resolve against this page's own properties. InitializeComponent must run
            // first because the visibility getter reads ImgObject.
            BindingContext = this;
            Title = title;
            Body = FormatString(body);
            ImageUrl = imageUrl;

            DismissCommand = new Command(async () =>
            {
                await Navigation.PopModalAsync();
            });

            // Event wiring is deferred to Loaded and undone in the Unloaded handler.
            Loaded += NotificationPopupPage_Loaded;
        }

        private FormattedString FormatString(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            FormattedString formattedString = new FormattedString();
            int startIndex = 0;

            foreach (var charInfo in text.Select((c, i) => new { Symbol = c, Index = i }))
            {
                // The last character always closes the current run. It is checked first so that
                // text[Index + 1] is never read past the end.
                if (charInfo.Index == text.Length - 1)
                {
                    formattedString.Spans.Add(CreateSpan(text, startIndex, charInfo.Index));
                }
                else if (char.IsWhiteSpace(charInfo.Symbol) != char.IsWhiteSpace(text[charInfo.Index + 1]))
                {
                    formattedString.Spans.Add(CreateSpan(text, startIndex, charInfo.Index));
                    startIndex = charInfo.Index + 1;
                }
            }

            return formattedString;
        }

        private Span CreateSpan(string text, int start, int end)
        {
            // end is inclusive, hence the +1; a run from 4 to 4 is one character.
            string spanText = text.Substring(start, end - start + 1);
            const string emailRegexPattern = @"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$";
            if (Regex.IsMatch(spanText, emailRegexPattern))
            {
                return new MailToSpan
                {
                    Text = spanText,
                    Style = (Style)Application.Current.Resources["Span-Link"]
                };
            }

            // Tested after the email check, so any other run containing "://" becomes a hyperlink
            // and is opened exactly as written.
            if (spanText.Contains("://"))
            {
                return new HyperlinkSpan
                {
                    Text = spanText,
                    Style = (Style)Application.Current.Resources["Span-Link"]
                };
            }

            return new Span
            {
                Text = spanText
            };
        }

        /// <summary>
        /// A single tap on the span opens its own text through OpenLink.
        /// </summary>
        public class HyperlinkSpan : Span
        {
            public HyperlinkSpan()
            {
                GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        await OpenLink(Text);
                    }),
                    NumberOfTapsRequired = 1
                });
            }
        }

        /// <summary>
        /// A single tap opens the span text with a "mailto:" prefix.
        /// </summary>
        public class MailToSpan : Span
        {
            public MailToSpan()
            {
                GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        await OpenLink("mailto:" + Text);
                    }),
                    NumberOfTapsRequired = 1
                });
            }
        }

        /// <summary>
        /// Open failures are caught and shown as an alert, so the exception does not escape the tap
        /// command.
        /// </summary>
        private static async Task OpenLink(string url)
        {
            try
            {
                await AppController.OpenUri(url, true);
            }
            catch (Exception ex)
            {
                await AppController.DisplayAlert(Localization.Strings.Error_GenericTitle,
                    Utils.GetErrorMessage(Localization.Strings.Launcher_UrlOpen_ErrorMessage, ex),
                    Localization.Strings.Error_OkButtonTitle);
            }
        }

        private void NotificationPopupPage_Loaded(object sender, EventArgs e)
        {
            // The handler removes itself so the subscriptions below are added only once.
            Loaded -= NotificationPopupPage_Loaded;
            Unloaded += NotificationPopupPage_Unloaded;
            FrmContainer.SizeChanged += FrmContainer_SizeChanged;
            ImgObject.Success += ImgObject_Success;
            ImgObject.Error += ImgObject_Error;
            ImgObject.Finish += ImgObject_Finish;
        }

        private void NotificationPopupPage_Unloaded(object sender, EventArgs e)
        {
            Unloaded -= NotificationPopupPage_Unloaded;
            FrmContainer.SizeChanged -= FrmContainer_SizeChanged;
            ImgObject.Success -= ImgObject_Success;
            ImgObject.Error -= ImgObject_Error;
            ImgObject.Finish -= ImgObject_Finish;
        }

        private void ImgObject_Error(object sender, FFImageLoading.Maui.CachedImageEvents.ErrorEventArgs e)
        {
            // Clearing the details makes later SetSizes calls from Finish or a resize do nothing.
            // The UI changes are dispatched to the UI thread.
            _imgInfo = null;
            Dispatcher.Dispatch(() =>
            {
                if (ImgObject.IsVisible)
                {
                    ImgObject.IsVisible = false;
                }

                OnPropertyChanged(nameof(IsNotificationContentVisible));
            });
        }

        private void ImgObject_Success(object sender, SuccessEventArgs e)
        {
            // Stored for SetSizes, which runs on Finish or a width change.
            _imgInfo = e.ImageInformation;
        }

        private void ImgObject_Finish(object sender, FinishEventArgs e)
        {
            SetSizes();
        }

        private void FrmContainer_SizeChanged(object sender, EventArgs e)
        {
            // For example, a width of 340 with horizontal padding of 20 and margin of 20 in total
            // leaves 300.
            var usableWidth = FrmContainer.Width - FrmContainer.Padding.HorizontalThickness - FrmContainer.Margin.HorizontalThickness;

            // An exact match skips repeated events with an unchanged width, so no new sizing pass
            // is dispatched.
            if (_lastFrmContainerWidth == usableWidth)
                return;

            _lastFrmContainerWidth = usableWidth;
            SetSizes();
        }

        private void SetSizes()
        {
            // Both image details and a width are needed; whichever of the two arrives second
            // triggers the sizing.
            if (_imgInfo != null && _lastFrmContainerWidth > 0)
            {
                Dispatcher.Dispatch(() =>
                {
                    if (!ImgObject.IsVisible)
                    {
                        ImgObject.IsVisible = true;
                    }

                    // Caps the width at the container's usable width and never scales the image
                    // up. The height keeps the original aspect ratio. For example, a 1200x800
                    // image in a 300-wide container gets a width of 300 and a height of 200.
                    ImgObject.WidthRequest = Math.Min(_imgInfo.OriginalWidth, _lastFrmContainerWidth);
                    // The cast keeps the ratio fractional; integer division of 800 by 1200 would
                    // give 0.
                    ImgObject.HeightRequest = ImgObject.WidthRequest * (_imgInfo.OriginalHeight / (double)_imgInfo.OriginalWidth);
                    // The image may have just become visible, which can change the derived
                    // visibility.
                    OnPropertyChanged(nameof(IsNotificationContentVisible));
                });
            }
        }
    }
}
