/*
 * A server reservation that also carries its donor center's name for display.
 */
using MelroRio.Client.Resources.Localization;
using MelroRio.Server;

namespace MelroRio.Client.Models.Items
{
    public class ReservationItem : Server.Reservation
    {
        public string DonorCenterName { set; get; }
    }
}
