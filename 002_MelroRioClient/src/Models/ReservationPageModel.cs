/*
 * Drives a two-step reservation flow. Step one fills a list of donor centres from the app cache
 * and preselects the donor's default centre. Step two asks the server for free slots in the
 * calendar's visible range and groups them by the centre's local day, so the user can pick a day
 * and then a time. The confirm action then creates a reservation, or reschedules one when the
 * model was built with an id. The same instance is passed to the second page, so both pages share
 * one selection state. Per-step busy values gate the confirm commands through their CanExecute
 * checks, and every server call runs in a loop that turns cancellation into a timeout, logs off on
 * severe errors and otherwise asks whether to retry.
 */
using System.Collections.ObjectModel;

using MelroRio.Client.Helpers;
using MelroRio.Client.Models.Items;
using MelroRio.Client.Views;
using MelroRio.Client.Pages.Reservation;

namespace MelroRio.Client.Models
{
    /// <summary>
    /// Holds the state of both steps. Commands read and write the selection properties, and every
    /// setter that affects a confirm command calls ChangeCanExecute so bound buttons re-query their
    /// enabled state.
    /// </summary>
    public class ReservationPageModel : BindableObject
    {
        #region Properties_Step1

        /// <summary>
        /// Backing fields for step one's two busy signals: a background flag and a foreground
        /// message, either of which blocks interaction.
        /// </summary>
        bool _isBusyBackground1;
        string? _busyForegroundText1;

        /// <summary>
        /// Has no backing field, so both busy setters raise its change notice themselves; without
        /// that, bindings to it would go stale.
        /// </summary>
        public bool IsInteractive_Step1
        {
            // Interactive only if no busy message is shown
            get { return !IsBusyBackground_Step1 && string.IsNullOrWhiteSpace(BusyForegroundText_Step1); }
        }

        public bool IsBusyBackground_Step1
        {
            get { return _isBusyBackground1; }
            // There is no equality check, so every assignment raises the notices and re-queries
            // the command, even when the value is unchanged.
            set
            {
                _isBusyBackground1 = value;
                OnPropertyChanged(nameof(IsBusyBackground_Step1));
                OnPropertyChanged(nameof(IsInteractive_Step1));
                // The null-conditional call keeps the setter usable while the command is still
                // unassigned.
                ConfirmCenterCommand?.ChangeCanExecute();
            }
        }

        public string? BusyForegroundText_Step1
        {
            get { return _busyForegroundText1; }
            set
            {
                _busyForegroundText1 = value;
                OnPropertyChanged(nameof(BusyForegroundText_Step1));
                OnPropertyChanged(nameof(IsInteractive_Step1));
                ConfirmCenterCommand?.ChangeCanExecute();
            }
        }

        #endregion

        #region Data_Step1

        /// <summary>
        /// Read-only and refilled in place by FillModel_Step1, so bindings keep pointing at the
        /// same collection instance.
        /// </summary>
        readonly ObservableCollection<DonorCenterItem> _donorCenters = new ObservableCollection<DonorCenterItem>();
        public ObservableCollection<DonorCenterItem> DonorCenters
        {
            get { return _donorCenters; }
        }

        DonorCenterItem? _selectedCenter;
        public DonorCenterItem? SelectedCenter
        {
            get { return _selectedCenter; }
            // Keeps each item's IsSelected flag in step with the single selected centre in one
            // pass. Each item is cleared first and then set if it is the new selection, so with A
            // selected, choosing C leaves only C flagged. Assigning null leaves none flagged.
            private set
            {
                _selectedCenter = value;
                OnPropertyChanged(nameof(SelectedCenter));
                foreach (DonorCenterItem ci in DonorCenters)
                {
                    if (ci.IsSelected)
                        ci.IsSelected = false;
                    if (ci == _selectedCenter)
                        ci.IsSelected = true;
                }
                ConfirmCenterCommand?.ChangeCanExecute();
            }
        }

