using MelroRio.Client.Helpers;
using MelroRio.Client.Models.Items;
using MelroRio.Server;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Referral = MelroRio.Client.Models.Items.Referral;

namespace MelroRio.Client.Models
{
    /// <summary>
    /// View model for the referrals page. Its Commands' CanExecute depends on IsInteractive and
    /// InvitationShare, so every setter that changes one of those must call ChangeCanExecute or
    /// bound buttons stay stale.
    /// </summary>
    public class ReferralsPageModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Basically a collection of <see cref="MelroRio.Client.Models.Items.Referral"/>.
        /// </summary>
        public ObservableCollection<Referral> ReferralsOverview => _referralOverview;

        /// <summary>
        /// When the page's data was last updated
        /// </summary>
        public DateTime LastUpdate
        {
            get
            {
                return _lastUpdate;
            }
            private set
            {
                _lastUpdate = value;
                OnPropertyChanged(nameof(LastUpdate));
            }
        }

        #region Page InteractionStates

        /// <summary>
        /// If the page behind us is doing something, this'll be true. What's the page doing is visible by the user too.
        /// </summary>
        public bool IsBusyBackground
        {
            get
            {
                return _isBusyBackground;
            }
            set
            {
                // Raising IsInteractive as well keeps bindings to the derived property in step,
                // since it has no setter of its own to notify.
                _isBusyBackground = value;
                OnPropertyChanged(nameof(IsBusyBackground));
                OnPropertyChanged(nameof(IsInteractive));
                SendInvitationCommand?.ChangeCanExecute();
                RefreshCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// If the page itself is doing something, this'll have a text to show that.
        /// </summary>
        public string BusyForegroundText
        {
            get
            {
                return _busyForegroundText;
            }
            set
            {
                // Set to a non-blank text to block both commands while a foreground action runs;
                // null or whitespace counts as idle.
                _busyForegroundText = value;
                OnPropertyChanged(nameof(BusyForegroundText));
                OnPropertyChanged(nameof(IsInteractive));
                SendInvitationCommand?.ChangeCanExecute();
                RefreshCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Convenience property in case you need KNOW whether it's safe to run some other background task. Returns false is <see cref="IsBusyBackground"/> is true OR <see cref="BusyForegroundText"/> has anything in it.
        /// </summary>
        public bool IsInteractive
        {
            get
            {
                // Both flags must be clear: e.g. IsBusyBackground false but BusyForegroundText
                // "Loading" still gives false.
                return !IsBusyBackground && string.IsNullOrWhiteSpace(BusyForegroundText);
            }
        }

        #endregion

        /// <summary>
        /// The donor's invitation, taken from the cache (see <see cref="AppCache.DonorInvitation"/>). When this property is filled with a value, sharing it is offered as a possibility.
        /// </summary>
        public ShareObject InvitationShare
        {
            get
            {
                return _invitationShare;
            }
            set
            {
                _invitationShare = value;
                OnPropertyChanged(nameof(InvitationShare));
                SendInvitationCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Created during construction so that it can be used with data-bindings.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return _refreshCommand;
            }
            private set
            {
                _refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
                RefreshCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Created during construction so that it can be used with data-bindings. For use with <see cref="InvitationShare"/>
        /// </summary>
        public Command SendInvitationCommand
        {
            get
            {
                return _sendInvitationCommand;
            }
            private set
            {
                _sendInvitationCommand = value;
                OnPropertyChanged(nameof(SendInvitationCommand));
                SendInvitationCommand?.ChangeCanExecute();
            }
        }

        private readonly ObservableCollection<Referral> _referralOverview = new ObservableCollection<Referral>();
        private DateTime _lastUpdate;
        private bool _isBusyBackground;
        private string _busyForegroundText;
        private ShareObject _invitationShare;
        private Command _refreshCommand;
        private Command _sendInvitationCommand;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ReferralsPageModel()
        {
            // MinValue makes any cache timestamp newer, so the first Refresh always fills from the
            // cache.
            LastUpdate = DateTime.MinValue;

            // The command is disabled while busy, which keeps a second LoadData from starting
            // through the UI while one is running.
            RefreshCommand = new Command(async () => await LoadData(), () => IsInteractive);

            SendInvitationCommand = new Command(async () =>
            {
                // The foreground text disables both commands during the share sheet, so the
                // invitation cannot be shared twice at once. If RequestAsync throws, the text is
                // not cleared and the commands stay disabled.
                BusyForegroundText = Resources.Localization.Strings.CustomContentPage_DefaultBusyForegroundText;
                await Share.RequestAsync(InvitationShare.GetShareTextRequest());
                BusyForegroundText = null;
            }, () => IsInteractive && InvitationShare != null);
        }

        /// <summary>
        /// Load the data for this ReferralsPageModel from the API (or cache)
        /// </summary>
        public async Task LoadData()
        {
            IsBusyBackground = true;

            try
            {
                var request = new ReferralsReq();

                // The argument is passed to GetApiClient; a cancellation from the client is turned
                // into a TimeoutException below.
                var response = await Utils.GetApiClient(30).ReferralsAsync(Utils.FillGenericRequestFields(request));

                // The timestamp returned by the cache write becomes LastUpdate, so a following
                // Refresh finds nothing newer and skips reloading.
                LastUpdate = AppController.AppCache.WriteCache(response);

                FillModel(response);
            }
            catch (Exception ex)
            {
                // Cancellation is rewrapped so the user sees a timeout message, with the original
                // kept as the inner exception.
                if (ex is OperationCanceledException)
                {
                    ex = new TimeoutException(Resources.Localization.Strings.Error_TimeoutOccurred, ex);
                }

                // A severity above Normal means the session cannot continue, so the user is told a
                // log-off is needed and is then logged off.
                if (Utils.GetErrorSeverity(ex) > Utils.ExceptionSeverity.Normal)
                {
                    await AppController.DisplayAlert(Resources.Localization.Strings.Error_GenericTitle, Utils.GetErrorMessage(Resources.Localization.Strings.Error_Referrals_LoadData_Failed, ex, Resources.Localization.Strings.LogOffNeeded), Resources.Localization.Strings.Error_OkButtonTitle);
                    await AppController.LogOff();
                }
                else
                {
                    await AppController.DisplayAlert(Resources.Localization.Strings.Error_GenericTitle, Utils.GetErrorMessage(Resources.Localization.Strings.Error_Referrals_LoadData_Failed, ex, null), Resources.Localization.Strings.Error_OkButtonTitle);
                }
            }

            // Reached after both success and a handled error, so the busy flag is cleared either
            // way; an exception thrown inside the catch block would skip this.
            IsBusyBackground = false;
        }

        /// <summary>
        /// Use cache (if refresh is needed)
        /// </summary>
        public void Refresh()
        {
            // Only reloads when the cache was written after this model's last fill, e.g. by
            // another page.
            if (LastUpdate < AppController.AppCache.LastUpdate)
            {
                // use FillModel to refresh everything from the cache
                FillModel(null);
            }
        }

        /// <summary>
        /// A null argument refreshes only the invitation from the cache and leaves the list as it
        /// is, which is how Refresh uses it.
        /// </summary>
        private void FillModel(ReferralsRes? data)
        {
            // donor invitation
            {
                var donorInvitation = AppController.AppCache.DonorInvitation;

                if (donorInvitation == null)
                {
                    // Clearing it disables SendInvitationCommand through the property setter.
                    InvitationShare = null;
                }
                else
                {
                    InvitationShare = new ShareObject
                    {
                        Subject = donorInvitation.Subject,
                        Text = donorInvitation.Text,
                        Title = donorInvitation.Title,
                        Url = donorInvitation.Url
                    };
                }
            }


            // The list is only replaced when the response actually carries referrals, so a missing
            // list keeps the old entries instead of emptying the page.
            if (data?.Referrals == null)
            {
                return;
            }

            ReferralsOverview.Clear();

            foreach (var referral in data.Referrals)
            {
                // A blank or missing source is shown as the localized "other" source, so each row
                // always has a source label.
                ReferralsOverview.Add(new Referral
                {
                    Donations = referral.CountOfDonations,
                    DonorName = referral.DonorName,
                    DonorSource = !string.IsNullOrWhiteSpace(referral.DonorSource) ? referral.DonorSource : Resources.Localization.Strings.DonorSources_Other
                });
            }
        }
    }
}
