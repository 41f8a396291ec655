using MelroRio.Client.Models;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Reservation;

public partial class ReservationPage : CustomContentPage
{
    /// <summary>
    /// Step 1 of booking: a null id books a new slot, an id reschedules that reservation. The
    /// centres come from the cache, with the donor's default centre preselected.
    /// </summary>
    public ReservationPage(long? reservationId)
    {
        InitializeComponent();

        var model = new ReservationPageModel(reservationId);
        model.LoadData_Step1();
        BindingContext = model;
    }
}
