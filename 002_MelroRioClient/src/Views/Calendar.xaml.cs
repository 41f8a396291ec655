/*
 * Shows one month as a grid of tappable day cells, starting at the current month, and lets the
 * user step between months and pick a day. The constructor sets the year and month from the clock
 * and creates the three internal commands. The first binding-context change runs BuildCalendar,
 * which rebuilds the grid and DaysInMonth, refreshes command states and sends the month's date
 * range through DateRangeChangedCommand. A tap on a day runs SelectDateInternalCommand, which sets
 * SelectedDate; SelectDay updates the IsSelected flags and SelectedDateCommand runs only when the
 * selection changes. IsBusy is shared by all three commands and blocks them while one runs.
 */
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;
using System;
using System.Windows.Input;
using System.Linq;
using Microsoft.Maui.Layouts;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Globalization;

namespace MelroRio.Client.Views;

/// <summary>
/// Displaying days in a month 
/// </summary>
public partial class Calendar : ContentView
{
    public static readonly BindableProperty SelectedItemColorProperty = BindableProperty.Create(nameof(SelectedItemColor), typeof(Color), typeof(Calendar), Colors.Black, BindingMode.TwoWay);
    public static readonly BindableProperty UnselectedItemColorProperty = BindableProperty.Create(nameof(UnselectedItemColor), typeof(Color), typeof(Calendar), Colors.White, BindingMode.TwoWay);
    public static readonly BindableProperty SelectorColorProperty = BindableProperty.Create(nameof(SelectorColor), typeof(Color), typeof(Calendar), Colors.WhiteSmoke, BindingMode.TwoWay);
    /// <summary>
    /// Run at the end of every BuildCalendar, which happens on the first binding and after each
    /// month change, with the first and last date of the shown month.
    /// </summary>
    public static readonly BindableProperty DateRangeChangedCommandProperty = BindableProperty.Create(nameof(DateRangeChangedCommand), typeof(Command<DayRange>), typeof(Calendar), null, BindingMode.TwoWay);
    /// <summary>
    /// Run only when SelectedDate really changes, including when it is cleared to null before a
    /// month change.
    /// </summary>
    public static readonly BindableProperty SelectedDateCommandProperty = BindableProperty.Create(nameof(SelectedDateCommand), typeof(Command<DayItem>), typeof(Calendar), null, BindingMode.TwoWay);
    
    /// <summary>
    /// True while a command body runs; every internal command's CanExecute checks it.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// The year and month in these two fields pick the month that BuildCalendar draws; only the
    /// Previous and Next commands change them after construction.
    /// </summary>
    private int _currentYear;
    private int _currentMonth;
    private Command _previousMonthInternalCommand;
    private Command _nextMonthInternalCommand;
    private Command<DayItem> _selectDateInternalCommand;
    private DayItem _selectedDate;
    private bool _firstRun = true;
    private string _currentMonthName;
    /// <summary>
    /// Maps a grid column to a DayOfWeek number, filled by the header loop from the culture's first
    /// weekday; for a Monday-first culture it holds 1,2,3,4,5,6,0.
    /// </summary>
    private readonly int[] _daysOfWeek = new int[7];
    /// <summary>
    /// Cleared and refilled by each BuildCalendar, so it holds only the shown month's day cells.
    /// </summary>
    private readonly ObservableCollection<DayItem> _daysInMonth = new ObservableCollection<DayItem>();

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            _isBusy = value;
            OnPropertyChanged();

