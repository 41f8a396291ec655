/*
 * Creates the login verification page with its injected model, which becomes the data source for
 * its XAML bindings.
 */
using MelroRio.Client.Models;

namespace MelroRio.Client.Pages;

public partial class LoginVerificationPage
{
    private readonly LoginVerificationPageModel _model;

    public LoginVerificationPage(LoginVerificationPageModel model)
    {
        InitializeComponent();

        _model = model;
        // Set after InitializeComponent, so the XAML controls exist when their bindings resolve
        // against the model.
        BindingContext = _model;
    }
}
