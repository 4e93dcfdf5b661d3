/*
 * Contract for checking and requesting tracking permission; the request returns a boolean.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
    public interface ITrackingPermissionService
    {
        bool IsDenied();
        Task<bool> AskForTrackingPermission();
    }
}
