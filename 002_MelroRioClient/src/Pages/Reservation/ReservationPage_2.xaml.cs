using MelroRio.Client.Models;
using MelroRio.Client.Views;

namespace MelroRio.Client.Pages.Reservation;

public partial class ReservationPage_2 : CustomContentPage
{
    /// <summary>
    /// Step 2 of booking, sharing step 1's model. Setting the binding context builds the calendar
    /// for the current month, whose range loads that month's slots.
    /// </summary>
    public ReservationPage_2(ReservationPageModel model)
    {
        InitializeComponent();

        BindingContext = model;
    }
}
