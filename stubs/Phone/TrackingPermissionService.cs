// Stands in for the phone's app-tracking permission prompt (not available here): there is no one to
// grant tracking, so it is denied and a request answers "not granted".
using System.Threading.Tasks;
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class TrackingPermissionService : ITrackingPermissionService
    {
        public bool IsDenied() => true;

        public Task<bool> AskForTrackingPermission() => Task.FromResult(false);
    }
}
