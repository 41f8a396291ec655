using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace MelroRio.Client.Interfaces
{
    /// <summary>
    /// The platform's permission to post notifications.
    /// </summary>
    public interface IPushNotificationsPermission
    {
        Task<PermissionStatus> CheckStatusAsync();
        Task<PermissionStatus> RequestAsync();
        bool ShouldShowRationale();
    }
}
