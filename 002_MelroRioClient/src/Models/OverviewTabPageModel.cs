/*
 * Loads base data for an overview tab from the API, writes it into the app cache, and then copies
 * the cached news banners, questionnaires, next reservation and points into bindable properties.
 * Three busy flags combine into IsInteractive, and each flag setter re-checks CanExecute on all
 * eight commands, so buttons turn off while work runs. Navigation commands hold IsBusyNoIndication
 * around an AppController call. Cancel, dismiss and LoadData run an API retry loop that, on
 * success, writes the cache, stores its timestamp in LastUpdate and calls FillModel. Refresh
 * refills the model only when the cache is newer than LastUpdate.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using MelroRio.Client.Helpers;
using MelroRio.Client.Helpers.Branding;
using MelroRio.Client.Models.Items;
using MelroRio.Client.Pages.Main;
using MelroRio.Client.Pages.Questionnaires;
using MelroRio.Client.Pages.RecommendFriend;
using MelroRio.Client.Pages.Reservation;
using MelroRio.Client.Resources.Localization;
using MelroRio.Server;
using Utils = MelroRio.Client.Helpers.Utils;
using NewsBanner = MelroRio.Client.Models.Items.NewsBanner;
using Questionnaire = MelroRio.Client.Models.Items.Questionnaire;

namespace MelroRio.Client.Models;

public class OverviewTabPageModel : INotifyPropertyChanged
{
    /// <summary>
    /// The collections are readonly and are cleared and refilled in place by FillModel, so bound
    /// views keep the same instance and get collection change events instead of a property change.
    /// </summary>
    private readonly ObservableCollection<NewsBanner> _newsBanners = new();
    private readonly ObservableCollection<Questionnaire> _questionnaires = new();
    
    /// <summary>
    /// Holds the cache timestamp the model last reflected; Refresh compares it against
    /// AppCache.LastUpdate to decide whether to refill.
    /// </summary>
    private DateTime _lastUpdate;
    /// <summary>
    /// Set during a LoadData call with isForeground false; it counts as busy for IsInteractive but
    /// shows no text.
    /// </summary>
    private bool _isBusyBackground;
    /// <summary>
    /// A non-blank value marks foreground work and doesn't let IsInteractive be true; null or
    /// whitespace means no foreground work.
    /// </summary>
    private string? _busyForegroundText;
    /// <summary>
    /// Held true around page pushes and tab switches so commands are disabled while navigation is
    /// in progress.
    /// </summary>
    private bool _isBusyNoIndication;
    private ReservationItem? _nextReservation;
    private int _points;
    private Command? _refreshCommand;
    private Command? _createReservationCommand;
    private Command? _rescheduleReservationCommand;
    private Command? _cancelReservationCommand;
    private Command? _loyaltyProgramCommand;
    private Command? _recommendFriendCommand;
    private Command? _openQuestionnaireCommand;
    private Command? _dismissQuestionnaireCommand;
    
    public event PropertyChangedEventHandler? PropertyChanged;
    
    protected void OnPropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    
    public DateTime LastUpdate
    {
        get => _lastUpdate;
        private set
        {
            _lastUpdate = value;
            OnPropertyChanged(nameof(LastUpdate));
        }
    }
    
    /// <summary>
    /// The setter raises IsInteractive and calls ChangeCanExecute on every command because their
    /// canExecute lambdas read IsInteractive; without these calls, bound buttons would keep a stale
    /// enabled state. No equality check is made, so each assignment raises the events.
    /// </summary>
    public bool IsBusyBackground
    {
        get => _isBusyBackground;
        set
        {
            _isBusyBackground = value;
            OnPropertyChanged(nameof(IsBusyBackground));
            OnPropertyChanged(nameof(IsInteractive));
            
            LoyaltyProgramCommand?.ChangeCanExecute();
            CreateReservationCommand?.ChangeCanExecute();
            CancelReservationCommand?.ChangeCanExecute();
            RescheduleReservationCommand?.ChangeCanExecute();
            RecommendFriendCommand?.ChangeCanExecute();
            RefreshCommand?.ChangeCanExecute();
            OpenQuestionnaireCommand?.ChangeCanExecute();
            DismissQuestionnaireCommand?.ChangeCanExecute();
        }
    }
    
    /// <summary>
    /// Same notification pattern as IsBusyBackground; setting null ends the foreground busy state.
    /// </summary>
    public string? BusyForegroundText
    {
        get => _busyForegroundText;
        set
        {
            _busyForegroundText = value;
            OnPropertyChanged(nameof(BusyForegroundText));
            OnPropertyChanged(nameof(IsInteractive));
            
            LoyaltyProgramCommand?.ChangeCanExecute();
            CreateReservationCommand?.ChangeCanExecute();
            CancelReservationCommand?.ChangeCanExecute();
            RescheduleReservationCommand?.ChangeCanExecute();
            RecommendFriendCommand?.ChangeCanExecute();
            RefreshCommand?.ChangeCanExecute();
            OpenQuestionnaireCommand?.ChangeCanExecute();
            DismissQuestionnaireCommand?.ChangeCanExecute();
        }
    }
    
    public bool IsBusyNoIndication
    {
        get => _isBusyNoIndication;
        set
        {
            _isBusyNoIndication = value;
            OnPropertyChanged(nameof(IsBusyNoIndication));
            OnPropertyChanged(nameof(IsInteractive));
            
            LoyaltyProgramCommand?.ChangeCanExecute();
            CreateReservationCommand?.ChangeCanExecute();
            CancelReservationCommand?.ChangeCanExecute();
            RescheduleReservationCommand?.ChangeCanExecute();
            RecommendFriendCommand?.ChangeCanExecute();
            RefreshCommand?.ChangeCanExecute();
            OpenQuestionnaireCommand?.ChangeCanExecute();
            DismissQuestionnaireCommand?.ChangeCanExecute();
        }
    }
    
    /// <summary>
    /// All three flags must be clear. Example: IsBusyNoIndication false, IsBusyBackground false,
    /// BusyForegroundText "   " gives true, since whitespace-only text counts as not busy.
    /// </summary>
    public bool IsInteractive => !IsBusyNoIndication && !IsBusyBackground && string.IsNullOrWhiteSpace(BusyForegroundText);
    
    public ObservableCollection<NewsBanner> NewsBanners => _newsBanners;
    
    public ObservableCollection<Questionnaire> Questionnaires => _questionnaires;

    /// <summary>
    /// The setter also raises IsNextReservation, because that property is computed from this one
    /// and has no setter of its own.
    /// </summary>
    public ReservationItem? NextReservation
    {
        get => _nextReservation;
        set
        {
            _nextReservation = value;
            OnPropertyChanged(nameof(NextReservation));
            OnPropertyChanged(nameof(IsNextReservation));
        }
    }
    
    public bool IsNextReservation => NextReservation != null;

    /// <summary>
    /// The setter raises PointsText too, because the displayed text embeds a suffix computed from
    /// _points.
    /// </summary>
    public int Points
    {
        get => _points;
        set
        {
            _points = value;
            OnPropertyChanged(nameof(Points));
            OnPropertyChanged(nameof(PointsText));
        }
    }
    
    /// <summary>
    /// The getter formats the stored template on every read; the setter stores a new template, not
    /// final text, so later Points changes still reformat it.
    /// </summary>
    public string PointsText
    {
        get => MakePointsText(_pointsText);
        set
        {
            _pointsText = value;
            OnPropertyChanged(nameof(PointsText));
        }
    }
    /// <summary>
    /// The initial template comes from the localized resources; string.Format places the points
    /// suffix into its first placeholder.
    /// </summary>
    private string _pointsText = Strings.OverviewTabPage_LoyaltyProgramSection_PointsTitle;
    private string MakePointsText(string txt)
    {
        // A blank template yields an empty string instead of being passed to string.Format.
        if (string.IsNullOrWhiteSpace(txt))
            return string.Empty;

        return string.Format(txt, Utils.GetPointsSuffix(_points));
    }
    
    /// <summary>
    /// Each command property is assigned once in the constructor through its private setter, which
    /// raises the change event and refreshes that command's CanExecute.
    /// </summary>
    public Command? RefreshCommand
    {
        get => _refreshCommand;
        private set
        {
            _refreshCommand = value;
            OnPropertyChanged(nameof(RefreshCommand));
            RefreshCommand?.ChangeCanExecute();
        }
    }
    
    public Command? CreateReservationCommand
    {
        get => _createReservationCommand;
        private set
        {
            _createReservationCommand = value;
            OnPropertyChanged(nameof(CreateReservationCommand));
            CreateReservationCommand?.ChangeCanExecute();
        }
    }
    
    public Command? RescheduleReservationCommand
    {
        get => _rescheduleReservationCommand;
        private set
        {
            _rescheduleReservationCommand = value;
            OnPropertyChanged(nameof(RescheduleReservationCommand));
            RescheduleReservationCommand?.ChangeCanExecute();
        }
    }
    
    public Command? CancelReservationCommand
    {
        get => _cancelReservationCommand;
        private set
        {
            _cancelReservationCommand = value;
            OnPropertyChanged(nameof(CancelReservationCommand));
            CancelReservationCommand?.ChangeCanExecute();
        }
    }
    
    public Command? LoyaltyProgramCommand
    {
        get => _loyaltyProgramCommand;
        private set
        {
            _loyaltyProgramCommand = value;
            OnPropertyChanged(nameof(LoyaltyProgramCommand));
            LoyaltyProgramCommand?.ChangeCanExecute();
        }
    }
    
    public Command? RecommendFriendCommand
    {
        get => _recommendFriendCommand;
        private set
        {
            _recommendFriendCommand = value;
            OnPropertyChanged(nameof(RecommendFriendCommand));
            RecommendFriendCommand?.ChangeCanExecute();
        }
    }
        
    public Command? OpenQuestionnaireCommand
    {
        get => _openQuestionnaireCommand;
        private set
        {
            _openQuestionnaireCommand = value;
            OnPropertyChanged(nameof(OpenQuestionnaireCommand));
            OpenQuestionnaireCommand?.ChangeCanExecute();
        }
    }
    
    public Command? DismissQuestionnaireCommand
    {
        get => _dismissQuestionnaireCommand;
        private set
        {
            _dismissQuestionnaireCommand = value;
            OnPropertyChanged(nameof(DismissQuestionnaireCommand));
            DismissQuestionnaireCommand?.ChangeCanExecute();
        }
    }
    
    public OverviewTabPageModel()
    {
        // Starts at MinValue so that the first Refresh fills the model as soon as the cache holds
        // any later timestamp.
        LastUpdate = DateTime.MinValue;

        // No canExecute is given, so this command stays enabled; it only skips work during
        // navigation and reloads in background mode with canTryAgain false, so a non-fatal failure
        // shows one alert without a retry prompt.
        RefreshCommand = new Command(async () =>
        {
            if (IsBusyNoIndication) return;
            await LoadData(false, false);
         });
        
        // Synchronous: the flag is raised and lowered around the tab switch within the same call.
        LoyaltyProgramCommand = new Command(
            execute: () =>
            {
                IsBusyNoIndication = true;
                AppController.SelectTabPage(typeof(RewardsTabPage));
                IsBusyNoIndication = false;
            },
            canExecute: () => IsInteractive);

        // A null argument opens ReservationPage for a new reservation, whereas rescheduling passes
        // the shown reservation's Id.
        CreateReservationCommand = new Command(
            execute: async () =>
            {
                IsBusyNoIndication = true;
                await AppController.PushAsync(new ReservationPage(null));
                IsBusyNoIndication = false;
            },
            canExecute: () => IsInteractive);
        
        RescheduleReservationCommand = new Command(
            execute: async () =>
            {
                IsBusyNoIndication = true;
                await AppController.PushAsync(new ReservationPage(NextReservation!.Id));
                IsBusyNoIndication = false;
            },
            canExecute: () => IsInteractive);

        // Asks for confirmation first; answering No returns before any busy state is set.
        CancelReservationCommand = new Command(
            execute: async () =>
            {
                var res = await AppController.DisplayAlert(Strings.Prompt_GerericTitle, Strings.ReservationPage_CancelReservationQuestion, Strings.Prompt_Yes, Strings.Prompt_No);
                if (res == false) return;

                // The foreground text disables every command for the whole retry loop.
                BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;
                while (true)
                {
                    try
                    {
                        // The request is rebuilt on each pass, so a retry reads the donor data and
                        // reservation id currently held in the cache and model.
                        var req = new CancelReservationReq
                        {
                            DonorId = AppController.AppCache.DonorData!.Id,
                            MobileUserId = AppController.AppCache.DonorData!.MobileUserId,
                            ReservationId = NextReservation!.Id
                        };
                        var r = await Utils.GetApiClient().CancelReservationAsync(Utils.FillGenericRequestFields(req));

                        // WriteCache returns the timestamp of the stored data; keeping it in
                        // LastUpdate stops a later Refresh from refilling for the same write.
                        LastUpdate = AppController.AppCache.WriteCache(r);
                        FillModel();
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Cancellation, such as from a request timeout, is turned into a
                        // TimeoutException so that severity and message use the timeout wording.
                        if (ex is OperationCanceledException)
                            ex = new TimeoutException(Strings.Error_TimeoutOccurred, ex);

                        // A severity above Normal ends the session: the user is told, logged off and
                        // the loop exits without offering a retry.
                        if (Utils.GetErrorSeverity(ex) > Utils.ExceptionSeverity.Normal)
                        {
                            await AppController.DisplayAlert(Strings.Error_GenericTitle, Utils.GetErrorMessage(Strings.Error_Reservation_Cancel_Failed, ex, Strings.LogOffNeeded), Strings.Error_OkButtonTitle);
                            await AppController.LogOff();
                            break;
                        }
                        
                        // For a normal-severity error the user chooses: Yes loops to send the
                        // request again, No leaves the loop with the reservation unchanged.
                        res = await AppController.DisplayAlert(Strings.Error_GenericTitle, Utils.GetErrorMessage(Strings.Error_Reservation_Cancel_Failed, ex, Strings.TryAgain), Strings.Prompt_Yes, Strings.Prompt_No);
                        if (!res)
                            break;
                    }
                }
                // Reached after each break: success, log-off or declined retry.
                BusyForegroundText = null;
            },
            canExecute: () => IsInteractive);
        
        RecommendFriendCommand = new Command(
            execute: async () =>
            {
                IsBusyNoIndication = true;
                await AppController.PushAsync(new ReferralsPage());
                IsBusyNoIndication = false;
            },
            canExecute: () => IsInteractive);

        // The questionnaire comes from the command parameter supplied by the binding, so each list
        // item opens its own Id.
        OpenQuestionnaireCommand = new Command<Questionnaire>(
            execute: async q =>
            {
                IsBusyNoIndication = true;
                await AppController.PushAsync(new QuestionnairePage(q.Id));
                IsBusyNoIndication = false;
            },
            canExecute: q => IsInteractive);

        // Follows the same confirm, busy, retry and log-off flow as cancelling a reservation, with
        // questionnaire-specific texts.
        DismissQuestionnaireCommand = new Command<Questionnaire>(
            execute: async q =>
            {
                var res = await AppController.DisplayAlert(Strings.Prompt_GerericTitle, Strings.QuestionnairePage_DismissQuestionnaireQuestion, Strings.Prompt_Yes, Strings.Prompt_No);
                if (res == false) return;

                BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;
                while (true)
                {
                    try
                    {
                        // Only the questionnaire id is set here; FillGenericRequestFields adds the
                        // shared request fields.
                        var req = new DismissQuestionnaireReq { QuestionnaireId = q.Id };
                        var r = await Utils.GetApiClient().DismissQuestionnaireAsync(Utils.FillGenericRequestFields(req));

                        LastUpdate = AppController.AppCache.WriteCache(r);
                        FillModel();
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (ex is OperationCanceledException)
                            ex = new TimeoutException(Strings.Error_TimeoutOccurred, ex);

                        if (Utils.GetErrorSeverity(ex) > Utils.ExceptionSeverity.Normal)
                        {
                            await AppController.DisplayAlert(Strings.Error_GenericTitle, Utils.GetErrorMessage(Strings.Error_Questionnaire_Dismiss_Failed, ex, Strings.LogOffNeeded), Strings.Error_OkButtonTitle);
                            await AppController.LogOff();
                            break;
                        }
                        
                        res = await AppController.DisplayAlert(Strings.Error_GenericTitle, Utils.GetErrorMessage(Strings.Error_Questionnaire_Dismiss_Failed, ex, Strings.TryAgain), Strings.Prompt_Yes, Strings.Prompt_No);
                        if (!res)
                            break;
                    }
                }
                BusyForegroundText = null;
            },
            canExecute: q => IsInteractive);
    }

    /// <summary>
    /// isForeground picks which busy flag is shown; canTryAgain chooses between a Yes/No retry
    /// prompt and a single OK alert on normal errors.
    /// </summary>
    public async Task LoadData(bool canTryAgain, bool isForeground)
    {
        if (isForeground)
            BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;
        else
            IsBusyBackground = true;

        while (true)
        {
            try
            {
                var req = new BaseDataReq();
                var r = await Utils.GetApiClient().BaseDataAsync(Utils.FillGenericRequestFields(req));

                LastUpdate = AppController.AppCache.WriteCache(r);
                FillModel();
                break;
            }
            catch (Exception ex)
            {
                if (ex is OperationCanceledException)
                    ex = new TimeoutException(Strings.Error_TimeoutOccurred, ex);

                // A severity above Normal logs the user off without retrying, whatever canTryAgain
                // says.
                if (Utils.GetErrorSeverity(ex) > Utils.ExceptionSeverity.Normal)
                {
                    await AppController.DisplayAlert(Strings.Error_GenericTitle, Utils.GetErrorMessage(Strings.Error_BaseData_LoadData_Failed, ex, Strings.LogOffNeeded), Strings.Error_OkButtonTitle);
                    await AppController.LogOff();
                    break;
                }
                
                // Without retry the alert is informational and control falls through to the cache
                // check below.
                if (!canTryAgain)
                {
                    await AppController.DisplayAlert(Strings.Error_GenericTitle, Utils.GetErrorMessage(Strings.Error_BaseData_LoadData_Failed, ex, null), Strings.Error_OkButtonTitle);
                }
                else
                {
                    var res = await AppController.DisplayAlert(Strings.Error_GenericTitle, Utils.GetErrorMessage(Strings.Error_BaseData_LoadData_Failed, ex, Strings.TryAgain), Strings.Prompt_Yes, Strings.Prompt_No);
                    // Yes restarts the loop with a fresh request; No falls through to the cache
                    // check.
                    if (res)
                        continue;
                }

                // Force app close (if data is still not available).
                if (AppController.AppCache.LastUpdate == DateTime.MinValue)
                {
                    await AppController.DisplayAlert(Strings.Warning_GenericTitle, Strings.Warning_ForcedApplicationClosure, Strings.Error_OkButtonTitle);
                    // Ends the process when no load has ever succeeded, because the cache's
                    // LastUpdate is still MinValue.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                // When the cache already holds earlier data, the loop ends and the model keeps the
                // content it had, as FillModel isn't called on failure.
                break;
            }
        }
        
        // Clears the same flag that was set at the start, on each exit from the loop.
        if (isForeground)
            BusyForegroundText = null;
        else
            IsBusyBackground = false;
    }
    
    /// <summary>
    /// Rebuilds all bound state from AppController.AppCache; it reads DonorData through a
    /// null-forgiving operator, so it is only called after the cache has been written.
    /// </summary>
    private void FillModel()
    {
        NewsBanners.Clear();
        foreach (var n in AppController.AppCache.NewsBanners)
        {
            // A banner is dropped if either URL fails to parse; RelativeOrAbsolute also accepts
            // relative strings, so most non-empty text passes.
            if (!Uri.TryCreate(n.ImageUrl, UriKind.RelativeOrAbsolute, out _))
                continue;
            if (!Uri.TryCreate(n.ActionUrl, UriKind.RelativeOrAbsolute, out _))
                continue;

            NewsBanners.Add(new NewsBanner(n.ImageUrl, n.ActionUrl));
        }
        
        Questionnaires.Clear();
        // Questionnaires are copied field by field into client items, with no filtering by date
        // range.
        foreach (var q in AppController.AppCache.Questionnaires)
        {
            Questionnaires.Add(new Questionnaire
            {
                Id = q.Id,
                Title = q.Title,
                Description = q.Description,
                DateFrom = q.DateFrom,
                DateTo = q.DateTo
            });
        }

        if (AppController.AppCache.NextReservation != null)
        {
            var r = AppController.AppCache.NextReservation;
            // The donor center is looked up to convert the UTC start into its time zone; if none
            // matches, local time is used and the name becomes the DataUnavailable text.
            var dc = AppController.AppCache.DonorCenters.FirstOrDefault(x => x.Id == r.DonorCenterId);

            NextReservation = new ReservationItem
            {
                Id = r.Id,
                DonorCenterId = r.DonorCenterId,
                TimeFrom = dc != null ? Utils.GetTimeFromUtc(r.TimeFrom!.Value, dc.TimeZoneId) : Utils.GetLocalTimeFromUtc(r.TimeFrom!.Value),
                DonorCenterName = dc != null ? dc.Name : Strings.DataUnavailable
            };
        }
        else
        {
            NextReservation = null;
        }

        // Assigning Points also refreshes PointsText through the Points setter.
        Points = AppController.AppCache.DonorData!.MarketingPoints;
    }
    
    public void Refresh()
    {
        // Refills only when the cache was written after the model's last fill, so calling this
        // repeatedly without new data does nothing.
        if (LastUpdate < AppController.AppCache.LastUpdate)
            FillModel();
    }
}
