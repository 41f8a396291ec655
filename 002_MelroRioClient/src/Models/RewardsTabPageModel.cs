/*
 * Page model for a rewards view. LoadData requests the point transactions from the API, writes the
 * response to the app cache and takes the returned value as LastUpdate. FillModel then reads the
 * donor's point totals from the cached donor data and rebuilds the transaction list, and Refresh
 * repeats only the points part when the cache is newer than LastUpdate. A background flag during
 * loading and a foreground text while a link opens combine into IsInteractive, and both commands
 * are re-queried whenever either changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using MelroRio.Server;
using MelroRio.Client.Models.Items;
using MelroRio.Client.Helpers;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Resources.Styles;
using MarketingPointTransaction = MelroRio.Client.Models.Items.MarketingPointTransaction;

namespace MelroRio.Client.Models
{
    public class RewardsTabPageModel : INotifyPropertyChanged
    {
        private DateTime _lastUpdate;
        private readonly ObservableCollection<MarketingPointTransaction> _marketingPointTransactions = new();
        private bool _isBusyBackground;
        private string _busyForegroundText;
        private int _points;
        private int _catchupPoints;
        /// <summary>
        /// Holds a format string whose placeholder MakePointsText fills with a suffix chosen from
        /// the current points, so the text is rebuilt on every read.
        /// </summary>
        private string _pointsText = Strings.RewardsTabPage_LoyaltyProgramSection_PointsTitle;
        private Command _refreshCommand;
        private Command _availableRewardsCommand;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public DateTime LastUpdate
        {
            get { return _lastUpdate; }
            private set
            {
                _lastUpdate = value;
                OnPropertyChanged(nameof(LastUpdate));
            }
        }

        public bool IsBusyBackground
        {
            get { return _isBusyBackground; }
            set
            {
                _isBusyBackground = value;
                OnPropertyChanged(nameof(IsBusyBackground));
                // IsInteractive is computed from both busy states, so each of their setters
                // notifies it and re-queries the two commands whose CanExecute depends on it.
                OnPropertyChanged(nameof(IsInteractive));

                AvailableRewardsCommand?.ChangeCanExecute();
                RefreshCommand?.ChangeCanExecute();
            }
        }

        public string BusyForegroundText
        {
            get { return _busyForegroundText; }
            set
            {
                _busyForegroundText = value;
                OnPropertyChanged(nameof(BusyForegroundText));
                OnPropertyChanged(nameof(IsInteractive));

                AvailableRewardsCommand?.ChangeCanExecute();
                RefreshCommand?.ChangeCanExecute();
            }
        }

        public bool IsInteractive
        {
            get { return !IsBusyBackground && string.IsNullOrWhiteSpace(BusyForegroundText); }
        }

        public int Points
        {
            get { return _points; }
            set 
            { 
                _points = value;
                OnPropertyChanged(nameof(Points));
                // PointsText depends on the points count through its suffix, so it is notified
                // with Points.
                OnPropertyChanged(nameof(PointsText));

                OnPropertyChanged(nameof(RewardProgress));
            }
        }

        public string PointsText
        {
            get { return MakePointsText(_pointsText); }
            set
            {
                _pointsText = value;
                OnPropertyChanged(nameof(PointsText));
            }
        }

        public int CatchupPoints
        {
            get { return _catchupPoints; }
            set
            {
                _catchupPoints = value;
                OnPropertyChanged(nameof(CatchupPoints));
                OnPropertyChanged(nameof(RewardProgress));
            }
        }

        public double RewardProgress
        {
            get
            {
                // Share of points already earned out of earned plus catch-up: 30 points with 70
                // catch-up gives 30 / 100 = 0.3. The division is done in double, so when both are
                // zero it gives NaN instead of throwing.
                double earned = Points, total = Points + CatchupPoints, progress = earned / total;
                return Double.IsNaN(progress) ? 0 : progress; // Avoid NaN. In such case return zero.
            }
        }

        // Used for making pluralized text for points.
        private string MakePointsText(string txt) => string.IsNullOrWhiteSpace(txt) ? string.Empty : string.Format(txt, Utils.GetPointsSuffix(_points));

        public ObservableCollection<MarketingPointTransaction> MarketingPointTransactions
        {
            get { return _marketingPointTransactions; }
        }

        public Command RefreshCommand
        {
            get { return _refreshCommand; }
            private set
            {
                _refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
                RefreshCommand?.ChangeCanExecute();
            }
        }

        public Command AvailableRewardsCommand
        {
            get { return _availableRewardsCommand; }
            private set
            {
                _availableRewardsCommand = value;
                OnPropertyChanged(nameof(AvailableRewardsCommand));
                AvailableRewardsCommand?.ChangeCanExecute();
            }
        }

        public RewardsTabPageModel()
        {
            // Starting at MinValue makes any later cache timestamp look newer to Refresh.
            LastUpdate = DateTime.MinValue;

            // Loading is offered only while nothing else keeps the page busy.
            RefreshCommand = new Command(
                async () => await LoadData(),
                () => IsInteractive);

            AvailableRewardsCommand = new Command(
                async () =>
                {
                    // A non-empty foreground text makes IsInteractive false, which disables both
                    // commands while the link opens.
                    BusyForegroundText = Strings.CustomContentPage_DefaultBusyForegroundText;
                    try
                    {
                        // The link is looked up by id in the cached links; CanExecute requires
                        // that id to exist, because a missing one would pass a null URL here.
                        await AppController.OpenUri(AppController.AppCache.Links.FirstOrDefault(l => l.LinkId == "DrabeVo_AvailableRewards")?.LinkUrl, true);
                    }
                    catch (Exception e)
                    {
                        await AppController.DisplayAlert(
                            Strings.Error_GenericTitle,
                            Utils.GetErrorMessage(Strings.Launcher_UrlOpen_ErrorMessage, e),
                            Strings.Error_OkButtonTitle);
                    }
                    // Cleared after both success and a handled failure, which re-enables the
                    // commands.
                    BusyForegroundText = null;
                },
                () => IsInteractive && AppController.AppCache.Links.Exists(l => l.LinkId == "DrabeVo_AvailableRewards"));
        }

        public async Task LoadData()
        {
            // Disables both commands through IsInteractive for the whole load.
            IsBusyBackground = true;
            try
            {
                var r = new MarketingPointTransactionsReq();
                MarketingPointTransactionsRes data = await Utils.GetApiClient(30).MarketingPointTransactionsAsync(Utils.FillGenericRequestFields(r));
                // LastUpdate takes the value WriteCache returns, and Refresh compares it with the
                // cache's own LastUpdate.
                LastUpdate = AppController.AppCache.WriteCache(data);
                // The model changes only after a successful call; on failure the previous list and
                // points stay.
                FillModel(data);
            }
            catch (Exception e)
            {
                // A cancellation is reported again as a timeout with a localized message, keeping
                // the original exception as the inner exception.
                if (e is OperationCanceledException) e = new TimeoutException(Strings.Error_TimeoutOccurred, e);
                // For errors rated above Normal severity, the alert adds a log-off note and the
                // user is then logged off; other errors only show the alert.
                if (Utils.GetErrorSeverity(e) > Utils.ExceptionSeverity.Normal)
                {
                    await AppController.DisplayAlert(
                        Strings.Error_GenericTitle,
                        Utils.GetErrorMessage(Strings.Error_MarketingPointTransactions_LoadData_Failed, e, Strings.LogOffNeeded),
                        Strings.Error_OkButtonTitle);
                    await AppController.LogOff();
                }
                else
                {
                    await AppController.DisplayAlert(
                        Strings.Error_GenericTitle,
                        Utils.GetErrorMessage(Strings.Error_MarketingPointTransactions_LoadData_Failed, e),
                        Strings.Error_OkButtonTitle);
                }
            }
            // Reached after both the successful path and the handled path, which re-enables the
            // commands.
            IsBusyBackground = false;
        }

        private void FillModel(MarketingPointTransactionsRes data)
        {
            // Point totals come from the cached donor data, not from the transaction response.
            Donor d = AppController.AppCache.DonorData;
            CatchupPoints = d.MarketingPointsCatchup;
            Points = d.MarketingPoints;
            // A null response, as passed by Refresh, or a response without transactions updates
            // only the points and leaves the list as it is.
            if (data?.Transactions == null) return;
            // The list is rebuilt from scratch each time; entries are not merged.
            MarketingPointTransactions.Clear();
            foreach (var transaction in data.Transactions)
            {
                var t = new MarketingPointTransaction
                {
                    PointsChange = transaction.PointsChange,
                    TransactionDescription = transaction.Description,
                    TransactionType = transaction.Type
                };
                // A missing date is left unset, so the row's date text stays empty.
                if (transaction.Date.HasValue)
                    t.TransactionDate = transaction.Date.Value;
                MarketingPointTransactions.Add(t);
            }
        }

        public void Refresh()
        {
            // Refills only the points; LastUpdate is not changed here, so every call repeats this
            // until LoadData stores a newer time.
            if (LastUpdate < AppController.AppCache.LastUpdate)
                FillModel(null);
        }
    }
}
