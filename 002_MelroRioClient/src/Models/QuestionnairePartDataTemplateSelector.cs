using MelroRio.Client.Models.Items;
using MelroRio.Server;
using QuestionnairePart = MelroRio.Client.Models.Items.QuestionnairePart;

namespace MelroRio.Client.Models
{
    /// <summary>
    /// Selects the data template for a questionnaire part based on the part's type.
    /// </summary>
    public class QuestionnairePartDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The template for a QuestionnairePartType for which a template can't be determined. Required
        /// </summary>
        public required DataTemplate PartTemplate_Unknown { get; set; }

        /// <summary>
        /// The template for the Title1 part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Title1 { get; set; }

        /// <summary>
        /// The template for the Title2 part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Title2 { get; set; }

        /// <summary>
        /// The template for the Title3 part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Title3 { get; set; }

        /// <summary>
        /// The template for the Annotation part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Annotation { get; set; }

        /// <summary>
        /// The template for the Paragraph part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Paragraph { get; set; }

        /// <summary>
        /// The template for the Group part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Group { get; set; }

        /// <summary>
        /// The template for the Frame part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Frame { get; set; }

        /// <summary>
        /// The template for the Spacer part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Spacer { get; set; }

        /// <summary>
        /// The template for the Line part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Line { get; set; }

        /// <summary>
        /// The template for the Switch part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Switch { get; set; }

        /// <summary>
        /// The template for the DropDown part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_DropDown { get; set; }

        /// <summary>
        /// The template for the Integer part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Integer { get; set; }

        /// <summary>
        /// The template for the Decimal part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Decimal { get; set; }

        /// <summary>
        /// The template for the Text part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Text { get; set; }

        /// <summary>
        /// The template for the MultilineText part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_MultilineText { get; set; }

        /// <summary>
        /// The template for the Date part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Date { get; set; }

        /// <summary>
        /// The template for the Time part type. Required
        /// </summary>
        public required DataTemplate PartTemplate_Time { get; set; }

        /// <summary>
        /// Returns a template for every item and never null: anything that is not a
        /// QuestionnairePart, or whose Type has no case below, gets PartTemplate_Unknown. All
        /// eighteen template properties are required, so a selector built without one of them fails
        /// at construction rather than at render time.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The null check is redundant with the type pattern, which already fails on null; a
            // null item falls through to the Unknown template.
            if (item != null && item is QuestionnairePart part)
            {
                // Adding a new QuestionnairePartType value needs a new case and property here,
                // otherwise parts of that type silently render with the Unknown template.
                switch (part.Type)
                {
                    case QuestionnairePartType.Title1:
                        return PartTemplate_Title1;
                    case QuestionnairePartType.Title2:
                        return PartTemplate_Title2;
                    case QuestionnairePartType.Title3:
                        return PartTemplate_Title3;
                    case QuestionnairePartType.Annotation:
                        return PartTemplate_Annotation;
                    case QuestionnairePartType.Paragraph:
                        return PartTemplate_Paragraph;
                    case QuestionnairePartType.Group:
                        return PartTemplate_Group;
                    case QuestionnairePartType.Frame:
                        return PartTemplate_Frame;
                    case QuestionnairePartType.Spacer:
                        return PartTemplate_Spacer;
                    case QuestionnairePartType.Line:
                        return PartTemplate_Line;
                    case QuestionnairePartType.Switch:
                        return PartTemplate_Switch;
                    case QuestionnairePartType.DropDown:
                        return PartTemplate_DropDown;
                    case QuestionnairePartType.Integer:
                        return PartTemplate_Integer;
                    case QuestionnairePartType.Decimal:
                        return PartTemplate_Decimal;
                    case QuestionnairePartType.Text:
                        return PartTemplate_Text;
                    case QuestionnairePartType.MultilineText:
                        return PartTemplate_MultilineText;
                    case QuestionnairePartType.Date:
                        return PartTemplate_Date;
                    case QuestionnairePartType.Time:
                        return PartTemplate_Time;
                }
            }

            // still here?
            return PartTemplate_Unknown;
        }
    }
}
