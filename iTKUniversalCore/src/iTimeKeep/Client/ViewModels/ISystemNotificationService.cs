/*
 * Tracks application notifications by id, which are raised through an INotificationHandler and
 * cleared one at a time, by level or all at once, and exposes the top error and whether an error
 * state holds.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Code;

namespace iTimeKeep.Client.ViewModels
{
    public interface ISystemNotificationService
    {
        void Initialize();

        void RaiseNotification(string notificationId, INotificationHandler theHandler);

        void ClearNotification(string notificationId);

        void ClearAllNotificationsWithLevel(ApplicationNotification.ApplicationNotificationLevel level);

        void ClearAllNotifications();

        List<ApplicationNotification> AllNotifications { get; }

        ApplicationNotification TopError { get; }

        bool InErrorStatus { get; }

        void RegisterServiceResponse(GenericError responseStatus);
    }
}
