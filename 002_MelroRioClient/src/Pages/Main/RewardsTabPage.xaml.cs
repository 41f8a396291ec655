/*
 * Shows the rewards tab. The page binds to its model, refreshes the cached totals each time it
 * appears, and on the first appearance starts the history load through the refresh view instead of
 * calling the model directly. Two nested loader types build views for the transaction history: one
 * row per transaction, and one message for an empty history. Both derive from TemplateLoader,
 * whose root field gives the row loader the page through which it looks up styles. Each row binds
 * to properties of its item by name, so the item type must expose TransactionDateString,
 * TransactionType, TransactionDescription and PointsChangeString.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MelroRio.Client.Models;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Main
{
	public partial class RewardsTabPage : CustomContentPage
	{
		/// <summary>
		/// The model is supplied by the caller. OnAppearing casts BindingContext back to
		/// RewardsTabPageModel, so setting a binding context of another type would make that cast
		/// throw.
		/// </summary>
		public RewardsTabPage(RewardsTabPageModel viewModel)
		{
			InitializeComponent();
			BindingContext = viewModel;
		}

		/// <summary>
		/// Runs on every appearance, not only the first, so the automatic load is decided by the
		/// model's LastUpdate and not by a flag kept on the page.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The totals follow the cache; the history is loaded the first time the tab shows. The load
			// starts as a pull does: the refresh view runs RefreshCommand once when it turns refreshing,
			// also when LoadData sets IsBusyBackground, so a direct call would load twice.
			var model = (RewardsTabPageModel)BindingContext;
			// Refresh runs on every appearance and before the first-load check, so the cached
			// totals are current even when no history load starts.
			model.Refresh();
			// A LastUpdate still at DateTime.MinValue, the default value of a DateTime, is taken
			// to mean no history has been loaded yet, and any other value skips the automatic
			// load. MainContent must be a RefreshView or the cast throws.
			if (model.LastUpdate == DateTime.MinValue)
				((RefreshView)MainContent).IsRefreshing = true;
		}

		/// <summary>
		/// The state the generated InitializeComponent hands to each template loader.
		/// </summary>
		internal abstract class TemplateLoader
		{
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope0;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope1;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope2;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope3;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope4;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope5;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope6;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope7;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope8;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope9;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope10;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope11;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope12;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope13;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope14;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope15;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope16;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope17;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope18;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope19;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope20;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope21;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope22;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope23;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope24;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope25;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope26;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope27;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope28;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope29;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope30;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope31;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope32;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope33;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope34;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope35;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope36;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope37;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope38;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope39;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope40;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope41;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope42;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope43;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope44;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope45;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope46;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope47;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope48;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope49;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope50;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope51;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope52;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope53;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope54;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope55;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope56;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope57;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope58;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope59;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope60;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope61;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope62;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope63;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope64;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope65;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope66;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope67;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope68;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope69;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope70;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope71;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope72;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope73;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope74;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope75;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope76;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope77;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope78;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope79;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope80;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope81;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope82;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope83;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope84;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope85;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope86;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope87;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope88;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope89;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope90;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope91;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope92;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope93;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope94;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope95;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope96;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope97;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope98;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope99;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope100;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope101;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope102;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope103;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope104;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope105;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope106;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope107;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope108;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope109;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope110;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope111;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope112;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope113;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope114;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope115;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope116;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope117;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope118;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope119;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope120;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope121;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope122;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope123;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope124;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope125;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope126;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope127;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope128;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope129;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope130;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope131;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope132;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope133;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope134;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope135;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope136;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope137;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope138;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope139;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope140;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope141;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope142;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope143;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope144;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope145;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope146;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope147;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope148;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope149;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope150;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope151;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope152;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope153;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope154;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope155;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope156;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope157;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope158;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope159;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope160;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope161;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope162;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope163;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope164;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope165;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope166;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope167;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope168;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope169;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope170;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope171;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope172;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope173;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope174;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope175;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope176;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope177;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope178;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope179;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope180;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope181;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope182;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope183;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope184;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope185;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope186;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope187;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope188;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope189;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope190;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope191;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope192;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope193;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope194;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope195;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope196;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope197;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope198;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope199;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope200;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope201;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope202;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope203;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope204;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope205;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope206;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope207;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope208;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope209;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope210;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope211;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope212;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope213;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope214;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope215;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope216;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope217;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope218;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope219;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope220;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope221;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope222;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope223;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope224;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope225;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope226;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope227;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope228;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope229;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope230;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope231;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope232;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope233;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope234;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope235;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope236;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope237;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope238;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope239;
			internal global::Microsoft.Maui.Controls.Internals.NameScope _scope240;
			internal object[] parentValues;
			/// <summary>
			/// The page the loaders build views for. The row loader reads its styles through it, so
			/// it must be set before LoadDataTemplate runs.
			/// </summary>
			internal RewardsTabPage root;
		}

		/// <summary>
		/// Builds a new grid and new labels on each call, so every transaction gets its own views.
		/// The labels carry bindings rather than values, and these resolve against the item once
		/// the row's binding context is set to it.
		/// </summary>
		internal sealed class TransactionItemTemplateLoader : TemplateLoader
		{
			/// <summary>
			/// Declared to return object, but the result is always the Grid built here with its
			/// four labels.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// One transaction: date and type above the description, signed points on the right.
				var itemGrid = new Grid
				{
					ColumnDefinitions = new ColumnDefinitionCollection(
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto)),
					RowDefinitions = new RowDefinitionCollection(
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto)),
					ColumnSpacing = 15,
					RowSpacing = 0,
					Padding = new Thickness(0, 5),
				};

				// Column 0 stretches and column 1 takes only the width of the points text, so the
				// three text lines wrap within the remaining width. ColumnSpacing 15 keeps them
				// apart from the points, Thickness(0, 5) adds 5 above and below each row with none
				// at the sides, and RowSpacing 0 keeps the three lines together.
				var dateLabel = new Label();
				Grid.SetColumn(dateLabel, 0);
				Grid.SetRow(dateLabel, 0);
				// String paths resolve against each item at run time, and a misspelled or missing
				// property leaves the label empty instead of throwing. Renaming a property on the
				// item type needs the same change in these paths.
				dateLabel.SetBinding(Label.TextProperty, "TransactionDateString");
				itemGrid.Children.Add(dateLabel);

				var typeLabel = new Label();
				Grid.SetColumn(typeLabel, 0);
				Grid.SetRow(typeLabel, 1);
				// The style is fetched by key through the page in root, so this line fails if root
				// has not been set.
				typeLabel.SetValue(VisualElement.StyleProperty, root.GetStaticResource("Label-Semibold"));
				typeLabel.SetBinding(Label.TextProperty, "TransactionType");
				itemGrid.Children.Add(typeLabel);

				var descriptionLabel = new Label();
				Grid.SetColumn(descriptionLabel, 0);
				Grid.SetRow(descriptionLabel, 2);
				descriptionLabel.SetBinding(Label.TextProperty, "TransactionDescription");
				itemGrid.Children.Add(descriptionLabel);

				// Centred vertically so the points sit level with the middle of the three-line
				// block rather than its top.
				var pointsChangeLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
				Grid.SetColumn(pointsChangeLabel, 1);
				Grid.SetRow(pointsChangeLabel, 0);
				// Spanning all three rows places the points beside the date, type and description
				// together, instead of only beside the date in row 0.
				Grid.SetRowSpan(pointsChangeLabel, 3);
				// Bold, while the type label is semibold, so the points are the strongest text in
				// the row.
				pointsChangeLabel.SetValue(VisualElement.StyleProperty, root.GetStaticResource("Label-Bold"));
				pointsChangeLabel.SetBinding(Label.TextProperty, "PointsChangeString");
				itemGrid.Children.Add(pointsChangeLabel);

				return itemGrid;
			}
		}

		/// <summary>
		/// Supplies the view shown when the history holds no transactions. It binds nothing and
		/// reads no styles, so unlike the row loader it does not use root.
		/// </summary>
		internal sealed class EmptyTransactionsTemplateLoader : TemplateLoader
		{
			internal object LoadDataTemplate()
			{
				var emptyLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
				// The localized text is read once, when the view is built, so it reflects the
				// culture in effect at that moment.
				emptyLabel.Text = Strings.RewardsTabPage_TransactionHistory_EmptyText;
				return emptyLabel;
			}
		}
	}
}
