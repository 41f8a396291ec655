/*
 * Binds the page to a model built from an id, loads its data once on the dispatcher after the
 * first Loaded event, and handles the model's unfocus requests only while the page is visible.
 */
using MelroRio.Client.Controls.Inputs;
using MelroRio.Client.Models;
using MelroRio.Client.Models.Inputs;
using MelroRio.Client.Shared;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Questionnaires;

public partial class QuestionnairePage : CustomContentPage
{
    private readonly QuestionnairePageModel _model;

    public QuestionnairePage(long id)
    {
        InitializeComponent();

        Loaded += QuestionnairePage_Loaded;

        _model = new QuestionnairePageModel(id);
        BindingContext = _model;
    }

    private void QuestionnairePage_Loaded(object sender, EventArgs e)
    {
        // Detaching first keeps the load to a single run.
        Loaded -= QuestionnairePage_Loaded;
        Dispatcher.DispatchAsync(_model.LoadData);
    }

    protected override void OnAppearing()
    {
        _model.UnfocusRequested += Model_UnfocusRequested;

        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        // Pairs with OnAppearing so repeated appearances don't stack handlers.
        _model.UnfocusRequested -= Model_UnfocusRequested;

        base.OnDisappearing();
    }
}