            // Each command is told to re-evaluate CanExecute, so bound controls enable or disable
            // as soon as the busy state changes.
            NextMonthInternalCommand?.ChangeCanExecute();
            PreviousMonthInternalCommand?.ChangeCanExecute();
            SelectDateInternalCommand?.ChangeCanExecute();
        }
    }
    public Command<DayRange> DateRangeChangedCommand
    {
        get => (Command<DayRange>)GetValue(DateRangeChangedCommandProperty);
        set => SetValue(DateRangeChangedCommandProperty, value);
    }
    public Command<DayItem> SelectedDateCommand
    {
        get => (Command<DayItem>)GetValue(SelectedDateCommandProperty);
        set => SetValue(SelectedDateCommandProperty, value);
    }
    public Color SelectedItemColor
    {
        get => (Color)GetValue(SelectedItemColorProperty);
        set => SetValue(SelectedItemColorProperty, value);
    }
    public Color UnselectedItemColor
    {
        get => (Color)GetValue(UnselectedItemColorProperty);
        set => SetValue(UnselectedItemColorProperty, value);
    }
    public Color SelectorColor
    {
        get => (Color)GetValue(SelectorColorProperty);
        set => SetValue(SelectorColorProperty, value);
    }
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public Command PreviousMonthInternalCommand
    {
        get => _previousMonthInternalCommand;
        set
        {
            _previousMonthInternalCommand = value;
            OnPropertyChanged();
        }
    }
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public Command NextMonthInternalCommand
    {
        get => _nextMonthInternalCommand;
        set
        {
            _nextMonthInternalCommand = value;
            OnPropertyChanged();
        }
    }
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public Command<DayItem> SelectDateInternalCommand
    {
        get => _selectDateInternalCommand;
        set
        {
            _selectDateInternalCommand = value;
            OnPropertyChanged();
        }
    }

    public DayItem SelectedDate
    {
        get => _selectedDate;
        set
        {
            // SelectDay returns false for an unknown, disabled or already selected day, so
            // notification and the command are skipped and a repeat tap does nothing.
            bool changed = SelectDay(value);
            if (changed)
            {
                OnPropertyChanged();
                SelectedDateCommand?.Execute(_selectedDate);
            }
        }
    }

    public ObservableCollection<DayItem> DaysInMonth => _daysInMonth;

    public string CurrentMonthName
    {
        get => _currentMonthName;
        private set
        {
            _currentMonthName = value;
            OnPropertyChanged();
        }
    }

    public Calendar()
    {
        InitializeComponent();

        _currentYear = DateTime.Now.Year;
        _currentMonth = DateTime.Now.Month;

        SelectDateInternalCommand = new Command<DayItem>(
            (DayItem di) => {
                // SelectedDateCommand runs synchronously inside the SelectedDate setter, so all
                // commands stay disabled until it returns.
                IsBusy = true;
                SelectedDate = di;
                IsBusy = false;
            },
            (DayItem di) =>
                !IsBusy);

        // Previous is allowed only when the shown month is later than the current month;
        // year*100+month gives a sortable key, so viewing March 2025 (202503) in January 2025
        // (202501) allows stepping back but viewing January does not.
        PreviousMonthInternalCommand = new Command(
            () => {
                IsBusy = true;

                // Clearing the selection first runs SelectedDateCommand with null, before the old
                // day cells are thrown away by BuildCalendar.
                SelectedDate = null;

                // Day 1 is used so AddMonths never has to clamp the day, and the year rolls over:
                // January 2025 minus one month gives December 2024.
                DateTime dt = new DateTime(_currentYear, _currentMonth, 1);
                dt = dt.AddMonths(-1);
                _currentYear = dt.Year;
                _currentMonth = dt.Month;

                BuildCalendar();

                IsBusy = false;
            },
            () =>
                !IsBusy && (DateTime.Now.Year * 100) + DateTime.Now.Month < (_currentYear * 100) + _currentMonth);

        // Next has no upper limit; it is blocked only while busy.
        NextMonthInternalCommand = new Command(
            () => {
                IsBusy = true;

                SelectedDate = null;

                DateTime dt = new DateTime(_currentYear, _currentMonth, 1);
                dt = dt.AddMonths(1);
                _currentYear = dt.Year;
                _currentMonth = dt.Month;

                BuildCalendar();

                IsBusy = false;
            },
            () =>
                !IsBusy);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // The grid is built only on the first binding-context change; later changes do not rebuild
        // it.
        if(_firstRun == true)
        {
            BuildCalendar();//Build Calendar on the very first binding
            _firstRun = false;
        }
    }

    private bool SelectDay(DayItem di)
    {
        // Null always counts as a change, so clearing raises PropertyChanged and runs
        // SelectedDateCommand with null, even if nothing was selected. The IsSelected flags on the
        // items are cleared too, so the day can be selected again.
        if(di == null)
        {
            foreach(var dayItem in DaysInMonth)
                dayItem.IsSelected = false;
            _selectedDate = null;
            return true;
        }

        // Only an item that is currently in DaysInMonth can be selected; any other item leaves the
        // selection unchanged.
        DayItem diInMonth = DaysInMonth.FirstOrDefault(i => i == di);
        //Check if provided DayItem is in collection and is not disabled
        if (diInMonth == null)
            return false;
        if (diInMonth.IsEnabled == false || diInMonth.IsSelected == true)
            return false;

        // Clearing the old flag keeps at most one selected day in the month.
        foreach(var dayItem in DaysInMonth)
            if(dayItem.IsSelected == true)
                dayItem.IsSelected = false;

        di.IsSelected = true;
        _selectedDate = di;

        return true;
    }

    private void BuildCalendar()
    {
        // The same padding is applied to header labels and day cells; the columns all get the same
        // star value, so the seven are equal in width.
        int margin = 10;
        double width = 1 / 7d;

        //Get only Month name to display
        CurrentMonthName = $"{DateTimeFormatInfo.CurrentInfo.GetMonthName(_currentMonth)} {_currentYear}";
        //Month First Key Uppercase
        CurrentMonthName = CurrentMonthName.Substring(0, 1).ToUpper() + CurrentMonthName.Substring(1);

        // Everything from the previous month is removed first, or old cells and rows would remain
        // under the new ones.
        CalendarGrid.Children.Clear();
        CalendarGrid.ColumnDefinitions.Clear();
        CalendarGrid.RowDefinitions.Clear();
        DaysInMonth.Clear();

        CalendarGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width, GridUnitType.Star) });
        CalendarGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width, GridUnitType.Star) });
        CalendarGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width, GridUnitType.Star) });
        CalendarGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width, GridUnitType.Star) });
        CalendarGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width, GridUnitType.Star) });
        CalendarGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width, GridUnitType.Star) });
        CalendarGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width, GridUnitType.Star) });

        int currentColumn = 0; //Current day of week
        int currentRow = 0; //Current line

        #region Day Names Header

        CalendarGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });//Add row which will contain day names
        // The header starts at the culture's first weekday, and the day columns below follow the
        // same order through _daysOfWeek.
        int diw = (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek; //First day of the week given by the system culture

        while (currentColumn < 7)
        {
            _daysOfWeek[currentColumn] = diw;
            //Get day name from the given order number
            string strDayName = DateTimeFormatInfo.CurrentInfo.GetAbbreviatedDayName((DayOfWeek)diw);

            //Get label header style
            Application.Current.Resources.TryGetValue("Label-Semibold", out var labelStyle);
            // TryGetValue leaves labelStyle null when the resource is missing, and the cast then
            // gives a null Style.
            Label lblDay = new Label()
            {
                BindingContext = this,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = new LayoutOptions(LayoutAlignment.Center, false),
                VerticalOptions = new LayoutOptions(LayoutAlignment.Center, false),
                Padding = new Thickness(margin),
                Style = (Style)labelStyle,
                Text = strDayName
            };
            // The binding resolves against this view, so header text follows UnselectedItemColor.
            lblDay.SetBinding(Label.TextColorProperty, "UnselectedItemColor");
            CalendarGrid.Add(lblDay, currentColumn, currentRow);


            #region Order of the days in the month

            //Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday
            if (diw + 1 > 6)
                diw = 0;
            else
                diw++;
            #endregion

            // The diw step above wraps from 6 (Saturday) back to 0 (Sunday), so starting on Monday
            // gives 1..6 and then 0.
            currentColumn++;
        }

        #endregion

        // Row 0 holds the day names; the first week of dates goes in row 1.
        currentRow = 1; //Current line
        CalendarGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });//Add row which will contain first line of dates

        #region Date Grid

        // The bound is inclusive of the last day, so February 2024 yields days 1 to 29.
        for (int day = 1; day < DateTime.DaysInMonth(_currentYear, _currentMonth) + 1; day++)
        {
            DateTime dtCurrentDay = new DateTime(_currentYear, _currentMonth, day); //Current day
            // The last day of the month, the same on every pass, is used to avoid adding an empty
            // trailing row.
            DateTime dtMonthEnd = new DateTime(_currentYear, _currentMonth, 1).AddMonths(1).AddDays(-1);

            // The tap parameter is set after construction, since the cell cannot refer to itself
            // inside its own initializer.
            DayItem diDay = new DayItem()
            {
                BindingContext = this,
                Date = dtCurrentDay,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = new LayoutOptions(LayoutAlignment.Center, false),
                VerticalOptions = new LayoutOptions(LayoutAlignment.Center, false),
                Padding = new Thickness(margin),
                GestureRecognizers = { new TapGestureRecognizer { NumberOfTapsRequired = 1, Command = SelectDateInternalCommand, CommandParameter = null } }
            };
            //Add command to show clicked date info
            (diDay.GestureRecognizers[0] as TapGestureRecognizer).CommandParameter = diDay;
            DaysInMonth.Add(diDay);

            //Get column for the given date
            currentColumn = Array.IndexOf(_daysOfWeek, (int)dtCurrentDay.DayOfWeek);

            // The column is the weekday's position in _daysOfWeek; with Monday first, a Wednesday
            // (3) goes in column 2.
            CalendarGrid.Add(diDay, currentColumn, currentRow);

            // A new row starts after a day in the last column unless that day ends the month; with
            // Sunday first, Saturday the 6th moves the 7th to the next row.
            if ((int)dtCurrentDay.DayOfWeek == _daysOfWeek[6] && dtMonthEnd > dtCurrentDay)///If Current Day is the last day of the week and is not the last day of the month
            {
                CalendarGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });//Add next row for the next week
                currentRow++;
            }
        }
        #endregion
        //Change Previous/Next Month Command State
        PreviousMonthInternalCommand?.ChangeCanExecute();
        // Previous depends on the shown month, so both commands are re-evaluated after it changes.
        NextMonthInternalCommand?.ChangeCanExecute();

        //Send the Date Range to which the user can call for later for example - getting all events within the given Date Range
        DateTime dtRangeBegin = new DateTime(_currentYear, _currentMonth, 1);
        // The start plus one month minus one day gives the month's last date, for example 30 April
        // for April.
        DateTime dtRangeEnd = dtRangeBegin.AddMonths(1).AddDays(-1);
        DateRangeChangedCommand?.Execute(new DayRange
        {
            DateFrom = dtRangeBegin,
            DateTo = dtRangeEnd,
            DayItemsInRange = DaysInMonth
        });
    }
}
