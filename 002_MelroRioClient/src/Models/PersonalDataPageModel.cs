/*
 * Presents a donor's cached personal data to a bound page as display-ready properties, together
 * with one command that shows a notice about correcting the data. The constructor creates the
 * command first and then copies every field once from AppController.AppCache.DonorData. Text
 * getters replace null or whitespace values with the localized NotAvailable string. The date and
 * photo getters derive a string and an image source from their raw backing fields, so those
 * setters also raise change notices for the derived property. The two busy members combine into
 * IsInteractive, which decides whether the command can run; each busy setter re-queries the
 * command.
 */
namespace MelroRio.Client.Models
{
    using MelroRio.Server;
    using System;
    using System.ComponentModel;

    using XamlCommand = Microsoft.Maui.Controls.Command;

    /// <summary>
    /// Page model whose property names are raised as plain strings, so renaming a property means
    /// updating every matching OnPropertyChanged call by hand.
    /// </summary>
    public class PersonalDataPageModel : INotifyPropertyChanged
    {
        #region Public events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private fields

        /// <summary>
        /// These two fields are the only inputs to IsInteractive.
        /// </summary>
        private bool _isBusyBackground;
        private string _busyForegroundText;

        /// <summary>
        /// Raw image bytes; null selects the placeholder image in PhotoSource.
        /// </summary>
        private byte[] _photo;
        private string _firstName;
        private string _lastName;
        private DateTime? _birthDate;
        private string _phoneNumber;
        private string _emailAddress;
        private string _contactAddress;
        private string _permanentAddress;
        private string _bloodType;
        private DateTime? _registrationDate;

        /// <summary>
        /// Backing field for the command; it is assigned once, in the constructor.
        /// </summary>
        private XamlCommand _warnAboutChangesCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// The command is created before the donor data is read, so the early return below still
        /// leaves the page with a command.
        /// </summary>
        public PersonalDataPageModel()
        {
            // The alert button shows the notice asking the donor to correct wrong contact data.
            this.WarnAboutChangesCommand = new XamlCommand(
                async () =>
                {
                    await AppController.DisplayAlert(
                        Resources.Localization.Strings.Warning_GenericTitle,
                        Resources.Localization.Strings.PersonalDataPage_DataNotice,
                        Resources.Localization.Strings.Error_OkButtonTitle
                    );
                },
                () =>
                {
                    // Re-evaluated whenever a busy setter calls ChangeCanExecute, so the alert
                    // button is disabled while the model is busy.
                    return this.IsInteractive;
                }
            );

            // Read once here; the properties are a snapshot of the cache at construction.
            var donorData = AppController.AppCache.DonorData;

            // With no donor data every field stays null, so each text getter and both date strings
            // show NotAvailable, and the photo falls back to the placeholder file.
            if (donorData == null)
                return;

            if (donorData.BirthDate != null)
                this.BirthDate = donorData.BirthDate.Value;

            if (donorData.RegistrationDate != null)
                this.RegistrationDate = donorData.RegistrationDate.Value;

            this.BloodType = donorData.BloodType;
            this.ContactAddress = donorData.ContactAddress;
            this.PermanentAddress = donorData.PermanentAddress;
            this.EmailAddress = donorData.EmailAddress;
            this.LastName = donorData.LastName;
            this.FirstName = donorData.FirstName;
            this.PhoneNumber = donorData.PhoneNumber;
            this.Photo = donorData.Photo;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// The null-conditional invoke makes raising a notice with no subscribers a no-op.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Public properties

        public bool IsBusyBackground
        {
            get
            {
                return this._isBusyBackground;
            }
            set
            {
                this._isBusyBackground = value;

                // IsInteractive has no setter, so whoever changes one of its inputs must raise its
                // notice.
                this.OnPropertyChanged("IsBusyBackground");
                this.OnPropertyChanged("IsInteractive");

                // The null-conditional call does nothing if this runs before the command has been
                // assigned.
                this.WarnAboutChangesCommand?.ChangeCanExecute();
            }
        }

        public string BusyForegroundText
        {
            get
            {
                return this._busyForegroundText;
            }
            set
            {
                this._busyForegroundText = value;

                this.OnPropertyChanged("BusyForegroundText");
                this.OnPropertyChanged("IsInteractive");

                this.WarnAboutChangesCommand?.ChangeCanExecute();
            }
        }

        public bool IsInteractive
        {
            get 
            {
                // Whitespace counts as no text: with IsBusyBackground false and BusyForegroundText
                // "  ", this returns true.
                return !this.IsBusyBackground && string.IsNullOrWhiteSpace(this.BusyForegroundText); 
            }
        }

        public byte[] Photo
        {
            get
            {
                return this._photo;
            }
            set
            {
                this._photo = value;

                this.OnPropertyChanged("Photo");
                // PhotoSource is computed from Photo, so its binding must be told to re-read it.
                this.OnPropertyChanged("PhotoSource");
            }
        }

        public Microsoft.Maui.Controls.ImageSource PhotoSource
        {
            get 
            {
                // FromStream takes a factory, so every image load opens a new MemoryStream over
                // the same array. A non-null but empty array still takes this branch rather than
                // the placeholder. Each get builds a new ImageSource.
                if (this.Photo != null)
                    return Microsoft.Maui.Controls.ImageSource.FromStream(() => new System.IO.MemoryStream(this.Photo));

                // Placeholder image shown whenever no photo bytes are set.
                return Microsoft.Maui.Controls.ImageSource.FromFile("personal_empty_photo.png");
            }
        }

        public string FirstName
        {
            get
            {
                // The getter never returns null: a stored "" or "  " reads back as NotAvailable,
                // so the value read can differ from the value written. The other text properties
                // below follow the same rule.
                if (string.IsNullOrWhiteSpace(this._firstName))
                    return Resources.Localization.Strings.NotAvailable;

                return this._firstName; 
            }
            set 
            {
                this._firstName = value;

                this.OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._lastName))
                    return Resources.Localization.Strings.NotAvailable;

                return this._lastName;
            }
            set
            {
                this._lastName = value;

                this.OnPropertyChanged("LastName");
            }
        }