        #endregion

        #region Command_Step1

        /// <summary>
        /// Declared as Command but given a Command&lt;DonorCenterItem&gt; in the constructor;
        /// executing it with a tapped centre only assigns SelectedCenter.
        /// </summary>
        Command? _centerSelectedCommand;
        public Command? CenterSelectedCommand
        {
            get { return _centerSelectedCommand; }
            private set
            {
                _centerSelectedCommand = value;
                OnPropertyChanged(nameof(CenterSelectedCommand));
                // No can-execute predicate is supplied for this command, so the re-query always
                // reports it enabled.
                CenterSelectedCommand?.ChangeCanExecute();
            }
        }

        #endregion


        #region Properties_Step2

        /// <summary>
        /// Mirror of step one's busy state, but these setters re-query ConfirmVisitCommand instead.
        /// </summary>
        bool _isBusyBackground2;
        string? _busyForegroundText2;

        public bool IsInteractive_Step2
        {
            // Interactive only if no busy message is shown
            get { return !IsBusyBackground_Step2 && string.IsNullOrWhiteSpace(BusyForegroundText_Step2); }
        }

        public bool IsBusyBackground_Step2
        {
            get { return _isBusyBackground2; }
            set
            {
                _isBusyBackground2 = value;
                OnPropertyChanged(nameof(IsBusyBackground_Step2));
                OnPropertyChanged(nameof(IsInteractive_Step2));
                ConfirmVisitCommand?.ChangeCanExecute();
            }
        }

        public string? BusyForegroundText_Step2
        {
            get { return _busyForegroundText2; }
            set
            {
                _busyForegroundText2 = value;
                OnPropertyChanged(nameof(BusyForegroundText_Step2));
                OnPropertyChanged(nameof(IsInteractive_Step2));
                ConfirmVisitCommand?.ChangeCanExecute();
            }
        }

        #endregion

        #region Data_Step2

        /// <summary>
        /// A non-null value makes ConfirmVisitCommand take the reschedule branch.
        /// RescheduleReservation sets it back to null once the cancel has succeeded.
        /// </summary>
        long? _reservationId;
        public long? ReservationId
        {
            get { return _reservationId; }
            private set
            {
                _reservationId = value;
                OnPropertyChanged(nameof(ReservationId));
            }
        }

        /// <summary>
        /// One DateItem per centre-local day that has at least one free slot, rebuilt on every
        /// range load.
        /// </summary>
        readonly ObservableCollection<DateItem> _availableVisits = new ObservableCollection<DateItem>();
        public ObservableCollection<DateItem> AvailableVisits
        {
            get { return _availableVisits; }
        }

        DateItem? _selectedVisitDate;
        public DateItem? SelectedVisitDate
        {
            get { return _selectedVisitDate; }
            // The time is cleared before the date changes, so a slot from the old day can never
            // stay selected under a new day; confirm stays disabled until a time is chosen again.
            set
            {
                SelectedVisitTime = null;
                _selectedVisitDate = value;
                OnPropertyChanged(nameof(SelectedVisitDate));
                ConfirmVisitCommand?.ChangeCanExecute();
            }
        }

        SlotItem? _selectedVisitTime;
        public SlotItem? SelectedVisitTime
        {
            get { return _selectedVisitTime; }
            set
            {
                _selectedVisitTime = value;
                OnPropertyChanged(nameof(SelectedVisitTime));
                ConfirmVisitCommand?.ChangeCanExecute();
            }
        }

        #endregion

        #region Command_Step2

        /// <summary>
        /// Confirms step one's centre choice; its predicate reads IsInteractive_Step1 and
        /// SelectedCenter.
        /// </summary>
        Command? _confirmCenterCommand;
        public Command? ConfirmCenterCommand
        {
            get { return _confirmCenterCommand; }
            private set
            {
                _confirmCenterCommand = value;
                OnPropertyChanged(nameof(ConfirmCenterCommand));
                ConfirmCenterCommand?.ChangeCanExecute();
            }
        }

