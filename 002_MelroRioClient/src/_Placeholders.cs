// TEMPORARY placeholders so the project compiles while the real pages are written. Delete each piece when its real one lands.
namespace MelroRio.Client.Pages.Main
{
    public partial class ProfileTabPage : MelroRio.Client.Views.CustomContentPage { public ProfileTabPage(MelroRio.Client.Models.ProfileTabPageModel model) { } }
}
namespace MelroRio.Client.Pages.Profile
{
    public class DonorIdPage : ContentPage { }
    public class PersonalDataPage : ContentPage { }
    public class VisitsPage : ContentPage { }
}
namespace MelroRio.Client.Pages.Reservation
{
    public class ReservationPage : ContentPage { public ReservationPage(long? id) { } }
    public class ReservationPage_2 : ContentPage { public ReservationPage_2(MelroRio.Client.Models.ReservationPageModel model) { } }
}
