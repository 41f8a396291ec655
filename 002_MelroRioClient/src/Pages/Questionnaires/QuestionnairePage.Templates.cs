using Microsoft.Maui.Controls;
using MelroRio.Client.Helpers;
using MelroRio.Client.Models.Items;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Questionnaires;

/// <summary>
/// The part templates of the page, built in code. Each template binds one QuestionnairePart; the
/// inputs bind ValueObject two-way and run the part's ValueUpdated once a change is finished, which
/// raises PartValueChanged and so re-runs the rules.
/// </summary>
public partial class QuestionnairePage : CustomContentPage
{
	/// <summary>
	/// Unfocusing the edited entry finishes its value (Unfocused runs ValueUpdated) before the
	/// model saves, clears or submits.
	/// </summary>
	private void Model_UnfocusRequested(object sender, EventArgs e)
	{
		this.UnfocusElementTree();
	}

	private object LoadUnknownTemplate()
	{
		return new Label { Text = Strings.QuestionnairePage_Questionnaire_UnknownPartText };
	}

	private object LoadEmptyViewTemplate()
	{
		return new Label { Text = Strings.QuestionnairePage_Questionnaire_EmptyText };
	}

	private object LoadTitle1Template()
	{
		return CreateTextPart("TitleLabel");
	}

	private object LoadTitle2Template()
	{
		return CreateTextPart("Label-Bold");
	}

	private object LoadTitle3Template()
	{
		return CreateTextPart("SectionLabel");
	}

	private object LoadAnnotationTemplate()
	{
		return CreateTextPart(null, FontAttributes.Italic);
	}

	private object LoadParagraphTemplate()
	{
		return CreateTextPart(null);
	}

	private object LoadGroupTemplate()
	{
		var part = CreatePartLayout();
		part.Children.Add(CreateTitleLabel("SectionLabel"));
		part.Children.Add(CreateChildrenLayout());
		return part;
	}

	private object LoadFrameTemplate()
	{
		var part = CreatePartLayout();
		part.Children.Add(CreateTitleLabel("SectionLabel"));
		part.Children.Add(new Border { Padding = new Thickness(15d), Content = CreateChildrenLayout() });
		return part;
	}

	private object LoadSpacerTemplate()
	{
		var spacer = new BoxView { HeightRequest = 15d, Color = Colors.Transparent };
		spacer.SetBinding(IsVisibleProperty, "IsVisible");
		return spacer;
	}

	private object LoadLineTemplate()
	{
		var line = new BoxView { HeightRequest = 1d };
		line.SetDynamicResource(BoxView.ColorProperty, "BorderColor");
		line.SetBinding(IsVisibleProperty, "IsVisible");
		return line;
	}

	private object LoadSwitchTemplate()
	{
		var input = new Switch { HorizontalOptions = LayoutOptions.Start };
		input.SetBinding(Switch.IsToggledProperty, "ValueObject", BindingMode.TwoWay);
		input.Toggled += Input_ValueFinished;
		return CreateInputPart(input);
	}

	/// <summary>
	/// The items are bound before the selection, so the selected item is looked up in them.
	/// </summary>
	private object LoadDropDownTemplate()
	{
		var input = new Picker { ItemDisplayBinding = new Binding("Value") };
		input.SetBinding(Picker.TitleProperty, "Placeholder");
		input.SetBinding(Picker.ItemsSourceProperty, "Dictionary");
		input.SetBinding(Picker.SelectedItemProperty, "ValueObject", BindingMode.TwoWay);
		input.SelectedIndexChanged += Input_ValueFinished;
		return CreateInputPart(input);
	}

	private object LoadIntegerTemplate()
	{
		return CreateInputPart(CreateEntry(Keyboard.Numeric));
	}

	private object LoadDecimalTemplate()
	{
		return CreateInputPart(CreateEntry(Keyboard.Numeric));
	}

	private object LoadTextTemplate()
	{
		return CreateInputPart(CreateEntry(Keyboard.Text));
	}

	private object LoadMultilineTextTemplate()
	{
		var input = new Editor { AutoSize = EditorAutoSizeOption.TextChanges };
		input.SetBinding(Editor.PlaceholderProperty, "Placeholder");
		input.SetBinding(Editor.TextProperty, "ValueObject", BindingMode.TwoWay);
		input.TextChanged += Input_TextChanged;
		input.Completed += Input_ValueFinished;
		input.Unfocused += Input_ValueFinished;
		return CreateInputPart(input);
	}

