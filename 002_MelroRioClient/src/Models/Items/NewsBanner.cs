/*
 * Bindable news banner holding an image loaded from a URL and, when a link is given, a command
 * that opens that link. The command runs OpenLink, which sets IsBusy for the duration. The IsBusy
 * setter re-queries the command, so it is disabled while an open is in progress, and failures are
 * reported through an alert.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Helpers;
using Microsoft.Maui.Controls;

namespace MelroRio.Client.Models.Items
{
    public class NewsBanner : INotifyPropertyChanged
    {
        private bool _isBusy;
        private Image _bannerImage;
        private Command _bannerCommand;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
                // The command's CanExecute reads IsBusy, so it must be re-evaluated on every
                // change.
                BannerCommand?.ChangeCanExecute();
            }
        }

        public Image BannerImage
        {
            get { return _bannerImage; }
            private set
            {
                _bannerImage = value;
                OnPropertyChanged(nameof(BannerImage));
            }
        }

        public Command BannerCommand
        {
            get { return _bannerCommand; }
            private set
            {
                _bannerCommand = value;
                OnPropertyChanged(nameof(BannerCommand));
            }
        }

        public NewsBanner(string imageUrl, string linkUrl)
        {
            // The Uri constructor throws for a null or malformed imageUrl, so construction fails
            // in that case.
            BannerImage = new Image { Source = ImageSource.FromUri(new Uri(imageUrl)) };
            // Without a link BannerCommand stays null, so the banner has nothing to execute.
            if (!string.IsNullOrWhiteSpace(linkUrl))
            {
                BannerCommand = new Command(async () => await OpenLink(linkUrl), () => !IsBusy);                
            }
        }

        private async Task OpenLink(string url)
        {
            try
            {
                IsBusy = true;
                await AppController.OpenUri(url, true);
                IsBusy = false;
            }
            catch (Exception e)
            {
                await AppController.DisplayAlert(
                    Strings.Error_GenericTitle,
                    Utils.GetErrorMessage(Strings.Launcher_UrlOpen_ErrorMessage, e),
                    Strings.Error_OkButtonTitle);
                // Cleared here too, so a failed open leaves the command usable again.
                IsBusy = false;
            }
        }
    }
}
