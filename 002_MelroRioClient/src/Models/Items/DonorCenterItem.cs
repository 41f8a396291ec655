/*
 * Extends the server's DonorCenter with a selection flag and a bindable image built from its Photo
 * bytes, notifying listeners through PropertyChanged.
 */
using MelroRio.Server;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;

namespace MelroRio.Client.Models.Items
{
    public class DonorCenterItem : DonorCenter, INotifyPropertyChanged
    {
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // PhotoSource is derived from Photo, so a notification naming Photo is followed by one
            // for PhotoSource.
            if (propertyName == nameof(Photo))
            {
                OnPropertyChanged(nameof(PhotoSource));
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public ImageSource PhotoSource 
        {
            get
            {
                // Each read builds a new source; the factory wraps the byte array in a new
                // MemoryStream whenever the image is loaded, and a null Photo falls back to the
                // bundled placeholder file.
                return (Photo != null) ? ImageSource.FromStream(() => new MemoryStream(Photo)) : ImageSource.FromFile("no_image_light.png");
            }
        }
    }
}
