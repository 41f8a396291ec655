/*
 * Builds the personal data page and binds it to a new PersonalDataPageModel.
 */
using MelroRio.Client.Models;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Profile;

public partial class PersonalDataPage : CustomContentPage
{
    public PersonalDataPage()
    {
        InitializeComponent();

        BindingContext = new PersonalDataPageModel();
    }
}