	private object LoadDateTemplate()
	{
		var input = new DatePicker();
		input.SetBinding(DatePicker.DateProperty, "ValueObject", BindingMode.TwoWay);
		input.DateSelected += Input_ValueFinished;
		return CreateInputPart(input);
	}

	private object LoadTimeTemplate()
	{
		var input = new TimePicker();
		input.SetBinding(TimePicker.TimeProperty, "ValueObject", BindingMode.TwoWay);
		input.TimeSelected += Input_ValueFinished;
		return CreateInputPart(input);
	}

	/// <summary>
	/// Text is taken into the value as it is typed; the part's ValueUpdated runs when the typing is
	/// done (return key or focus lost), since it trims and re-shows the value.
	/// </summary>
	private Entry CreateEntry(Keyboard keyboard)
	{
		var input = new Entry { Keyboard = keyboard };
		input.SetBinding(Entry.PlaceholderProperty, "Placeholder");
		input.SetBinding(Entry.TextProperty, "ValueObject", BindingMode.TwoWay);
		input.TextChanged += Input_TextChanged;
		input.Completed += Input_ValueFinished;
		input.Unfocused += Input_ValueFinished;
		return input;
	}

	/// <summary>
	/// A text changed while the input has no focus (a rule set it) is finished at once, so the
	/// rules that read it run again too.
	/// </summary>
	private static void Input_TextChanged(object sender, TextChangedEventArgs e)
	{
		if (!((VisualElement)sender).IsFocused)
		{
			Input_ValueFinished(sender, e);
		}
	}

	private static void Input_ValueFinished(object sender, EventArgs e)
	{
		((sender as BindableObject)?.BindingContext as QuestionnairePart)?.ValueUpdated?.Execute(null);
	}

	/// <summary>
	/// Title, input and the validation messages, shown and enabled as the rules say.
	/// </summary>
	private VerticalStackLayout CreateInputPart(View input)
	{
		var part = CreatePartLayout();
		part.Children.Add(CreateTitleLabel("Label-Semibold"));
		part.Children.Add(input);

		var invalidLabel = new Label();
		invalidLabel.SetDynamicResource(Label.TextColorProperty, "RedLight");
		invalidLabel.SetBinding(Label.TextProperty, "InvalidValueMessage");
		invalidLabel.SetBinding(IsVisibleProperty, new Binding("IsValueValid", converter: (IValueConverter)GetAppResource("cnvInvertBool")));
		part.Children.Add(invalidLabel);
		return part;
	}

	/// <summary>
	/// Display parts show their title and, below it, a value a rule may set.
	/// </summary>
	private VerticalStackLayout CreateTextPart(string titleStyle, FontAttributes attributes = FontAttributes.None)
	{
		var part = CreatePartLayout();
		var title = CreateTitleLabel(titleStyle);
		if (titleStyle == null)
		{
			title.FontAttributes = attributes;
		}
		part.Children.Add(title);

		var valueLabel = new Label { FontAttributes = attributes };
		valueLabel.SetBinding(Label.TextProperty, "ValueObject");
		valueLabel.SetBinding(IsVisibleProperty, new Binding("ValueObject", converter: (IValueConverter)GetAppResource("cnvIsStringNotNullOrEmpty")));
		part.Children.Add(valueLabel);
		return part;
	}

	private static VerticalStackLayout CreatePartLayout()
	{
		var part = new VerticalStackLayout { Spacing = 5d };
		part.SetBinding(IsVisibleProperty, "IsVisible");
		part.SetBinding(IsEnabledProperty, "IsEnabled");
		return part;
	}

	private static Label CreateTitleLabel(string style)
	{
		var title = new Label();
		if (style != null)
		{
			title.SetDynamicResource(StyleProperty, style);
		}
		title.SetBinding(Label.TextProperty, "Title");
		title.SetBinding(IsVisibleProperty, new Binding("Title", converter: (IValueConverter)GetAppResource("cnvIsStringNotNullOrEmpty")));
		return title;
	}

	/// <summary>
	/// Group and frame children go through the same template selector as the top-level parts.
	/// </summary>
	private VerticalStackLayout CreateChildrenLayout()
	{
		var children = new VerticalStackLayout { Spacing = 15d };
		children.SetBinding(BindableLayout.ItemsSourceProperty, "Children");
		BindableLayout.SetItemTemplateSelector(children, (DataTemplateSelector)Resources["QuestionnairePartMultiTemplate"]);
		return children;
	}

	private static object GetAppResource(string key)
	{
		return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
	}
}
