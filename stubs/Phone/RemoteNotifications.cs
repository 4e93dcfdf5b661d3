// Stands in for the phone's push notifications (not available here): there is no push service, so
// notifications are never enabled, the user has given no answer and activation does nothing.
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.PhoneStandIn
{
    public class RemoteNotifications : IRemoteNotifications
    {
        public Task RequestActivate() => Task.CompletedTask;
        public Task RequestActivateManually() => Task.CompletedTask;
        public bool AreNotificationsEnabled() => false;
        public bool WillTakeToSettings() => false;
        public UserResponseNotification GetNotificationsStatus() => UserResponseNotification.None;
        public void NavigateToSettings() { }
    }
}
