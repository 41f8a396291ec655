using MelroRio.Client.Resources.Localization;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Profile;

public partial class DonorIdPage : CustomContentPage
{
    /// <summary>
    /// The barcode carries the id of the cached donor; without donor data it stays empty.
    /// </summary>
    public DonorIdPage()
    {
        InitializeComponent();

        string donorId = AppController.AppCache?.DonorData?.Id.ToString();
        DonorBarcode.Value = donorId;
        DonorIdLabel.Text = donorId ?? Strings.NotAvailable;
    }
}
