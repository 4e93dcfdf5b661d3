/*
 * Keeps a fixed, ordered set of notification templates, each with an IsRaised flag and a handler,
 * and turns service response codes into raise and clear actions on them. Initialize builds the
 * templates once and starts a five-minute timer whose tick asks every template to check its own
 * status. RaiseNotification and ClearNotification set a template's flag and call its handler. Only
 * when the flag actually changes do they send the current top raised notification, or an empty
 * template, through the messenger under "NotificationRaised". AllNotifications, TopError and
 * InErrorStatus are computed from raised templates in queue order, so earlier templates come
 * first.
 */
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Code;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client.ViewModels
{
    public class SystemNotificationService : ISystemNotificationService
    {
        // The early ones take priority
        Queue<ApplicationNotification> _notificationTemplates;

        readonly ISystemTimer _systemTimer;
        readonly IMessengerService _messengerService;

        /// <summary>
        /// Put on a template after it is cleared, so a later clear calls this handler's Clear
        /// rather than the previous raise's handler again.
        /// </summary>
        INotificationHandler NOOP = new NotificationHandler_NOOP();

        public SystemNotificationService(IMessengerService messengerService = null, ISystemTimer systemTimer = null)
        {
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _systemTimer = systemTimer ?? Factory.Resolve<ISystemTimer>();
        }

        public void Initialize()
        {
            // Repeat calls return at once, so templates and the timer are created only once;
            // RaiseNotification relies on this by calling Initialize every time.
            if (_notificationTemplates != null) return;
            _notificationTemplates = new Queue<ApplicationNotification>();
            // Priority order
            _notificationTemplates.Enqueue(new ApplicationNotification("BAD_CONNECTION", ApplicationNotification.ApplicationNotificationLevel.Error));
            _notificationTemplates.Enqueue(new ApplicationNotification("BAD_LOGIN", ApplicationNotification.ApplicationNotificationLevel.Error));
            _notificationTemplates.Enqueue(new ApplicationNotification("NOT_AUTHORIZED", ApplicationNotification.ApplicationNotificationLevel.Error));
            _notificationTemplates.Enqueue(new ApplicationNotification("NO_BC", ApplicationNotification.ApplicationNotificationLevel.Error));
            _notificationTemplates.Enqueue(new ApplicationNotification("NO_BACKEND", ApplicationNotification.ApplicationNotificationLevel.Error));
            _notificationTemplates.Enqueue(new ApplicationNotification("NO_USER_MAP", ApplicationNotification.ApplicationNotificationLevel.Error));
            _notificationTemplates.Enqueue(new ApplicationNotification("READ_ONLY", ApplicationNotification.ApplicationNotificationLevel.Error));
            _notificationTemplates.Enqueue(new ApplicationNotification("FAILED", ApplicationNotification.ApplicationNotificationLevel.Error));
            // These last four are instances of their own classes rather than plain
            // ApplicationNotification objects built with an id and level here.
            _notificationTemplates.Enqueue(new NotificationTemplate_TIMECARD_ERRORS());
            _notificationTemplates.Enqueue(new NotificationTemplate_TIMER_LONG_RUNNING());
            _notificationTemplates.Enqueue(new NotificationTemplate_FILTER_ENGAGED());
            _notificationTemplates.Enqueue(new NotificationTemplate_TIMECARDS_NEED_REFRESH());

            // The interval is in minutes: 5 * 60 * 1000 = 300000 milliseconds, passed as the
            // milliseconds argument of TimeSpan, which is five minutes.
            var interval = 5;
            _systemTimer.StartTimer(new TimeSpan(0, 0, 0, 0, interval * 60 * 1000), CheckErrorConditionsTick);
        }

        private bool CheckErrorConditionsTick()
        {
            // Every template is checked on each tick, raised or not, in queue order.
            foreach (var t in _notificationTemplates)
            {
                t.CheckStatus();
            }
            return true;
        }

        private void CheckIfNotificationsAreInitialized(string method)
        {
            Initialize();
        }

        public void RaiseNotification(string notificationId, INotificationHandler theHandler)
        {
            CheckIfNotificationsAreInitialized("RaiseNotification");
            // Unknown ids are ignored; ids must match exactly, since string == is case-sensitive.
            var t = _notificationTemplates.FirstOrDefault(n => n.NotificationId == notificationId);
            if (t == null) return;

            var wasRaised = t.IsRaised;

            // Raising a template that is already raised still replaces its handler and calls Raise
            // again, but sends no messenger update because the flag does not change.
            t.IsRaised = true;
            t.Handler = theHandler;
            t.Handler.Raise(t);

            if (wasRaised != t.IsRaised)
            {
                NotifySystemNotificationsChanged();
            }
        }

        public void ClearNotification(string notificationId)
        {
            // Unlike raising, clearing does not initialize, so before Initialize it does nothing.
            if (_notificationTemplates == null) return;
            var t = _notificationTemplates.FirstOrDefault(n => n.NotificationId == notificationId);
            if (t == null) return;

            var previousStatus = t.IsRaised;

            t.IsRaised = false;
            t.Handler?.Clear();
            t.Handler = NOOP;

            if (previousStatus != t.IsRaised)
            {
                NotifySystemNotificationsChanged();
            }
        }

        public void ClearAllNotificationsWithLevel(ApplicationNotification.ApplicationNotificationLevel level)
        {
            if (_notificationTemplates != null)
            {
                // Each id goes through ClearNotification, so every clear sends its own message:
                // clearing three raised errors sends three messages.
                var allToClear = _notificationTemplates.Where(n => (n.Level == level && n.IsRaised)).Select(n => n.NotificationId).ToList();
                foreach (var id in allToClear)
                {
                    ClearNotification(id);
                }
            }
        }

        public void ClearAllNotifications()
        {
            if (_notificationTemplates != null)
            {
                var allToClear = _notificationTemplates.Where(n => n.IsRaised).Select(n => n.NotificationId).ToList();
                foreach (var id in allToClear)
                {
                    ClearNotification(id);
                }
            }
        }

        public List<ApplicationNotification> AllNotifications
        {
            get
            {
                // Before Initialize an empty list is returned, never null, so TopError and
                // InErrorStatus report no errors.
                if (_notificationTemplates == null) return new List<ApplicationNotification>();
                return _notificationTemplates.Where(n => n.IsRaised).ToList();
            }
        }

        public ApplicationNotification TopError
        {
            get
            {
                if (!AllNotifications.Any()) return null;
                // The first entry is the earliest-enqueued raised template: if BAD_LOGIN and
                // FAILED are both raised, TopError is BAD_LOGIN. AllNotifications is rebuilt on
                // each access.
                return AllNotifications[0];
            }
        }

        public bool InErrorStatus
        {
            get
            {
                return AllNotifications.Any();
            }
        }

        public void RegisterServiceResponse(GenericError responseStatus)
        {
            if (responseStatus == null) return;
            switch (responseStatus.ErrorCode)
            {
                // These codes clear every raised template whose level is Error; templates at other
                // levels stay raised.
                case "OK":
                case "RESYNC":
                case "UPDATE_FAILED":
                    ClearAllNotificationsWithLevel(ApplicationNotification.ApplicationNotificationLevel.Error);
                    break;
                // BAD_LOGIN and NOT_AUTHORIZED get their own handler types, the other listed codes
                // share the base handler, and unlisted codes change nothing.
                case "BAD_LOGIN":
                    RaiseNotification(responseStatus.ErrorCode, new NotificationHandler_BAD_LOGIN(responseStatus));
                    break;
                case "NOT_AUTHORIZED":
                    RaiseNotification(responseStatus.ErrorCode, new NotificationHandler_NOT_AUTHORIZED(responseStatus));
                    break;
                case "READ_ONLY":
                case "FAILED":
                case "NO_BC":
                case "NO_BACKEND":
                case "NO_USER_MAP":
                case "BAD_CONNECTION":
                    RaiseNotification(responseStatus.ErrorCode, new NotificationHandler_ServiceReponseBase(responseStatus));
                    break;
                default:
                    break;
            }
        }

        private void NotifySystemNotificationsChanged()
        {
            // When nothing is raised an EmptyNotificationTemplate is sent, so receivers always get
            // a non-null payload.
            _messengerService.Send(TopError ?? new EmptyNotificationTemplate(), "NotificationRaised");
        }
    }
}
