/*
 * Raises a warning while any time entry has a time-card error, and lets the user filter the My
 * Time list down to those entries. "Show Me" runs FixTimecardErrors, which installs the error
 * filter and switches this notification into a "Done" state. Engaged stays true from then on, and
 * CheckStatus stops re-evaluating so the Done prompt is not replaced or cleared as errors get
 * fixed. Done clears the notification. Clear resets Engaged and removes the error filter, but only
 * when it is still the one this instance installed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore.ViewModels;

namespace iTK_UniversalCore.Code {
    public class NotificationTemplate_TIMECARD_ERRORS : ApplicationNotification, INotificationHandler {
        /// <summary>
        /// This is true between "Show Me" and Clear. While it is true, CheckStatus skips its count.
        /// </summary>
        private bool Engaged { get; set; }
        private readonly ISystemNotificationService _systemNotificationService;

        private readonly IViewManager _viewManager;
        private readonly ITimeCardManager _timeCardManager;

        public NotificationTemplate_TIMECARD_ERRORS(
            IViewManager viewManager = null,
            ISystemNotificationService systemNotificationService = null,
            ITimeCardManager timeCardManager = null
        ) : base("TIMECARD_ERRORS", ApplicationNotificationLevel.Warning) {
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();

            Engaged = false;
        }

        /// <summary>
        /// Enumerable.Last throws when the navigation stack is empty.
        /// </summary>
        public ViewModelBase TopViewModel => _viewManager.GetNavigationStack().Last();

        /// <summary>
        /// Unlike Raise, this changes the command, label and caption of this notification itself,
        /// turning the button into "Done". The refilter runs even when My Time is not on top.
        /// </summary>
        public Task FixTimecardErrors() {
            Engaged = true;

            switch (TopViewModel) {
                case MyTimeViewModel vm: {
                    vm.AdditionalFilterCriteria = TimecardsInError;
                    break;
                }
            }

            _timeCardManager.TimeEntries.NotifyFilteringChanged();

            ActionCommand = new AsyncCommand(FixTimecardErrorsDone, "FixTimecardErrorsDoneCommand");
            Label = "Tap Done to go back";
            CommandLabel = "Done";
            return Task.CompletedTask;
        }

        public Task FixTimecardErrorsDone() {
            _systemNotificationService.ClearNotification(NotificationId);
            return Task.CompletedTask;
        }

        /// <summary>
        /// This is the predicate installed as the extra filter, so only entries flagged as
        /// time-card errors stay visible.
        /// </summary>
        public bool TimecardsInError(TimeEntryModel theEntry) => theEntry.IsTimecardError;

        public override void CheckStatus() {
            if (Engaged) return;

            // The count scans every entry on each status check. Any result of one or more raises
            // the warning, and zero clears it.
            var howMany = _timeCardManager.TimeEntries.Count(t => t.IsTimecardError);

            if (howMany > 0) {
                if (!IsRaised) {
                    _systemNotificationService.RaiseNotification(NotificationId, this);
                }
            } else if (IsRaised) {
                _systemNotificationService.ClearNotification(NotificationId);
            }
        }

        public void Raise(IApplicationNotification parentNotification) {
            parentNotification.ActionCommand = new AsyncCommand(FixTimecardErrors, "FixTimecardErrorsCommand");
            parentNotification.Label = "There are timecards with errors!";
            parentNotification.CommandLabel = "Show Me";
        }

        /// <summary>
        /// Delegate equality compares the target and the method. A fresh TimecardFilter over this
        /// instance's TimecardsInError therefore matches only the filter this instance set, and any
        /// other filter the user applied is left in place.
        /// </summary>
        public void Clear() {
            Engaged = false;

            var mt = TopViewModel as MyTimeViewModel;
            if (mt == null) return;
            if (mt.AdditionalFilterCriteria != new TimecardCollection.TimecardFilter(TimecardsInError)) return;

            mt.AdditionalFilterCriteria = null;
            _timeCardManager.TimeEntries.NotifyFilteringChanged();
        }
    }
}
