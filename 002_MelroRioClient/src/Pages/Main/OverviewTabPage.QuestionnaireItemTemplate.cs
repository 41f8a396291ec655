namespace MelroRio.Client.Pages.Main {
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    public partial class OverviewTabPage : MelroRio.Client.Views.CustomContentPage {
        /// <summary>
        /// Builds the view for one questionnaire in the overview list: tapping the summary opens
        /// it, and swiping reveals a dismiss action. Every call builds new views, because a MAUI
        /// element can have only one parent.
        /// </summary>
        private sealed class QuestionnaireItemTemplate {
            internal object LoadDataTemplate() {
                // The item's BindingContext is the questionnaire itself, so both commands are
                // looked up on the BindingContext of the nearest enclosing CustomContentPage. The
                // item itself, bound as ".", is passed as the command parameter.
                var pageSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(global::MelroRio.Client.Views.CustomContentPage));

                // Swipe action: dismiss the questionnaire
                var deleteImage = new Image {
                    Source = ImageSource.FromFile("delete_forever_light.png")
                };
                // Column 1 lies between two 15-wide gutters. Rows 1 and 2 are Auto between two
                // Star rows, so the image and the text sit centred vertically in the swipe area.
                Grid.SetColumn(deleteImage, 1);
                Grid.SetRow(deleteImage, 1);

                var dismissLabel = new Label {
                    Text = global::MelroRio.Client.Resources.Localization.Strings.Swipe_Dismiss
                };
                Grid.SetColumn(dismissLabel, 1);
                Grid.SetRow(dismissLabel, 2);
                dismissLabel.SetValue(Label.TextColorProperty, FindResource("White"));

                var swipeGrid = new Grid {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(new GridLength(15)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(15))),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Star))
                };
                // Light and dark themes take different resources. A key missing from the
                // application resources gives null here.
                swipeGrid.SetAppTheme<object>(VisualElement.BackgroundColorProperty, FindResource("RedLight"), FindResource("RedDark"));
                swipeGrid.Children.Add(deleteImage);
                swipeGrid.Children.Add(dismissLabel);

                var swipeItemView = new SwipeItemView();
                swipeItemView.SetBinding(SwipeItemView.CommandProperty, new Binding("BindingContext.DismissQuestionnaireCommand", source: pageSource));
                swipeItemView.SetBinding(SwipeItemView.CommandParameterProperty, new Binding("."));
                swipeItemView.Content = swipeGrid;

                var rightItems = new SwipeItems();
                rightItems.Add(swipeItemView);

                // Content: questionnaire summary
                var contentGrid = new Grid {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(new GridLength(15)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(15)),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(new GridLength(15))),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(new GridLength(15)),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(new GridLength(15))),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Style = FindResource("SwipeViewContentItem") as Style
                };

                var tapGesture = new TapGestureRecognizer {
                    NumberOfTapsRequired = 1
                };
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenQuestionnaireCommand", source: pageSource));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                contentGrid.GestureRecognizers.Add(tapGesture);

                var titleLabel = new Label();
                Grid.SetColumn(titleLabel, 1);
                Grid.SetRow(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                // Rows 1 to 3 are Auto, so a hidden label collapses its row; with no title, the
                // description moves up.
                titleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Title", converter: FindResource("cnvIsStringNotNullOrEmpty") as IValueConverter));
                titleLabel.Style = FindResource("Label-Semibold") as Style;
                contentGrid.Children.Add(titleLabel);

                var descriptionLabel = new Label {
                    Margin = new Thickness(0, 10, 0, 0)
                };
                Grid.SetColumn(descriptionLabel, 1);
                Grid.SetRow(descriptionLabel, 2);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Description", converter: FindResource("cnvIsStringNotNullOrEmpty") as IValueConverter));
                contentGrid.Children.Add(descriptionLabel);

                var dateToLabel = new Label {
                    Margin = new Thickness(0, 10, 0, 0)
                };
                Grid.SetColumn(dateToLabel, 1);
                Grid.SetRow(dateToLabel, 3);
                // The resource format gets the DateUntil text as its first argument and the
                // literal "{0}" as its second, which the binding then fills with DateTo. For
                // example, a format of "{0} {1}" with DateUntil "until" becomes "until {0}".
                dateToLabel.SetBinding(Label.TextProperty, new Binding("DateTo", stringFormat: string.Format(global::MelroRio.Client.Resources.Localization.Strings.Format_DateTime_OnlyUntilDateAndTime, global::MelroRio.Client.Resources.Localization.Strings.DateUntil, "{0}")));
                // Hidden when DateTo is null, so a questionnaire without an end date shows no date
                // line.
                dateToLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DateTo", converter: FindResource("cnvIsObjNotNull") as IValueConverter));
                dateToLabel.Style = FindResource("SectionLabel") as Style;
                dateToLabel.SetAppTheme<object>(Label.TextColorProperty, FindResource("YellowGrad4"), FindResource("YellowGrad1"));
                contentGrid.Children.Add(dateToLabel);

                var arrowImage = new Image {
                    WidthRequest = 12
                };
                Grid.SetColumn(arrowImage, 3);
                // Spanning all five rows, including the 15-high gutters, keeps the arrow centred
                // over the whole item.
                Grid.SetRowSpan(arrowImage, 5);
                arrowImage.SetAppTheme<FileImageSource>(Image.SourceProperty, "arrow_right_light.png", "arrow_right_dark.png");
                contentGrid.Children.Add(arrowImage);

                return new SwipeView {
                    RightItems = rightItems,
                    Content = contentGrid
                };
            }

            /// <summary>
            /// Looks only in the application's resources. A missing key, or no current application,
            /// gives null, and the "as Style" and "as IValueConverter" casts then give null too.
            /// </summary>
            private static object FindResource(string key) {
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                    return value;
                return null;
            }
        }
    }
}
