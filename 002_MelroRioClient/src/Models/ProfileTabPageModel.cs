/*
 * Drives a profile dashboard of seven commands: three push pages, one opens the app settings, two
 * open cached links, and one logs off. Three busy inputs combine into IsInteractive, and every
 * command's CanExecute checks it. Each busy setter raises IsInteractive and calls ChangeCanExecute
 * on all seven commands, so every bound button disables while any action runs. Navigation and
 * settings commands use IsBusyNoIndication, which carries no text, while link and log-off commands
 * set BusyForegroundText. The two link commands also require their link id to be present in
 * AppController.AppCache.Links.
 */
namespace MelroRio.Client.Models
{
    using MelroRio.Client.Pages.Profile;
    using MelroRio.Server;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using XamlCommand = Microsoft.Maui.Controls.Command;

    /// <summary>
    /// Page model that raises property names as plain strings, so any rename needs matching string
    /// updates.
    /// </summary>
    public class ProfileTabPageModel : INotifyPropertyChanged
    {
        #region Public events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private fields

        private bool _isBusyBackground;
        private string _busyForegroundText;
        /// <summary>
        /// Busy flag with no visible text, used around navigation so commands are blocked without
        /// showing a busy message.
        /// </summary>
        private bool _isBusyNoIndication;

        private XamlCommand _donorIdDashCommand;
        private XamlCommand _personalDataDashCommand;
        private XamlCommand _visitsDashCommand;
        private XamlCommand _settingsDashCommand;
        private XamlCommand _faqDashCommand;
        private XamlCommand _regulatoryInfoDashCommand;
        private XamlCommand _logOffDashCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Each command pairs an action with a CanExecute check. The busy setters refresh all
        /// seven, so adding a command means adding its ChangeCanExecute call to every busy setter.
        /// </summary>
        public ProfileTabPageModel()
        {
            this.DonorIdDashCommand = new XamlCommand(
                async () =>
                {
                    // Set before the await, so all commands stay disabled until PushAsync
                    // finishes; the same pattern repeats for the next two navigation commands.
                    this.IsBusyNoIndication = true;

                    await AppController.PushAsync(new DonorIdPage());

                    this.IsBusyNoIndication = false;
                },
                () =>
                {
                    return this.IsInteractive;
                }
            );

            this.PersonalDataDashCommand = new XamlCommand(
                async () =>
                {
                    this.IsBusyNoIndication = true;

                    await AppController.PushAsync(new PersonalDataPage());

                    this.IsBusyNoIndication = false;
                },
                () =>
                {
                    return this.IsInteractive;
                }
            );

            this.VisitsDashCommand = new XamlCommand(
               async () =>
               {
                   this.IsBusyNoIndication = true;

                   await AppController.PushAsync(new VisitsPage());

                   this.IsBusyNoIndication = false;
               },
               () =>
               {
                   return this.IsInteractive;
               }
           );

            this.SettingsDashCommand = new XamlCommand(
                () =>
                {
                    this.IsBusyNoIndication = true;

                    // The action is synchronous, so the flag is cleared as soon as OpenAppSettings
                    // returns.
                    AppController.OpenAppSettings();

                    this.IsBusyNoIndication = false;
                },
                () =>
                {
                    return this.IsInteractive;
                }
            );

            this.RegulatoryInfoDashCommand = new XamlCommand(
                async () =>
                {
                    // Non-empty text makes IsInteractive false, disabling all commands while the
                    // link is opened.
                    this.BusyForegroundText = Resources.Localization.Strings.CustomContentPage_DefaultBusyForegroundText;

                    try
                    {
                        // If no link has this id, FirstOrDefault yields null and null is passed on
                        // to OpenUri.
                        await AppController.OpenUri(AppController.AppCache.Links.FirstOrDefault(l => l.LinkId == "DrabeVo_Gdpr")?.LinkUrl, true);
                    }
                    catch (Exception e)
                    {
                        // Any exception from opening the link is reported in an alert rather than
                        // propagated, so execution continues to clear the busy text.
                        await AppController.DisplayAlert(
                            Resources.Localization.Strings.Error_GenericTitle,
                            Helpers.Utils.GetErrorMessage(
                                Resources.Localization.Strings.Launcher_UrlOpen_ErrorMessage,
                                e,
                                null
                            ),
                            Resources.Localization.Strings.Error_OkButtonTitle
                        );
                    }

                    // Reached after success or after the error alert, so the busy text is cleared
                    // in both cases.
                    this.BusyForegroundText = null;
                },
                () =>
                {
                    // Enabled only while a link with this id is in the cached links; after a
                    // log-off there is no cache.
                    return this.IsInteractive && AppController.AppCache?.Links.Exists(l => l.LinkId == "DrabeVo_Gdpr") == true;
                }
            );

            this.FaqDashCommand = new XamlCommand(
                async () =>
                {
                    this.BusyForegroundText = Resources.Localization.Strings.CustomContentPage_DefaultBusyForegroundText;

                    try
                    {
                        // Unlike the regulatory command, the cache is accessed here through a
                        // null-conditional, so a missing cache yields a null URL.
                        await AppController.OpenUri(AppController.AppCache?.Links.FirstOrDefault(l => l.LinkId == "DrabeVo_Faq")?.LinkUrl, true);
                    }
                    catch (Exception e)
                    {
                        await AppController.DisplayAlert(
                            Resources.Localization.Strings.Error_GenericTitle,
                            Helpers.Utils.GetErrorMessage(
                                Resources.Localization.Strings.Launcher_UrlOpen_ErrorMessage,
                                e,
                                null
                            ),
                            Resources.Localization.Strings.Error_OkButtonTitle
                        );
                    }

                    this.BusyForegroundText = null;
                },
                () =>
                {
                    // The comparison with true turns a null result from a missing cache into
                    // false, disabling the command.
                    return this.IsInteractive && AppController.AppCache?.Links.Exists(l => l.LinkId == "DrabeVo_Faq") == true;
                }
            );

            this.LogOffDashCommand = new XamlCommand(
                async () =>
                {
                    // The two-button DisplayAlert returns a bool; answering No cancels the log-off
                    // before any request is made.
                    if (!await AppController.DisplayAlert(
                        Resources.Localization.Strings.Prompt_GerericTitle,
                        Resources.Localization.Strings.ProfileTabPage_LogOffDashQuestion,
                        Resources.Localization.Strings.Prompt_Yes,
                        Resources.Localization.Strings.Prompt_No
                        ))
                    {
                        // The busy text has not been set yet at this point, so this only re-raises
                        // the notices and refreshes the commands.
                        this.BusyForegroundText = null;
                        return;
                    }

                    this.BusyForegroundText = Resources.Localization.Strings.CustomContentPage_DefaultBusyForegroundText;

                    // The loop retries the server log-off. Success breaks at the bottom. A severe
                    // error forces a local log-off and stops. Otherwise the user chooses: Yes
                    // continues with a new request, and No breaks and leaves the session open.
                    while (true)
                    {
                        try
                        {
                            // A new request object is built on each attempt, and the generic
                            // fields are filled again each time.
                            var logOffReq = new LogOffReq();

                            await Helpers.Utils.GetApiClient(30).LogOffAsync(Helpers.Utils.FillGenericRequestFields(logOffReq));

                            // The local log-off runs only after the server request succeeds. An
                            // exception thrown here also lands in the catch, so a retry repeats
                            // the server request as well.
                            await AppController.LogOff();
                        }
                        catch (Exception e)
                        {
                            // A cancellation is rewrapped as a TimeoutException carrying the
                            // localized timeout text, with the original as its inner exception, so
                            // the severity check and the message both see a timeout.
                            if (e is OperationCanceledException)
                                e = new TimeoutException(
                                    Resources.Localization.Strings.Error_TimeoutOccurred,
                                    e
                                );

                            // Errors ranked above Normal end the session locally even though the
                            // server call failed, and no retry is offered.
                            if (Helpers.Utils.GetErrorSeverity(e) > Helpers.Utils.ExceptionSeverity.Normal)
                            {
                                await AppController.LogOff();
                                break;
                            }

                            // Yes on the retry prompt goes back to the top of the loop for another
                            // attempt.
                            if (await AppController.DisplayAlert(
                                Resources.Localization.Strings.Error_GenericTitle,
                                Helpers.Utils.GetErrorMessage(
                                    Resources.Localization.Strings.Error_LogOff_Failed,
                                    e,
                                    Resources.Localization.Strings.TryAgain
                                ),
                                Resources.Localization.Strings.Prompt_Yes,
                                Resources.Localization.Strings.Prompt_No
                                ))
                                continue;

                            // No on the retry prompt leaves the loop without logging off locally.
                            break;
                        }

                        break;
                    }

                    // Cleared after every exit from the loop; only the early return above skips
                    // this line.
                    this.BusyForegroundText = null;
                },
                () =>
                {
                    return this.IsInteractive;
                }
            );
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Null-conditional, so raising a notice with no subscribers does nothing.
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

                this.OnPropertyChanged("IsBusyBackground");
                this.OnPropertyChanged("IsInteractive");

                // All seven commands are refreshed because every CanExecute reads IsInteractive.
                this.DonorIdDashCommand?.ChangeCanExecute();
                this.FaqDashCommand?.ChangeCanExecute();
                this.LogOffDashCommand?.ChangeCanExecute();
                this.PersonalDataDashCommand?.ChangeCanExecute();
                this.RegulatoryInfoDashCommand?.ChangeCanExecute();
                this.SettingsDashCommand?.ChangeCanExecute();
                this.VisitsDashCommand?.ChangeCanExecute();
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

                this.DonorIdDashCommand?.ChangeCanExecute();
                this.FaqDashCommand?.ChangeCanExecute();
                this.LogOffDashCommand?.ChangeCanExecute();
                this.PersonalDataDashCommand?.ChangeCanExecute();
                this.RegulatoryInfoDashCommand?.ChangeCanExecute();
                this.SettingsDashCommand?.ChangeCanExecute();
                this.VisitsDashCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Third input to IsInteractive; its setter refreshes the same seven commands as the other
        /// busy setters.
        /// </summary>
        public bool IsBusyNoIndication
        {
            get
            {
                return this._isBusyNoIndication;
            }
            set
            {
                this._isBusyNoIndication = value;

                this.OnPropertyChanged("IsBusyNoIndication");
                this.OnPropertyChanged("IsInteractive");

                this.DonorIdDashCommand?.ChangeCanExecute();
                this.FaqDashCommand?.ChangeCanExecute();
                this.LogOffDashCommand?.ChangeCanExecute();
                this.PersonalDataDashCommand?.ChangeCanExecute();
                this.RegulatoryInfoDashCommand?.ChangeCanExecute();
                this.SettingsDashCommand?.ChangeCanExecute();
                this.VisitsDashCommand?.ChangeCanExecute();
            }
        }

        public bool IsInteractive
        {
            get
            {
                // All three inputs must be idle: IsBusyNoIndication true alone makes this false,
                // even when BusyForegroundText is null.
                return !this.IsBusyNoIndication &&
                    !this.IsBusyBackground &&
                    string.IsNullOrWhiteSpace(this.BusyForegroundText);
            }
        }

        public string AppInfoText
        {
            get
            {
                // Two lines of text: the app name, its version string and, in parentheses, its
                // build string, then the device platform on the second line. No setter raises a
                // notice for it.
                return  $"{Microsoft.Maui.ApplicationModel.AppInfo.Name}, v{Microsoft.Maui.ApplicationModel.AppInfo.VersionString} ({Microsoft.Maui.ApplicationModel.AppInfo.BuildString})\n{Microsoft.Maui.Devices.DeviceInfo.Platform}";
            }
        }

        /// <summary>
        /// The command properties share one pattern: a private setter used only by the constructor
        /// raises the property notice and refreshes the command's enabled state.
        /// </summary>
        public XamlCommand DonorIdDashCommand
        {
            get
            {
                return this._donorIdDashCommand;
            }
            private set
            {
                this._donorIdDashCommand = value;

                this.OnPropertyChanged("DonorIdDashCommand");
                this.DonorIdDashCommand?.ChangeCanExecute();
            }
        }

        public XamlCommand PersonalDataDashCommand
        {
            get
            {
                return this._personalDataDashCommand;
            }
            private set
            {
                this._personalDataDashCommand = value;

                this.OnPropertyChanged("PersonalDataDashCommand");
                this.PersonalDataDashCommand?.ChangeCanExecute();
            }
        }

        public XamlCommand VisitsDashCommand
        {
            get
            {
                return this._visitsDashCommand;
            }
            private set
            {
                this._visitsDashCommand = value;

                this.OnPropertyChanged("VisitsDashCommand");
                this.VisitsDashCommand?.ChangeCanExecute();
            }
        }

        public XamlCommand SettingsDashCommand
        {
            get
            {
                return this._settingsDashCommand;
            }
            private set
            {
                this._settingsDashCommand = value;

                this.OnPropertyChanged("SettingsDashCommand");
                this.SettingsDashCommand?.ChangeCanExecute();
            }
        }

        public XamlCommand FaqDashCommand
        {
            get
            {
                return this._faqDashCommand;
            }
            private set
            {
                this._faqDashCommand = value;

                this.OnPropertyChanged("FaqDashCommand");
                this.FaqDashCommand?.ChangeCanExecute();
            }
        }

        public XamlCommand RegulatoryInfoDashCommand
        {
            get
            {
                return this._regulatoryInfoDashCommand;
            }
            private set
            {
                this._regulatoryInfoDashCommand = value;

                this.OnPropertyChanged("RegulatoryInfoDashCommand");
                this.RegulatoryInfoDashCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// The log-off command is guarded by IsInteractive alone, with no check on the cache.
        /// </summary>
        public XamlCommand LogOffDashCommand
        {
            get
            {
                return this._logOffDashCommand;
            }
            private set
            {
                this._logOffDashCommand = value;

                this.OnPropertyChanged("LogOffDashCommand");
                this.LogOffDashCommand?.ChangeCanExecute();
            }
        }

        #endregion
    }
}