        public DateTime? BirthDate
        {
            get
            {
                return this._birthDate;
            }
            set
            {
                this._birthDate = value;

                this.OnPropertyChanged("BirthDate");
                // BirthDateString is derived from BirthDate and has no setter of its own.
                this.OnPropertyChanged("BirthDateString");
            }
        }

        public string BirthDateString
        {
            get
            {
                if (this.BirthDate == null)
                    return Resources.Localization.Strings.NotAvailable;

                // Formatted with the current culture's short date pattern, so the displayed text
                // depends on the device locale.
                return this.BirthDate.Value.ToShortDateString();
            }
        }

        public string PhoneNumber
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._phoneNumber))
                    return Resources.Localization.Strings.NotAvailable;

                return this._phoneNumber;
            }
            set
            {
                this._phoneNumber = value;

                this.OnPropertyChanged("PhoneNumber");
            }
        }

        public string EmailAddress
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._emailAddress))
                    return Resources.Localization.Strings.NotAvailable;

                return this._emailAddress;
            }
            set
            {
                this._emailAddress = value;

                this.OnPropertyChanged("EmailAddress");
            }
        }

        public string ContactAddress
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._contactAddress))
                    return Resources.Localization.Strings.NotAvailable;

                return this._contactAddress;
            }
            set
            {
                this._contactAddress = value;

                this.OnPropertyChanged("ContactAddress");
            }
        }

        public string PermanentAddress
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._permanentAddress))
                    return Resources.Localization.Strings.NotAvailable;

                return this._permanentAddress;
            }
            set
            {
                this._permanentAddress = value;

                this.OnPropertyChanged("PermanentAddress");
            }
        }

        public string BloodType
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._bloodType))
                    return Resources.Localization.Strings.NotAvailable;

                return this._bloodType;
            }
            set
            {
                this._bloodType = value;

                this.OnPropertyChanged("BloodType");
            }
        }

        public DateTime? RegistrationDate
        {
            get
            {
                return this._registrationDate;
            }
            set
            {
                this._registrationDate = value;

                this.OnPropertyChanged("RegistrationDate");
                // Keeps the derived RegistrationDateString binding in step with the raw date.
                this.OnPropertyChanged("RegistrationDateString");
            }
        }

        public string RegistrationDateString
        {
            get
            {
                if (this.RegistrationDate == null)
                    return Resources.Localization.Strings.NotAvailable;

                return this.RegistrationDate.Value.ToShortDateString();
            }
        }

        /// <summary>
        /// The private setter raises the property notice so a binding created earlier picks up the
        /// new command, then refreshes its enabled state.
        /// </summary>
        public XamlCommand WarnAboutChangesCommand
        {
            get 
            {
                return this._warnAboutChangesCommand;
            }
            private set
            {
                this._warnAboutChangesCommand = value;

                this.OnPropertyChanged("WarnAboutChangesCommand");
                this.WarnAboutChangesCommand?.ChangeCanExecute();
            }
        }

        #endregion
    }
}
