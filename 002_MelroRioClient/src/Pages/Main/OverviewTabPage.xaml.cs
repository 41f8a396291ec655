/*
 * Builds the overview tab entirely in code as a pull-to-refresh scrolling column of five sections:
 * reservations, loyalty points, recommend a friend, questionnaires and news banners. Every dynamic
 * value and command is bound by property name to the binding context. The view-model constructor
 * builds the tree first and then assigns the context, so all those bindings resolve at once.
 * OnAppearing then asks the view model to refresh. Styles, converters, colours and brushes come
 * from GetStaticResource, which checks page resources before application resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Models;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Main;

public partial class OverviewTabPage : CustomContentPage
{
    /// <summary>
    /// Builds the UI with no binding context, so every binding stays unresolved until a
    /// BindingContext is assigned from outside.
    /// </summary>
    public OverviewTabPage()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Sets the context only after InitializeComponent has created the bindings, so they all
    /// resolve against viewModel immediately.
    /// </summary>
    public OverviewTabPage(OverviewTabPageModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    /// <summary>
    /// Hand-written builder for the whole page. BusyText follows BusyForegroundText, and the
    /// RefreshView spinner follows IsBusyBackground while a pull runs RefreshCommand. The five
    /// sections appear top to bottom in the order they are added, 25 units apart inside a 25-unit
    /// margin.
    /// </summary>
    private void InitializeComponent()
    {
        IconImageSource = ImageSource.FromFile("overview_tab.png");
        Title = Strings.OverviewTabPage_Title;
        SetBinding(BusyTextProperty, new Binding("BusyForegroundText"));

        var refreshView = new RefreshView();
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsBusyBackground"));
        refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));

        var sections = new VerticalStackLayout
        {
            Margin = new Thickness(25, 25),
            Spacing = 25
        };
        sections.Children.Add(CreateReservationsSection());
        sections.Children.Add(CreateLoyaltyProgramSection());
        sections.Children.Add(CreateRecommendAFriendSection());
        sections.Children.Add(CreateQuestionnairesSection());
        sections.Children.Add(CreateNewsSection());

        refreshView.Content = new ScrollView { Content = sections };
        MainContent = refreshView;
    }

    /// <summary>
    /// Holds two cards driven by the single IsNextReservation flag. The "missing" card goes through
    /// the cnvInvertBool converter, while the "existing" card binds the flag directly.
    /// </summary>
    private View CreateReservationsSection()
    {
        var section = new VerticalStackLayout();
        section.Children.Add(new Label
        {
            Style = (Style)GetStaticResource("TitleLabel"),
            Text = Strings.OverviewTabPage_ReservationsSectionTitle
        });

        // Two columns and three rows: the icon and title share row 0, and the subtitle and button
        // span both columns in rows 1 and 2.
        var missingGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            RowSpacing = 15,
            ColumnSpacing = 15
        };
        AddToGrid(missingGrid, new Image { Source = ImageSource.FromFile("overview_schedule_missing.png") }, 0, 0);
        AddToGrid(missingGrid, new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Style = (Style)GetStaticResource("Label-Semibold"),
            Text = Strings.OverviewTabPage_ReservationsSection_MissingTitle
        }, 1, 0);
        // Html text type lets the localized subtitle carry markup instead of plain text.
        AddToGrid(missingGrid, new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            TextType = TextType.Html,
            Text = Strings.OverviewTabPage_ReservationsSection_MissingSubtitle
        }, 0, 1, 2);
        var createButton = new Button { Text = Strings.OverviewTabPage_ReservationsSection_MissingReservationButtonTitle };
        createButton.SetBinding(Button.CommandProperty, new Binding("CreateReservationCommand"));
        // The button is wrapped in a Border styled by stButtonFixViaBorder rather than placed in
        // the grid directly. The same wrapping is used for every button on the page.
        AddToGrid(missingGrid, new Border
        {
            Style = (Style)GetStaticResource("stButtonFixViaBorder"),
            Content = createButton
        }, 0, 2, 2);

        var missingBorder = new Border { Padding = new Thickness(15), Content = missingGrid };
        // Any change to IsNextReservation therefore toggles this card together with existingBorder
        // below.
        missingBorder.SetBinding(IsVisibleProperty, new Binding("IsNextReservation", converter: (IValueConverter)GetStaticResource("cnvInvertBool")));
        section.Children.Add(missingBorder);

        var existingGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            RowSpacing = 15,
            ColumnSpacing = 15
        };
        AddToGrid(existingGrid, new Image { Source = ImageSource.FromFile("overview_schedule_done.png") }, 0, 0);
        AddToGrid(existingGrid, new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Style = (Style)GetStaticResource("Label-Semibold"),
            Text = Strings.OverviewTabPage_ReservationsSection_ExistingTitle
        }, 1, 0);

        // Label column, a fixed 15-unit gap column and a value column, which is why both spacings
        // are 0. Labels go in column 0 and values in column 2.
        var detailsGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(15)), new ColumnDefinition(GridLength.Star) },
            RowSpacing = 0,
            ColumnSpacing = 0
        };
        AddToGrid(detailsGrid, new Label { Text = Strings.OverviewTabPage_ReservationsSection_ExistingCenterTitle }, 0, 0);
        var centerLabel = new Label { Style = (Style)GetStaticResource("Label-Semibold") };
        // Follows a nested path, so it updates only when the context raises a change for
        // NextReservation or for DonorCenterName on the reservation object.
        centerLabel.SetBinding(Label.TextProperty, new Binding("NextReservation.DonorCenterName"));
        AddToGrid(detailsGrid, centerLabel, 2, 0);
        AddToGrid(detailsGrid, new Label { Text = Strings.OverviewTabPage_ReservationsSection_ExistingDateTitle }, 0, 1);
        var dateLabel = new Label { Style = (Style)GetStaticResource("Label-Semibold") };
        // TimeFrom is bound twice with different localized format strings. Here it yields the day
        // and short date, and the label below yields hours and minutes from the same value.
        dateLabel.SetBinding(Label.TextProperty, new Binding("NextReservation.TimeFrom", stringFormat: Strings.Format_DateTime_DayAndShortDate));
        AddToGrid(detailsGrid, dateLabel, 2, 1);
        AddToGrid(detailsGrid, new Label { Text = Strings.OverviewTabPage_ReservationsSection_ExistingTimeTitle }, 0, 2);
        var timeLabel = new Label { Style = (Style)GetStaticResource("Label-Semibold") };
        timeLabel.SetBinding(Label.TextProperty, new Binding("NextReservation.TimeFrom", stringFormat: Strings.Format_DateTime_HoursAndMinutes));
        AddToGrid(detailsGrid, timeLabel, 2, 2);
        AddToGrid(existingGrid, detailsGrid, 0, 1, 2);

        // Two equal star columns split the width evenly. With 15-unit spacing in a 300-unit row,
        // reschedule and cancel each get 142.5 units.
        var buttonsGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            RowDefinitions = { new RowDefinition(GridLength.Auto) },
            RowSpacing = 0,
            ColumnSpacing = 15
        };
        var rescheduleButton = new Button { Text = Strings.OverviewTabPage_ReservationsSection_ExistingChangeButtonTitle };
        rescheduleButton.SetBinding(Button.CommandProperty, new Binding("RescheduleReservationCommand"));
        // HorizontalOptions Fill makes each wrapped button stretch across its half of the row.
        AddToGrid(buttonsGrid, new Border
        {
            Style = (Style)GetStaticResource("stButtonFixViaBorder"),
            HorizontalOptions = LayoutOptions.Fill,
            Content = rescheduleButton
        }, 0, 0);
        var cancelButton = new Button
        {
            Style = (Style)GetStaticResource("Button-Alt"),
            Text = Strings.OverviewTabPage_ReservationsSection_ExistingCancelButtonTitle
        };
        cancelButton.SetBinding(Button.CommandProperty, new Binding("CancelReservationCommand"));
        AddToGrid(buttonsGrid, new Border
        {
            Style = (Style)GetStaticResource("stButtonFixViaBorder"),
            HorizontalOptions = LayoutOptions.Fill,
            Content = cancelButton
        }, 1, 0);
        AddToGrid(existingGrid, buttonsGrid, 0, 2, 2);

        var existingBorder = new Border { Padding = new Thickness(15), Content = existingGrid };
        existingBorder.SetBinding(IsVisibleProperty, new Binding("IsNextReservation"));
        section.Children.Add(existingBorder);

        return section;
    }

    /// <summary>
    /// The whole bordered card is the tap target. A single tap runs LoyaltyProgramCommand, and
    /// there is no separate button.
    /// </summary>
    private View CreateLoyaltyProgramSection()
    {
        var section = new VerticalStackLayout();
        section.Children.Add(new Label
        {
            Style = (Style)GetStaticResource("TitleLabel"),
            Text = Strings.OverviewTabPage_LoyaltyProgramSectionTitle
        });

        var border = new Border { Padding = new Thickness(0) };
        var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("LoyaltyProgramCommand"));
        border.GestureRecognizers.Add(tap);

        // Auto, Star, Auto columns let the title take whatever width is left between the gift icon
        // and the points badge.
        var grid = new Grid
        {
            ColumnSpacing = 0,
            RowSpacing = 0,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            RowDefinitions = { new RowDefinition(GridLength.Auto) }
        };
        AddToGrid(grid, new Image
        {
            Source = ImageSource.FromFile("overview_gift.png"),
            Margin = new Thickness(15)
        }, 0, 0);
        AddToGrid(grid, new Label
        {
            Margin = new Thickness(0, 15, 15, 15),
            VerticalTextAlignment = TextAlignment.Center,
            Style = (Style)GetStaticResource("Label-Semibold"),
            Text = Strings.OverviewTabPage_LoyaltyProgramSection_RewardsTitle
        }, 1, 0);

        var pointsLayout = new HorizontalStackLayout
        {
            Padding = new Thickness(15),
            Spacing = 3
        };
        // SetAppTheme takes the light value first and the dark value second: AnthraciteBrush in
        // light theme and YellowGradientBrush in dark. The text colours below follow the same
        // order.
        pointsLayout.SetAppTheme(BackgroundProperty, GetStaticResource("AnthraciteBrush"), GetStaticResource("YellowGradientBrush"));

        var pointsLabel = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Style = (Style)GetStaticResource("Label-Bold")
        };
        pointsLabel.SetAppTheme(Label.TextColorProperty, GetStaticResource("White"), GetStaticResource("Anthracite"));
        // Set after the style is assigned, so this local value overrides any font size the
        // Label-Bold style carries.
        pointsLabel.FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label));
        pointsLabel.SetBinding(Label.TextProperty, new Binding("Points"));
        pointsLayout.Children.Add(pointsLabel);

        // The 7-unit top margin drops the smaller points text so it lines up lower beside the
        // larger number.
        var pointsTextLabel = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(0, 7, 0, 0),
            Style = (Style)GetStaticResource("Label-Bold")
        };
        pointsTextLabel.SetAppTheme(Label.TextColorProperty, GetStaticResource("White"), GetStaticResource("Anthracite"));
        pointsTextLabel.SetBinding(Label.TextProperty, new Binding("PointsText"));
        pointsLayout.Children.Add(pointsTextLabel);

        AddToGrid(grid, pointsLayout, 2, 0);
        border.Content = grid;
        section.Children.Add(border);

        return section;
    }

    /// <summary>
    /// A static card: image, motivation text and a themed panel holding the recommend button. Only
    /// the button command is bound.
    /// </summary>
    private View CreateRecommendAFriendSection()
    {
        var section = new VerticalStackLayout();
        section.Children.Add(new Label
        {
            Style = (Style)GetStaticResource("TitleLabel"),
            Text = Strings.OverviewTabPage_RecommendAFriendSectionTitle
        });

        var border = new Border { Padding = new Thickness(0) };
        var grid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) },
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        AddToGrid(grid, new Image
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(15, 20, 15, 0),
            Source = ImageSource.FromFile("overview_recommend.png")
        }, 0, 0);
        AddToGrid(grid, new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(15),
            Text = Strings.OverviewTabPage_RecommendAFriendSection_MotivationTitle
        }, 0, 1);

        var detailGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
        };
        // The detail panel is themed in the same light and dark order, matching the label's text
        // colour set below.
        detailGrid.SetAppTheme(BackgroundColorProperty, GetStaticResource("Anthracite"), GetStaticResource("Yellow"));

        var detailLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(15)
        };
        detailLabel.SetAppTheme(Label.TextColorProperty, GetStaticResource("White"), GetStaticResource("Anthracite"));
        detailLabel.Text = Strings.OverviewTabPage_RecommendAFriendSection_MotivationDetailTitle;
        AddToGrid(detailGrid, detailLabel, 0, 0);

        var recommendButton = new Button { Text = Strings.OverviewTabPage_RecommendAFriendSection_RecommendButtonTitle };
        recommendButton.SetBinding(Button.CommandProperty, new Binding("RecommendFriendCommand"));
        AddToGrid(detailGrid, new Border
        {
            Style = (Style)GetStaticResource("stButtonFixViaBorder"),
            Margin = new Thickness(15, 0, 15, 15),
            Content = recommendButton
        }, 0, 1);

        AddToGrid(grid, detailGrid, 0, 2);
        border.Content = grid;
        section.Children.Add(border);

        return section;
    }

    /// <summary>
    /// Lists Questionnaires through BindableLayout. One item view is built per element, and the
    /// empty-view template appears when the collection has no items.
    /// </summary>
    private View CreateQuestionnairesSection()
    {
        var section = new VerticalStackLayout();
        section.Children.Add(new Label
        {
            Style = (Style)GetStaticResource("TitleLabel"),
            Text = Strings.OverviewTabPage_QuestionnairesSectionTitle
        });

        // One-unit spacing leaves a thin gap between stacked questionnaire items.
        var questionnairesLayout = new VerticalStackLayout { Spacing = 1 };
        questionnairesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Questionnaires"));
        // The DataTemplate calls CreateQuestionnaireItem once per item, and each created view gets
        // that item as its BindingContext.
        BindableLayout.SetItemTemplate(questionnairesLayout, new DataTemplate(CreateQuestionnaireItem));
        BindableLayout.SetEmptyViewTemplate(questionnairesLayout, new DataTemplate(CreateQuestionnairesEmptyView));

        section.Children.Add(new Border
        {
            Padding = new Thickness(0),
            BackgroundColor = Colors.Transparent,
            Content = questionnairesLayout
        });

        return section;
    }

    /// <summary>
    /// Returns whatever QuestionnaireItemTemplate.LoadDataTemplate yields; that object becomes the
    /// item's view.
    /// </summary>
    private object CreateQuestionnaireItem() => new QuestionnaireItemTemplate().LoadDataTemplate();

    /// <summary>
    /// Built fresh each time the empty view is needed, so the label is never shared between
    /// layouts.
    /// </summary>
    private object CreateQuestionnairesEmptyView() => new Label
    {
        Margin = new Thickness(15),
        Text = Strings.OverviewTabPage_Questionnaires_EmptyText
    };

    /// <summary>
    /// Banners are bound from NewsBanners and stacked 15 units apart, with no empty-state view.
    /// </summary>
    private View CreateNewsSection()
    {
        var section = new VerticalStackLayout();
        section.Children.Add(new Label
        {
            Style = (Style)GetStaticResource("TitleLabel"),
            Text = Strings.OverviewTabPage_NewsSectionTitle
        });

        // Each banner shows its image; a tap runs its BannerCommand, which opens the link.
        var bannersLayout = new VerticalStackLayout { Spacing = 15 };
        bannersLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("NewsBanners"));
        BindableLayout.SetItemTemplate(bannersLayout, new DataTemplate(() =>
        {
            // Each banner's binding context is its NewsBanners element, so both paths are relative
            // to that item rather than the page model.
            var banner = new ImageButton();
            banner.SetBinding(ImageButton.SourceProperty, new Binding("BannerImage.Source"));
            banner.SetBinding(ImageButton.CommandProperty, new Binding("BannerCommand"));
            return banner;
        }));
        section.Children.Add(bannersLayout);

        return section;
    }

    protected override void OnAppearing()
    {
        // The base call runs first; the refresh follows. The "as" cast with ?. skips the refresh
        // when the context is null or of another type.
        base.OnAppearing();
        // Shows what other pages wrote to the cache meanwhile (reservation, questionnaires, points).
        (BindingContext as OverviewTabPageModel)?.Refresh();
    }

    /// <summary>
    /// Positions a view by column and row before adding it. The span is set only above 1 because 1
    /// is the grid default. For example, AddToGrid(g, v, 0, 2, 2) places v in row 2, covering
    /// columns 0 and 1.
    /// </summary>
    private static void AddToGrid(Grid grid, View view, int column, int row, int columnSpan = 1)
    {
        Grid.SetColumn(view, column);
        Grid.SetRow(view, row);
        if (columnSpan > 1)
            Grid.SetColumnSpan(view, columnSpan);
        grid.Children.Add(view);
    }

    /// <summary>
    /// Page resources take precedence over application resources for the same key. A missing key
    /// returns null, so the casts at the call sites yield a null style or converter.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
