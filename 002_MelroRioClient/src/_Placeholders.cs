// TEMPORARY placeholders so the project compiles while the real pages are written. Delete each piece when its real one lands.
namespace MelroRio.Client.Pages.Questionnaires
{
    public partial class QuestionnairePage
    {
        private void Model_UnfocusRequested(object sender, EventArgs e) { }
        private object LoadUnknownTemplate() => new Label();
        private object LoadTitle1Template() => new Label();
        private object LoadTitle2Template() => new Label();
        private object LoadTitle3Template() => new Label();
        private object LoadAnnotationTemplate() => new Label();
        private object LoadParagraphTemplate() => new Label();
        private object LoadGroupTemplate() => new Label();
        private object LoadFrameTemplate() => new Label();
        private object LoadSpacerTemplate() => new Label();
        private object LoadLineTemplate() => new Label();
        private object LoadSwitchTemplate() => new Label();
        private object LoadDropDownTemplate() => new Label();
        private object LoadIntegerTemplate() => new Label();
        private object LoadDecimalTemplate() => new Label();
        private object LoadTextTemplate() => new Label();
        private object LoadMultilineTextTemplate() => new Label();
        private object LoadDateTemplate() => new Label();
        private object LoadTimeTemplate() => new Label();
        private object LoadEmptyViewTemplate() => new Label();
    }
}