        Command? _confirmVisitCommand;
        public Command? ConfirmVisitCommand
        {
            get { return _confirmVisitCommand;  }
            private set
            {
                _confirmVisitCommand = value;
                OnPropertyChanged(nameof(ConfirmVisitCommand));
                ConfirmVisitCommand?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Receives the calendar's tapped day, or null, and maps it onto SelectedVisitDate.
        /// </summary>
        Command<DayItem>? _visitDateSelected;
        public Command<DayItem>? VisitDateSelected
        {
            get { return _visitDateSelected; }
            private set
            {
                _visitDateSelected = value;
                OnPropertyChanged(nameof(VisitDateSelected));
                VisitDateSelected?.ChangeCanExecute();
            }
        }


        /// <summary>
        /// Receives the calendar's new visible range and reloads slots for it.
        /// </summary>
        Command<DayRange>? _visitDateRangeChanged;
        public Command<DayRange>? VisitDateRangeChanged
        {
            get { return _visitDateRangeChanged; }
            private set
            {
                _visitDateRangeChanged = value;
                OnPropertyChanged(nameof(VisitDateRangeChanged));
                VisitDateRangeChanged?.ChangeCanExecute();
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Wires every command as a lambda that captures this instance.
        /// </summary>
        public ReservationPageModel(long? currentReservationId = null)
        {
            // Store current reservation ID for rescheduling (null for new reservations)
            ReservationId = currentReservationId;

            CenterSelectedCommand = new Command<DonorCenterItem>(ci => SelectedCenter = ci);

            ConfirmCenterCommand = new Command(
                async () => {
                    // Setting the busy text makes IsInteractive_Step1 false, which disables the
                    // confirm button during navigation and prevents a second push. The text is
                    // cleared once the push call returns.
                    BusyForegroundText_Step1 = Resources.Localization.Strings.CustomContentPage_DefaultBusyForegroundText;
                    // Resetting the date also clears the time through its setter, so the second
                    // page does not start with a choice left from an earlier centre.
                    SelectedVisitDate = null;
                    // The page receives this same model, so it works with the already chosen
                    // centre and ReservationId.
                    await AppController.PushAsync(new ReservationPage_2(this));
                    BusyForegroundText_Step1 = null;
                },
                () => {
                    return IsInteractive_Step1 && SelectedCenter != null;
                }
            );

            // Shows step two's busy text around each slot load; there is no predicate, so range
            // changes are never blocked.
            VisitDateRangeChanged = new Command<DayRange>(
                async dr => {
                    BusyForegroundText_Step2 = Resources.Localization.Strings.CustomContentPage_DefaultBusyForegroundText;
                    await LoadData_Step2(dr);
                    BusyForegroundText_Step2 = null;
                });

            VisitDateSelected = new Command<DayItem>(
                di => {
                    if (di != null)
                        SelectedVisitDate = AvailableVisits.FirstOrDefault(vd => vd.Date == di.Date);
                    else
                        SelectedVisitDate = null;
                });

            // Returns to the root page only when the server call reports success. On failure or a
            // declined retry the user stays on step two, and the busy text is cleared either way.
            ConfirmVisitCommand = new Command(
                async () => {
                    BusyForegroundText_Step2 = Resources.Localization.Strings.CustomContentPage_DefaultBusyForegroundText;
                    if (ReservationId.HasValue)
                    {
                        // Reschedule existing reservation
                        if (await RescheduleReservation())
                            await AppController.PopToRootAsync();
                    }
                    else
                    {
                        // Create new reservation
                        if (await CreateReservation())
                            await AppController.PopToRootAsync();
                    }

                    BusyForegroundText_Step2 = null;
                },
                () => {
                    // Both a date and a time must be chosen and step two must not be busy; this
                    // check also guarantees the non-null SelectedVisitTime that the reservation
                    // methods rely on.
                    return IsInteractive_Step2 && SelectedVisitDate != null && SelectedVisitTime != null;
                }
            );
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Retries until the call succeeds, a severe error forces a log-off, or the user declines a
        /// retry. It returns true only after success, once the server response has been written to
        /// the cache.
        /// </summary>
        async Task<bool> CreateReservation()
        {
            while (true)
            {
                try
                {
                    Server.CreateReservationReq req = new Server.CreateReservationReq
                    {
                        DonorId = AppController.AppCache.DonorData!.Id,
                        SlotId = SelectedVisitTime!.Id
                    };

                    // The request is rebuilt on every pass of the loop, so a retry picks up the
                    // current selection.
                    Server.NextReservationRes newResponse = await Helpers.Utils.GetApiClient(30).CreateReservationAsync(Helpers.Utils.FillGenericRequestFields(req));

                    // Update cache with new page data
                    AppController.AppCache.WriteCache(newResponse);

                    return true;
                }
                catch (Exception e)
                {
                    // A cancelled call is rewrapped as a timeout, keeping the original as the
                    // inner exception, so it is classified and reported as a timeout.
                    if (e is OperationCanceledException)
                        e = new TimeoutException(Resources.Localization.Strings.Error_TimeoutOccurred, e);

                    // Above Normal severity the user only gets an OK alert and is logged off, and
                    // the method then returns false without retrying.
                    if (Helpers.Utils.GetErrorSeverity(e) > Helpers.Utils.ExceptionSeverity.Normal)
                    {
                        await AppController.DisplayAlert(
                            Resources.Localization.Strings.Error_GenericTitle,
                            Helpers.Utils.GetErrorMessage(Resources.Localization.Strings.Error_Reservation_Create_Failed, e, Resources.Localization.Strings.LogOffNeeded),
                            Resources.Localization.Strings.Error_OkButtonTitle);

                        await AppController.LogOff();
                    }
                    else
                    {
                        bool tryAgain = await AppController.DisplayAlert(
                            Resources.Localization.Strings.Error_GenericTitle,
                            Helpers.Utils.GetErrorMessage(Resources.Localization.Strings.Error_Reservation_Create_Failed, e, Resources.Localization.Strings.TryAgain),
                            Resources.Localization.Strings.Prompt_Yes,
                            Resources.Localization.Strings.Prompt_No);

                        // Yes restarts the whole try block; No falls through to the break and the
                        // method returns false.
                        if (tryAgain)
                            continue;
                    }
                }

                break;
            }

            return false;
        }

        /// <summary>
        /// Cancels the current reservation and then creates one for the chosen slot, using the same
        /// retry and severity rules as CreateReservation.
        /// </summary>
        async Task<bool> RescheduleReservation()
        {
            while (true)
            {
                try
                {
                    // Cancel current reservation (only once: after a failed create a retry only creates)
                    if (ReservationId.HasValue)
                    {
                        Server.CancelReservationReq cancelReq = new Server.CancelReservationReq
                        {
                            DonorId = AppController.AppCache.DonorData!.Id,
                            MobileUserId = AppController.AppCache.DonorData.MobileUserId,
                            ReservationId = ReservationId!.Value
                        };
                        Server.NextReservationRes cancelResponse = await Helpers.Utils.GetApiClient(30).CancelReservationAsync(Helpers.Utils.FillGenericRequestFields(cancelReq));
                        AppController.AppCache.WriteCache(cancelResponse);
                        // Cleared right after a successful cancel. A retry after a failed create
                        // therefore skips the cancel, and later confirms on this model take the
                        // create branch.
                        ReservationId = null;
                    }

                    // Create new reservation
                    Server.CreateReservationReq createReq = new Server.CreateReservationReq
                    {
                        DonorId = AppController.AppCache.DonorData.Id,
                        SlotId = SelectedVisitTime!.Id
                    };
                    // Written to the cache only after the server accepts the create; the cancel
                    // response was already written before this point.
                    Server.NextReservationRes newResponse = await Helpers.Utils.GetApiClient(30).CreateReservationAsync(Helpers.Utils.FillGenericRequestFields(createReq));
                    AppController.AppCache.WriteCache(newResponse);

                    return true;
                }
                catch (Exception e)
                {
                    if (e is OperationCanceledException)
                        e = new TimeoutException(Resources.Localization.Strings.Error_TimeoutOccurred, e);

                    if (Helpers.Utils.GetErrorSeverity(e) > Helpers.Utils.ExceptionSeverity.Normal)
                    {
                        await AppController.DisplayAlert(
                            Resources.Localization.Strings.Error_GenericTitle,
                            Helpers.Utils.GetErrorMessage(Resources.Localization.Strings.Error_Reservation_Reschedule_Failed, e, Resources.Localization.Strings.LogOffNeeded),
                            Resources.Localization.Strings.Error_OkButtonTitle);

                        await AppController.LogOff();
                    }
                    else
                    {
                        bool tryAgain = await AppController.DisplayAlert(
                            Resources.Localization.Strings.Error_GenericTitle,
                            Helpers.Utils.GetErrorMessage(Resources.Localization.Strings.Error_Reservation_Reschedule_Failed, e, Resources.Localization.Strings.TryAgain),
                            Resources.Localization.Strings.Prompt_Yes,
                            Resources.Localization.Strings.Prompt_No);

                        if (tryAgain)
                            continue;
                    }
                }

                break;
            }

            return false;
        }

        /// <summary>
        /// Runs synchronously, so the busy flag is raised and lowered around the fill within one
        /// call, and both change notices fire each time.
        /// </summary>
        public void LoadData_Step1()
        {
            IsBusyBackground_Step1 = true;
            FillModel_Step1();
            IsBusyBackground_Step1 = false;
        }

        /// <summary>
        /// Loads free slots for the given calendar range and enables the matching days. Failures
        /// follow the same retry, alert and log-off rules as the reservation methods, but nothing
        /// is returned to the caller.
        /// </summary>
        public async Task LoadData_Step2(DayRange dr)
        {
            while (true)
            {
                try
                {
                    // The calendar's days are the centre's days, so the range is taken in its time zone
                    if (!TimeZoneInfo.TryFindSystemTimeZoneById(SelectedCenter!.TimeZoneId ?? "", out TimeZoneInfo tz))
                        tz = TimeZoneInfo.Local;
                    // The range bounds are converted to UTC with the centre's zone. For example,
                    // with a centre at UTC+2, local midnight on the 5th is sent as 22:00 UTC on
                    // the 4th.
                    Server.ReservationSlotsReq req = new Server.ReservationSlotsReq
                    {
                        DonorCenterId = SelectedCenter!.Id,
                        DateFrom = TimeZoneInfo.ConvertTimeToUtc(dr.DateFrom, tz),
                        DateTo = TimeZoneInfo.ConvertTimeToUtc(dr.DateTo, tz)
                    };

                    Server.ReservationSlotsRes response = await Helpers.Utils.GetApiClient(30).ReservationSlotsAsync(Helpers.Utils.FillGenericRequestFields(req));

                    // After filling, days in the range that match an available date have IsEnabled
                    // set to true. The loop never sets it to false, so other days keep whatever
                    // state they already had.
                    FillModel_Step2(response);

                    // Make visit datetime days available
                    foreach (DayItem? d1 in dr.DayItemsInRange.Where(d1 => AvailableVisits.Any(d2 => DateTime.Compare(d2.Date, d1.Date) == 0)))
                        d1.IsEnabled = true;
                }
                catch (Exception e)
                {
                    if (e is OperationCanceledException)
                        e = new TimeoutException(Resources.Localization.Strings.Error_TimeoutOccurred, e);

                    if (Helpers.Utils.GetErrorSeverity(e) > Helpers.Utils.ExceptionSeverity.Normal)
                    {
                        await AppController.DisplayAlert(
                            Resources.Localization.Strings.Error_GenericTitle,
                            Helpers.Utils.GetErrorMessage(Resources.Localization.Strings.Error_AvailableSlots_LoadData_Failed, e, Resources.Localization.Strings.LogOffNeeded),
                            Resources.Localization.Strings.Error_OkButtonTitle);

                        await AppController.LogOff();
                    }
                    else
                    {
                        bool tryAgain = await AppController.DisplayAlert(
                            Resources.Localization.Strings.Error_GenericTitle,
                            Helpers.Utils.GetErrorMessage(Resources.Localization.Strings.Error_AvailableSlots_LoadData_Failed, e, Resources.Localization.Strings.TryAgain),
                            Resources.Localization.Strings.Prompt_Yes,
                            Resources.Localization.Strings.Prompt_No);

                        if (tryAgain)
                            continue;
                    }
                }

                break;
            }
        }

        /// <summary>
        /// Rebuilds the centre list from the cache. Entries that the helper cannot convert (null
        /// results) are skipped, and a centre whose Id equals the donor's default place id is
        /// selected as it is added.
        /// </summary>
        private void FillModel_Step1()
        {
            long? defaultCenter = AppController.AppCache.DonorData?.DefaultPlaceId;

            DonorCenters.Clear();
            AppController.AppCache.DonorCenters.ForEach(c =>
            {
                DonorCenterItem? ci = Helpers.Utils.CreateChildFromParent<DonorCenterItem, Server.DonorCenter>(c);
                if (ci != null)
                {
                    DonorCenters.Add(ci);
                    // The long id is compared with the nullable default through a lifted equality,
                    // which the HasValue test makes explicit.
                    if (defaultCenter.HasValue && ci.Id == defaultCenter)
                        SelectedCenter = ci;
                }
            });
        }

        /// <summary>
        /// Groups slots by the centre-local date of their start time, keeping server order within
        /// each day. For example, slots at 09:00 and 10:00 on the 5th and 08:00 on the 6th give two
        /// DateItems, the first holding two slots. A null or empty slot list leaves the collection
        /// empty.
        /// </summary>
        private void FillModel_Step2(Server.ReservationSlotsRes data)
        {
            AvailableVisits.Clear();
            if (data.AvailableSlots != null && data.AvailableSlots.Count > 0)
            {
                foreach (Server.Slot srvSlot in data.AvailableSlots)
                {
                    // Both ends are converted from UTC using the centre's zone id, so the times
                    // and the grouping date are in the centre's local time.
                    SlotItem? si = new SlotItem
                    {
                        Id = srvSlot.Id,
                        TimeFrom = Helpers.Utils.GetTimeFromUtc(srvSlot.TimeFrom!.Value, SelectedCenter!.TimeZoneId),
                        TimeTo = Helpers.Utils.GetTimeFromUtc(srvSlot.TimeTo!.Value, SelectedCenter!.TimeZoneId)
                    };

                    // Linear search over the days built so far; a day already present just
                    // receives the slot.
                    DateItem? dt = AvailableVisits.FirstOrDefault(s2 => DateTime.Compare(s2.Date, si.TimeFrom.Value.Date) == 0);
                    if (dt != null)
                    {
                        dt.AvailableTimeSlots.Add(si);
                        continue;
                    }

                    dt = new DateItem { Date = si.TimeFrom.Value.Date };
                    dt.AvailableTimeSlots.Add(si);
                    AvailableVisits.Add(dt);
                }
            }
        }
        #endregion

        /// <summary>
        /// True when some DateItem has the same Date as the day. DateTime.Compare compares ticks
        /// only and ignores Kind.
        /// </summary>
        bool AvailableVisitsContain(DayItem d1) { return AvailableVisits.Any(d2 => DateTime.Compare(d2.Date, d1.Date) == 0); }
    }
}
