/*
 * Builds the questionnaire page in code: toolbar commands, templates for each part kind chosen by
 * a selector, and a scrolling stack of the bound parts.
 */
using Microsoft.Maui.Controls;
using MelroRio.Client.Models;
using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Services;
using MelroRio.Client.ViewModels;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Questionnaires;

public partial class QuestionnairePage : CustomContentPage
{
	/// <summary>
	/// Shows one view per QuestionnaireParts item, or the empty-view template when there are none.
	/// </summary>
	private VerticalStackLayout slQuestionnaire;

	public QuestionnairePage()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		Title = Strings.QuestionnairePage_Title;
		this.SetBinding(CustomContentPage.BusyTextProperty, "BusyForegroundText");

		var saveItem = new ToolbarItem
		{
			IconImageSource = ImageSource.FromFile("save_light.png"),
			Text = Strings.QuestionnairePage_QuestionnaireToolbar_SaveTitle
		};
		saveItem.SetBinding(MenuItem.CommandProperty, "SaveCommand");
		ToolbarItems.Add(saveItem);

		var clearItem = new ToolbarItem
		{
			IconImageSource = ImageSource.FromFile("backspace_light.png"),
			Text = Strings.QuestionnairePage_QuestionnaireToolbar_ClearTitle
		};
		clearItem.SetBinding(MenuItem.CommandProperty, "ClearCommand");
		ToolbarItems.Add(clearItem);

		var submitItem = new ToolbarItem
		{
			IconImageSource = ImageSource.FromFile("send_light.png"),
			Text = Strings.QuestionnairePage_QuestionnaireToolbar_SubmitTitle
		};
		submitItem.SetBinding(MenuItem.CommandProperty, "SubmitCommand");
		ToolbarItems.Add(submitItem);

		var unknownTemplate = new DataTemplate(LoadUnknownTemplate);
		Resources.Add("T_Unknown", unknownTemplate);
		var title1Template = new DataTemplate(LoadTitle1Template);
		Resources.Add("T_Title1", title1Template);
		var title2Template = new DataTemplate(LoadTitle2Template);
		Resources.Add("T_Title2", title2Template);
		var title3Template = new DataTemplate(LoadTitle3Template);
		Resources.Add("T_Title3", title3Template);
		var annotationTemplate = new DataTemplate(LoadAnnotationTemplate);
		Resources.Add("T_Annotation", annotationTemplate);
		var paragraphTemplate = new DataTemplate(LoadParagraphTemplate);
		Resources.Add("T_Paragraph", paragraphTemplate);
		var groupTemplate = new DataTemplate(LoadGroupTemplate);
		Resources.Add("T_Group", groupTemplate);
		var frameTemplate = new DataTemplate(LoadFrameTemplate);
		Resources.Add("T_Frame", frameTemplate);
		var spacerTemplate = new DataTemplate(LoadSpacerTemplate);
		Resources.Add("T_Spacer", spacerTemplate);
		var lineTemplate = new DataTemplate(LoadLineTemplate);
		Resources.Add("T_Line", lineTemplate);
		var switchTemplate = new DataTemplate(LoadSwitchTemplate);
		Resources.Add("T_Switch", switchTemplate);
		var dropDownTemplate = new DataTemplate(LoadDropDownTemplate);
		Resources.Add("T_DropDown", dropDownTemplate);
		var integerTemplate = new DataTemplate(LoadIntegerTemplate);
		Resources.Add("T_Integer", integerTemplate);
		var decimalTemplate = new DataTemplate(LoadDecimalTemplate);
		Resources.Add("T_Decimal", decimalTemplate);
		var textTemplate = new DataTemplate(LoadTextTemplate);
		Resources.Add("T_Text", textTemplate);
		var multilineTextTemplate = new DataTemplate(LoadMultilineTextTemplate);
		Resources.Add("T_MultilineText", multilineTextTemplate);
		var dateTemplate = new DataTemplate(LoadDateTemplate);
		Resources.Add("T_Date", dateTemplate);
		var timeTemplate = new DataTemplate(LoadTimeTemplate);
		Resources.Add("T_Time", timeTemplate);

		var partTemplateSelector = new QuestionnairePartDataTemplateSelector
		{
			PartTemplate_Unknown = unknownTemplate,
			PartTemplate_Title1 = title1Template,
			PartTemplate_Title2 = title2Template,
			PartTemplate_Title3 = title3Template,
			PartTemplate_Annotation = annotationTemplate,
			PartTemplate_Paragraph = paragraphTemplate,
			PartTemplate_Group = groupTemplate,
			PartTemplate_Frame = frameTemplate,
			PartTemplate_Spacer = spacerTemplate,
			PartTemplate_Line = lineTemplate,
			PartTemplate_Switch = switchTemplate,
			PartTemplate_DropDown = dropDownTemplate,
			PartTemplate_Integer = integerTemplate,
			PartTemplate_Decimal = decimalTemplate,
			PartTemplate_Text = textTemplate,
			PartTemplate_MultilineText = multilineTextTemplate,
			PartTemplate_Date = dateTemplate,
			PartTemplate_Time = timeTemplate
		};
		Resources.Add("QuestionnairePartMultiTemplate", partTemplateSelector);

		slQuestionnaire = new VerticalStackLayout
		{
			Padding = new Thickness(15d),
			Spacing = 15d
		};
		slQuestionnaire.SetBinding(BindableLayout.ItemsSourceProperty, "QuestionnaireParts");
		BindableLayout.SetItemTemplateSelector(slQuestionnaire, partTemplateSelector);
		BindableLayout.SetEmptyViewTemplate(slQuestionnaire, new DataTemplate(LoadEmptyViewTemplate));

		var scrollView = new ScrollView
		{
			Content = slQuestionnaire
		};
		SetValue(CustomContentPage.MainContentProperty, scrollView);
	}
}
