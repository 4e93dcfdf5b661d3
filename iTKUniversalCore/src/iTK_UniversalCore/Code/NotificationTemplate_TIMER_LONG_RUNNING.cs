/*
 * Detects a timer that has run too long or since an earlier day, and offers to open it for
 * editing. FindRunningTimer locates the running entry, and HasProblems judges it. CheckStatus
 * raises or clears the notification from that result, changing it only when it differs from
 * IsRaised. "Show Me" runs FixTimerLongRunning, which clears the notification and, if the timer
 * still has a problem, pushes an edit view for it.
 */
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Core;
using iTK_UniversalCore.ViewModels;

namespace iTK_UniversalCore.Code {
    public class NotificationTemplate_TIMER_LONG_RUNNING : ApplicationNotification, INotificationHandler {
        private readonly ISystemNotificationService _systemNotificationService;
        private readonly IViewManager _viewManager;
        private readonly ITimeCardManager _timeCardManager;

        public NotificationTemplate_TIMER_LONG_RUNNING(
            ITimeCardManager timeCardManager = null,
            IViewManager viewManager = null,
            ISystemNotificationService systemNotificationService = null
        ) : base("TIMER_LONG_RUNNING", ApplicationNotificationLevel.Warning) {
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
        }

        /// <summary>
        /// The timer is looked up again here rather than reused, so if it was stopped since the
        /// warning appeared, no edit view opens.
        /// </summary>
        public async Task FixTimerLongRunning() {
            _systemNotificationService.ClearNotification(NotificationId);
            var runningTimer = FindRunningTimer();
            if (HasProblems(runningTimer)) {
                // A draft entry is marked to be saved as a draft, so editing keeps its status.
                if (runningTimer.Status == "Draft") runningTimer.ToBeSavedAsDraft = true;
                await _viewManager.PushView(new EditTimeViewModel(runningTimer));
            }
        }

        /// <summary>
        /// The entry under CurrentTimerId is preferred. If that entry exists but is not running,
        /// the result is null and no other entry is searched. Only when that id has no entry does
        /// the scan run, and SingleOrDefault throws if more than one entry is running.
        /// </summary>
        private TimeEntryModel FindRunningTimer() {
            var retVal = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(_timeCardManager.CurrentTimerId);
            if (retVal != null) return retVal.IsTimerRunning ? retVal : null;
            retVal = _timeCardManager.TimeEntries.SingleOrDefault(t => t.IsTimerRunning);
            return retVal;
        }

        private bool HasProblems(TimeEntryModel runningTimer) {
            if (runningTimer == null) return false;

            // Dates are compared as formatted strings, so WorkDate must use the same format as
            // FormatDateOnly.
            var today = iTimeKeepUtils.FormatDateOnly(DatePeriodHelper.Today());
            if (runningTimer.WorkDate != today)
                return true;
            // 8 * 60 * 60 * 1000 = 28,800,000 ms, eight hours. For example, a timer at 9 hours
            // (32,400,000 ms) is flagged, while one at exactly 8 hours is not.
            if (runningTimer.TotalTimerRunningTimeInMs > 8 * 60 * 60 * 1000) {
                return true;
            }

            return false;
        }

        public override void CheckStatus() {
            var runningTimer = FindRunningTimer();
            var hasProblems = HasProblems(runningTimer);

            if (hasProblems) {
                if (!IsRaised)
                    _systemNotificationService.RaiseNotification(NotificationId, this);
            } else if (IsRaised) {
                _systemNotificationService.ClearNotification(NotificationId);
            }
        }

        public void Raise(IApplicationNotification parentNotification) {
            parentNotification.ActionCommand = new AsyncCommand(FixTimerLongRunning, "FixTimerLongRunningCommand");
            parentNotification.Label = "Did you forget to stop a timer?";
            parentNotification.CommandLabel = "Show Me";
        }

        public void Clear() {
        }
    }
}
