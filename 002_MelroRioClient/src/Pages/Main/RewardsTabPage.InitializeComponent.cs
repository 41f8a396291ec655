/*
 * Builds the rewards tab in code: a pull-to-refresh scroll holding loyalty progress, a tappable
 * rewards card, and a bound transaction list with an empty-state template.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Main
{
	public partial class RewardsTabPage : CustomContentPage
	{
		/// <summary>
		/// Any style or color key missing from both resource dictionaries throws
		/// KeyNotFoundException while the page is built.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
		private void InitializeComponent()
		{
			global::Microsoft.Maui.Controls.Internals.NameScope namescope =
				global::Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) as global::Microsoft.Maui.Controls.Internals.NameScope
				?? new global::Microsoft.Maui.Controls.Internals.NameScope();
			global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, namescope);

			IconImageSource = ImageSource.FromFile("rewards_tab.png");
			Title = Strings.RewardsTabPage_Title;
			this.SetBinding(CustomContentPage.BusyTextProperty, "BusyForegroundText");

			var refreshView = new RefreshView();
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsBusyBackground");
			refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

			var scrollView = new ScrollView();

			var contentStack = new VerticalStackLayout { Spacing = 25 };

			// Loyalty program section
			var loyaltySection = new VerticalStackLayout { Margin = new Thickness(25, 25, 25, 0) };

			var headerLabel = new Label();
			headerLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("TitleLabel"));
			headerLabel.Text = Strings.RewardsTabPage_HeaderTitle;
			loyaltySection.Children.Add(headerLabel);

			var loyaltyHeaderGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(0.1, GridUnitType.Star)),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(new GridLength(0.1, GridUnitType.Star))),
				RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Star)),
			};
			loyaltyHeaderGrid.SetBinding(VisualElement.MaximumWidthRequestProperty, new Binding("Width",
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(VerticalStackLayout))));

			var loyaltyTitleLabel = new Label
			{
				VerticalTextAlignment = TextAlignment.End,
				HorizontalTextAlignment = TextAlignment.End,
			};
			Grid.SetRow(loyaltyTitleLabel, 0);
			Grid.SetColumn(loyaltyTitleLabel, 1);
			loyaltyTitleLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("SectionLabel"));
			loyaltyTitleLabel.Text = Strings.RewardsTabPage_LoyaltyProgramSectionTitle;
			loyaltyHeaderGrid.Children.Add(loyaltyTitleLabel);

			var upperRightImage = new Image
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.End,
			};
			Grid.SetRow(upperRightImage, 0);
			Grid.SetColumn(upperRightImage, 2);
			upperRightImage.SetAppTheme<ImageSource>(Image.SourceProperty, "rewards_upper_right_light.png", "rewards_upper_right_dark.png");
			loyaltyHeaderGrid.Children.Add(upperRightImage);
			loyaltySection.Children.Add(loyaltyHeaderGrid);

			var loyaltyBorder = new Border
			{
				Padding = new Thickness(15),
				HorizontalOptions = LayoutOptions.Center,
			};
			loyaltyBorder.SetAppTheme<object>(VisualElement.BackgroundColorProperty, GetStaticResource("Anthracite"), GetStaticResource("Black"));

			var loyaltyGrid = new Grid
			{
				RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Auto),
					new RowDefinition(new GridLength(15)),
					new RowDefinition(GridLength.Auto),
					new RowDefinition(GridLength.Auto)),
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star)),
				ColumnSpacing = 0,
				RowSpacing = 0,
			};

			var pointsStack = new HorizontalStackLayout
			{
				Spacing = 3,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 0, 5),
			};
			Grid.SetColumn(pointsStack, 0);
			Grid.SetColumnSpan(pointsStack, 6);
			Grid.SetRow(pointsStack, 0);

			var pointsLabel = new Label();
			pointsLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("Label-Bold"));
			pointsLabel.FontSize = Device.GetNamedSize(NamedSize.Title, pointsLabel.GetType());
			pointsLabel.SetValue(Label.TextColorProperty, GetStaticResource("Yellow"));
			pointsLabel.SetBinding(Label.TextProperty, "Points");
			pointsStack.Children.Add(pointsLabel);

			var pointsTextLabel = new Label
			{
				VerticalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 0, 0, 3),
			};
			pointsTextLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("Label-Bold"));
			pointsTextLabel.SetValue(Label.TextColorProperty, GetStaticResource("DefaultTextDark"));
			pointsTextLabel.SetBinding(Label.TextProperty, "PointsText");
			pointsStack.Children.Add(pointsTextLabel);
			loyaltyGrid.Children.Add(pointsStack);

			var rewardProgressBar = new CustomProgressBar();
			Grid.SetColumn(rewardProgressBar, 0);
			Grid.SetColumnSpan(rewardProgressBar, 6);
			Grid.SetRow(rewardProgressBar, 1);
			rewardProgressBar.SetValue(ProgressBar.ProgressColorProperty, GetStaticResource("Yellow"));
			rewardProgressBar.HeightRequest = DeviceInfo.Platform == DevicePlatform.Android ? 6d : -1d;
			rewardProgressBar.VerticalOptions = LayoutOptions.Center;
			rewardProgressBar.SetBinding(CustomProgressBar.ProgressProperty, "RewardProgress");
			loyaltyGrid.Children.Add(rewardProgressBar);

			void AddScaleTick(int column, LayoutOptions horizontalOptions, double height)
			{
				var tick = new BoxView();
				Grid.SetColumn(tick, column);
				Grid.SetRow(tick, 1);
				tick.SetValue(BoxView.ColorProperty, GetStaticResource("White"));
				tick.HorizontalOptions = horizontalOptions;
				tick.VerticalOptions = LayoutOptions.Center;
				tick.HeightRequest = height;
				tick.WidthRequest = 1;
				loyaltyGrid.Children.Add(tick);
			}

			AddScaleTick(0, LayoutOptions.Start, 15);
			AddScaleTick(0, LayoutOptions.End, 10);
			AddScaleTick(1, LayoutOptions.End, 10);
			AddScaleTick(2, LayoutOptions.End, 15);
			AddScaleTick(3, LayoutOptions.End, 10);
			AddScaleTick(4, LayoutOptions.End, 10);
			AddScaleTick(5, LayoutOptions.End, 15);

			var remainingPointsLabel = new Label
			{
				Margin = new Thickness(0, 10, 0, 5),
				HorizontalTextAlignment = TextAlignment.Center,
			};
			Grid.SetColumn(remainingPointsLabel, 0);
			Grid.SetColumnSpan(remainingPointsLabel, 6);
			Grid.SetRow(remainingPointsLabel, 2);
			remainingPointsLabel.SetValue(Label.TextColorProperty, GetStaticResource("DefaultTextDark"));

			var remainingPointsText = new FormattedString();
			var remainingPointsTitleSpan = new Span { Text = Strings.RewardsTabPage_LoyaltyProgramSection_RemainingPointsTitle };
			remainingPointsText.Spans.Add(remainingPointsTitleSpan);
			var separatorSpan = new Span { Text = " " };
			remainingPointsText.Spans.Add(separatorSpan);
			var catchupPointsSpan = new Span();
			catchupPointsSpan.SetBinding(Span.TextProperty, "CatchupPoints");
			catchupPointsSpan.SetValue(Span.StyleProperty, GetStaticResource("Span-Bold"));
			remainingPointsText.Spans.Add(catchupPointsSpan);
			remainingPointsLabel.FormattedText = remainingPointsText;
			loyaltyGrid.Children.Add(remainingPointsLabel);

			var drawingNoticeLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
			Grid.SetColumn(drawingNoticeLabel, 0);
			Grid.SetColumnSpan(drawingNoticeLabel, 6);
			Grid.SetRow(drawingNoticeLabel, 3);
			drawingNoticeLabel.SetValue(Label.TextColorProperty, GetStaticResource("DefaultTextDark"));
			drawingNoticeLabel.Text = Strings.RewardsTabPage_LoyaltyProgramSection_DrawingNotice;
			loyaltyGrid.Children.Add(drawingNoticeLabel);

			loyaltyBorder.Content = loyaltyGrid;
			loyaltySection.Children.Add(loyaltyBorder);
			contentStack.Children.Add(loyaltySection);

			// Rewards section
			var rewardsSection = new VerticalStackLayout { Padding = new Thickness(25, 15, 25, 25) };
			rewardsSection.SetAppTheme<object>(VisualElement.BackgroundColorProperty, GetStaticResource("Anthracite"), GetStaticResource("Black"));

			var rewardsTitleLabel = new Label();
			rewardsTitleLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("SectionLabel"));
			rewardsTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
			rewardsTitleLabel.Text = Strings.RewardsTabPage_RewardsSectionTitle;
			rewardsTitleLabel.SetValue(Label.TextColorProperty, GetStaticResource("DefaultTextDark"));
			rewardsSection.Children.Add(rewardsTitleLabel);

			var rewardsBorder = new Border { Padding = new Thickness(0) };
			var availableRewardsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			availableRewardsTap.SetBinding(TapGestureRecognizer.CommandProperty, "AvailableRewardsCommand");
			rewardsBorder.GestureRecognizers.Add(availableRewardsTap);

			var rewardsGrid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star)),
				RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Auto),
					new RowDefinition(GridLength.Auto)),
			};

			var giftImage = new Image
			{
				Source = ImageSource.FromFile("rewards_gift.png"),
				Margin = new Thickness(15),
			};
			Grid.SetColumn(giftImage, 0);
			Grid.SetRow(giftImage, 0);
			Grid.SetRowSpan(giftImage, 2);
			rewardsGrid.Children.Add(giftImage);

			var motivationTitleLabel = new Label { Margin = new Thickness(0, 15, 15, 0) };
			Grid.SetColumn(motivationTitleLabel, 1);
			Grid.SetRow(motivationTitleLabel, 0);
			motivationTitleLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("Label-Semibold"));
			motivationTitleLabel.Text = Strings.RewardsTabPage_RewardsSection_MotivationTitle;
			rewardsGrid.Children.Add(motivationTitleLabel);

			var motivationDetailLabel = new Label
			{
				Margin = new Thickness(0, 0, 15, 15),
				Text = Strings.RewardsTabPage_RewardsSection_MotivationDetailTitle,
			};
			Grid.SetColumn(motivationDetailLabel, 1);
			Grid.SetRow(motivationDetailLabel, 1);
			rewardsGrid.Children.Add(motivationDetailLabel);

			rewardsBorder.Content = rewardsGrid;
			rewardsSection.Children.Add(rewardsBorder);
			contentStack.Children.Add(rewardsSection);

			// Transaction history section
			var historySection = new VerticalStackLayout { Margin = new Thickness(25, 0, 25, 25) };

			var historyTitleLabel = new Label();
			historyTitleLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("SectionLabel"));
			historyTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
			historyTitleLabel.Text = Strings.RewardsTabPage_TransactionHistorySectionTitle;
			historySection.Children.Add(historyTitleLabel);

			var historyBorder = new Border
			{
				Padding = new Thickness(15),
				HorizontalOptions = LayoutOptions.Fill,
			};

			var transactionsStack = new VerticalStackLayout { Spacing = 0 };
			transactionsStack.SetBinding(BindableLayout.ItemsSourceProperty, "MarketingPointTransactions");

			var transactionItemTemplate = new DataTemplate();
			RewardsTabPage.TransactionItemTemplateLoader itemTemplateLoader = new RewardsTabPage.TransactionItemTemplateLoader() {
			_scope0 = namescope,
			_scope1 = namescope,
			_scope2 = namescope,
			_scope3 = namescope,
			_scope4 = namescope,
			_scope5 = namescope,
			_scope6 = namescope,
			_scope7 = namescope,
			_scope8 = namescope,
			_scope9 = namescope,
			_scope10 = namescope,
			_scope11 = namescope,
			_scope12 = namescope,
			_scope13 = namescope,
			_scope14 = namescope,
			_scope15 = namescope,
			_scope16 = namescope,
			_scope17 = namescope,
			_scope18 = namescope,
			_scope19 = namescope,
			_scope20 = namescope,
			_scope21 = namescope,
			_scope22 = namescope,
			_scope23 = namescope,
			_scope24 = namescope,
			_scope25 = namescope,
			_scope26 = namescope,
			_scope27 = namescope,
			_scope28 = namescope,
			_scope29 = namescope,
			_scope30 = namescope,
			_scope31 = namescope,
			_scope32 = namescope,
			_scope33 = namescope,
			_scope34 = namescope,
			_scope35 = namescope,
			_scope36 = namescope,
			_scope37 = namescope,
			_scope38 = namescope,
			_scope39 = namescope,
			_scope40 = namescope,
			_scope41 = namescope,
			_scope42 = namescope,
			_scope43 = namescope,
			_scope44 = namescope,
			_scope45 = namescope,
			_scope46 = namescope,
			_scope47 = namescope,
			_scope48 = namescope,
			_scope49 = namescope,
			_scope50 = namescope,
			_scope51 = namescope,
			_scope52 = namescope,
			_scope53 = namescope,
			_scope54 = namescope,
			_scope55 = namescope,
			_scope56 = namescope,
			_scope57 = namescope,
			_scope58 = namescope,
			_scope59 = namescope,
			_scope60 = namescope,
			_scope61 = namescope,
			_scope62 = namescope,
			_scope63 = namescope,
			_scope64 = namescope,
			_scope65 = namescope,
			_scope66 = namescope,
			_scope67 = namescope,
			_scope68 = namescope,
			_scope69 = namescope,
			_scope70 = namescope,
			_scope71 = namescope,
			_scope72 = namescope,
			_scope73 = namescope,
			_scope74 = namescope,
			_scope75 = namescope,
			_scope76 = namescope,
			_scope77 = namescope,
			_scope78 = namescope,
			_scope79 = namescope,
			_scope80 = namescope,
			_scope81 = namescope,
			_scope82 = namescope,
			_scope83 = namescope,
			_scope84 = namescope,
			_scope85 = namescope,
			_scope86 = namescope,
			_scope87 = namescope,
			_scope88 = namescope,
			_scope89 = namescope,
			_scope90 = namescope,
			_scope91 = namescope,
			_scope92 = namescope,
			_scope93 = namescope,
			_scope94 = namescope,
			_scope95 = namescope,
			_scope96 = namescope,
			_scope97 = namescope,
			_scope98 = namescope,
			_scope99 = namescope,
			_scope100 = namescope,
			_scope101 = namescope,
			_scope102 = namescope,
			_scope103 = namescope,
			_scope104 = namescope,
			_scope105 = namescope,
			_scope106 = namescope,
			_scope107 = namescope,
			_scope108 = namescope,
			_scope109 = namescope,
			_scope110 = namescope,
			_scope111 = namescope,
			_scope112 = namescope,
			_scope113 = namescope,
			_scope114 = namescope,
			_scope115 = namescope,
			_scope116 = namescope,
			_scope117 = namescope,
			_scope118 = namescope,
			_scope119 = namescope,
			_scope120 = namescope,
			_scope121 = namescope,
			_scope122 = namescope,
			_scope123 = namescope,
			_scope124 = namescope,
			_scope125 = namescope,
			_scope126 = namescope,
			_scope127 = namescope,
			_scope128 = namescope,
			_scope129 = namescope,
			_scope130 = namescope,
			_scope131 = namescope,
			_scope132 = namescope,
			_scope133 = namescope,
			_scope134 = namescope,
			_scope135 = namescope,
			_scope136 = namescope,
			_scope137 = namescope,
			_scope138 = namescope,
			_scope139 = namescope,
			_scope140 = namescope,
			_scope141 = namescope,
			_scope142 = namescope,
			_scope143 = namescope,
			_scope144 = namescope,
			_scope145 = namescope,
			_scope146 = namescope,
			_scope147 = namescope,
			_scope148 = namescope,
			_scope149 = namescope,
			_scope150 = namescope,
			_scope151 = namescope,
			_scope152 = namescope,
			_scope153 = namescope,
			_scope154 = namescope,
			_scope155 = namescope,
			_scope156 = namescope,
			_scope157 = namescope,
			_scope158 = namescope,
			_scope159 = namescope,
			_scope160 = namescope,
			_scope161 = namescope,
			_scope162 = namescope,
			_scope163 = namescope,
			_scope164 = namescope,
			_scope165 = namescope,
			_scope166 = namescope,
			_scope167 = namescope,
			_scope168 = namescope,
			_scope169 = namescope,
			_scope170 = namescope,
			_scope171 = namescope,
			_scope172 = namescope,
			_scope173 = namescope,
			_scope174 = namescope,
			_scope175 = namescope,
			_scope176 = namescope,
			_scope177 = namescope,
			_scope178 = namescope,
			_scope179 = namescope,
			_scope180 = namescope,
			_scope181 = namescope,
			_scope182 = namescope,
			_scope183 = namescope,
			_scope184 = namescope,
			_scope185 = namescope,
			_scope186 = namescope,
			_scope187 = namescope,
			_scope188 = namescope,
			_scope189 = namescope,
			_scope190 = namescope,
			_scope191 = namescope,
			_scope192 = namescope,
			_scope193 = namescope,
			_scope194 = namescope,
			_scope195 = namescope,
			_scope196 = namescope,
			_scope197 = namescope,
			_scope198 = namescope,
			_scope199 = namescope,
			_scope200 = namescope,
			_scope201 = namescope,
			_scope202 = namescope,
			_scope203 = namescope,
			_scope204 = namescope,
			_scope205 = namescope,
			_scope206 = namescope,
			_scope207 = namescope,
			_scope208 = namescope,
			_scope209 = namescope,
			_scope210 = namescope,
			_scope211 = namescope,
			_scope212 = namescope,
			_scope213 = namescope,
			_scope214 = namescope,
			_scope215 = namescope,
			_scope216 = namescope,
			_scope217 = namescope,
			_scope218 = namescope,
			_scope219 = namescope,
			_scope220 = namescope,
			_scope221 = namescope,
			_scope222 = namescope,
			_scope223 = namescope,
			_scope224 = namescope,
			_scope225 = namescope,
			_scope226 = namescope,
			_scope227 = namescope,
			_scope228 = namescope,
			_scope229 = namescope,
			_scope230 = namescope,
			_scope231 = namescope,
			_scope232 = namescope,
			_scope233 = namescope,
			_scope234 = namescope,
			_scope235 = namescope,
			_scope236 = namescope,
			_scope237 = namescope,
			_scope238 = namescope,
			_scope239 = namescope,
			_scope240 = namescope,
			parentValues = new object[]{transactionItemTemplate, transactionsStack, historyBorder, historySection, contentStack, scrollView, refreshView, this},
			root = this,
			};
			transactionItemTemplate.LoadTemplate = itemTemplateLoader.LoadDataTemplate;
			BindableLayout.SetItemTemplate(transactionsStack, transactionItemTemplate);

			var emptyTransactionsTemplate = new DataTemplate();
			RewardsTabPage.EmptyTransactionsTemplateLoader emptyTemplateLoader = new RewardsTabPage.EmptyTransactionsTemplateLoader() {
			_scope0 = namescope,
			_scope1 = namescope,
			_scope2 = namescope,
			_scope3 = namescope,
			_scope4 = namescope,
			_scope5 = namescope,
			_scope6 = namescope,
			_scope7 = namescope,
			_scope8 = namescope,
			_scope9 = namescope,
			_scope10 = namescope,
			_scope11 = namescope,
			_scope12 = namescope,
			_scope13 = namescope,
			_scope14 = namescope,
			_scope15 = namescope,
			_scope16 = namescope,
			_scope17 = namescope,
			_scope18 = namescope,
			_scope19 = namescope,
			_scope20 = namescope,
			_scope21 = namescope,
			_scope22 = namescope,
			_scope23 = namescope,
			_scope24 = namescope,
			_scope25 = namescope,
			_scope26 = namescope,
			_scope27 = namescope,
			_scope28 = namescope,
			_scope29 = namescope,
			_scope30 = namescope,
			_scope31 = namescope,
			_scope32 = namescope,
			_scope33 = namescope,
			_scope34 = namescope,
			_scope35 = namescope,
			_scope36 = namescope,
			_scope37 = namescope,
			_scope38 = namescope,
			_scope39 = namescope,
			_scope40 = namescope,
			_scope41 = namescope,
			_scope42 = namescope,
			_scope43 = namescope,
			_scope44 = namescope,
			_scope45 = namescope,
			_scope46 = namescope,
			_scope47 = namescope,
			_scope48 = namescope,
			_scope49 = namescope,
			_scope50 = namescope,
			_scope51 = namescope,
			_scope52 = namescope,
			_scope53 = namescope,
			_scope54 = namescope,
			_scope55 = namescope,
			_scope56 = namescope,
			_scope57 = namescope,
			_scope58 = namescope,
			_scope59 = namescope,
			_scope60 = namescope,
			_scope61 = namescope,
			_scope62 = namescope,
			_scope63 = namescope,
			_scope64 = namescope,
			_scope65 = namescope,
			_scope66 = namescope,
			_scope67 = namescope,
			_scope68 = namescope,
			_scope69 = namescope,
			_scope70 = namescope,
			_scope71 = namescope,
			_scope72 = namescope,
			_scope73 = namescope,
			_scope74 = namescope,
			_scope75 = namescope,
			_scope76 = namescope,
			_scope77 = namescope,
			_scope78 = namescope,
			_scope79 = namescope,
			_scope80 = namescope,
			_scope81 = namescope,
			_scope82 = namescope,
			_scope83 = namescope,
			_scope84 = namescope,
			_scope85 = namescope,
			_scope86 = namescope,
			_scope87 = namescope,
			_scope88 = namescope,
			_scope89 = namescope,
			_scope90 = namescope,
			_scope91 = namescope,
			_scope92 = namescope,
			_scope93 = namescope,
			_scope94 = namescope,
			_scope95 = namescope,
			_scope96 = namescope,
			_scope97 = namescope,
			_scope98 = namescope,
			_scope99 = namescope,
			_scope100 = namescope,
			_scope101 = namescope,
			_scope102 = namescope,
			_scope103 = namescope,
			_scope104 = namescope,
			_scope105 = namescope,
			_scope106 = namescope,
			_scope107 = namescope,
			_scope108 = namescope,
			_scope109 = namescope,
			_scope110 = namescope,
			_scope111 = namescope,
			_scope112 = namescope,
			_scope113 = namescope,
			_scope114 = namescope,
			_scope115 = namescope,
			_scope116 = namescope,
			_scope117 = namescope,
			_scope118 = namescope,
			_scope119 = namescope,
			_scope120 = namescope,
			_scope121 = namescope,
			_scope122 = namescope,
			_scope123 = namescope,
			_scope124 = namescope,
			_scope125 = namescope,
			_scope126 = namescope,
			_scope127 = namescope,
			_scope128 = namescope,
			_scope129 = namescope,
			_scope130 = namescope,
			_scope131 = namescope,
			_scope132 = namescope,
			_scope133 = namescope,
			_scope134 = namescope,
			_scope135 = namescope,
			_scope136 = namescope,
			_scope137 = namescope,
			_scope138 = namescope,
			_scope139 = namescope,
			_scope140 = namescope,
			_scope141 = namescope,
			_scope142 = namescope,
			_scope143 = namescope,
			_scope144 = namescope,
			_scope145 = namescope,
			_scope146 = namescope,
			_scope147 = namescope,
			_scope148 = namescope,
			_scope149 = namescope,
			_scope150 = namescope,
			_scope151 = namescope,
			_scope152 = namescope,
			_scope153 = namescope,
			_scope154 = namescope,
			_scope155 = namescope,
			_scope156 = namescope,
			_scope157 = namescope,
			_scope158 = namescope,
			_scope159 = namescope,
			_scope160 = namescope,
			_scope161 = namescope,
			_scope162 = namescope,
			_scope163 = namescope,
			_scope164 = namescope,
			_scope165 = namescope,
			_scope166 = namescope,
			_scope167 = namescope,
			_scope168 = namescope,
			_scope169 = namescope,
			_scope170 = namescope,
			_scope171 = namescope,
			_scope172 = namescope,
			_scope173 = namescope,
			_scope174 = namescope,
			_scope175 = namescope,
			_scope176 = namescope,
			_scope177 = namescope,
			_scope178 = namescope,
			_scope179 = namescope,
			_scope180 = namescope,
			_scope181 = namescope,
			_scope182 = namescope,
			_scope183 = namescope,
			_scope184 = namescope,
			_scope185 = namescope,
			_scope186 = namescope,
			_scope187 = namescope,
			_scope188 = namescope,
			_scope189 = namescope,
			_scope190 = namescope,
			_scope191 = namescope,
			_scope192 = namescope,
			_scope193 = namescope,
			_scope194 = namescope,
			_scope195 = namescope,
			_scope196 = namescope,
			_scope197 = namescope,
			_scope198 = namescope,
			_scope199 = namescope,
			_scope200 = namescope,
			_scope201 = namescope,
			_scope202 = namescope,
			_scope203 = namescope,
			_scope204 = namescope,
			_scope205 = namescope,
			_scope206 = namescope,
			_scope207 = namescope,
			_scope208 = namescope,
			_scope209 = namescope,
			_scope210 = namescope,
			_scope211 = namescope,
			_scope212 = namescope,
			_scope213 = namescope,
			_scope214 = namescope,
			_scope215 = namescope,
			_scope216 = namescope,
			_scope217 = namescope,
			_scope218 = namescope,
			_scope219 = namescope,
			_scope220 = namescope,
			_scope221 = namescope,
			_scope222 = namescope,
			_scope223 = namescope,
			_scope224 = namescope,
			_scope225 = namescope,
			_scope226 = namescope,
			_scope227 = namescope,
			_scope228 = namescope,
			_scope229 = namescope,
			_scope230 = namescope,
			_scope231 = namescope,
			_scope232 = namescope,
			_scope233 = namescope,
			_scope234 = namescope,
			_scope235 = namescope,
			_scope236 = namescope,
			_scope237 = namescope,
			_scope238 = namescope,
			_scope239 = namescope,
			_scope240 = namescope,
			parentValues = new object[]{emptyTransactionsTemplate, transactionsStack, historyBorder, historySection, contentStack, scrollView, refreshView, this},
			root = this,
			};
			emptyTransactionsTemplate.LoadTemplate = emptyTemplateLoader.LoadDataTemplate;
			BindableLayout.SetEmptyViewTemplate(transactionsStack, emptyTransactionsTemplate);

			historyBorder.Content = transactionsStack;
			historySection.Children.Add(historyBorder);
			contentStack.Children.Add(historySection);

			scrollView.Content = contentStack;
			refreshView.Content = scrollView;

			this.SetValue(CustomContentPage.MainContentProperty, refreshView);
		}

		private object GetStaticResource(string key)
		{
			// Page resources take precedence over application resources for the same key.
			if (Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
