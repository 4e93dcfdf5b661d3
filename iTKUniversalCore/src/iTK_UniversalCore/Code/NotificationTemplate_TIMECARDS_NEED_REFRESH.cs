/*
 * Warns on the My Time view when the application model flags time cards as stale, and offers a
 * "Refresh" action. CheckStatus mirrors the global NeedsTimecardRefresh flag into a raise or clear
 * on the system notification service, changing it only when the two disagree. Raise points the
 * parent notification's command at RefreshNow. RefreshNow drops the matter constraints, reloads
 * the view's data and then removes the notification.
 */
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore.ViewModels;

namespace iTK_UniversalCore.Code {
    public class NotificationTemplate_TIMECARDS_NEED_REFRESH : ApplicationNotification, INotificationHandler {
        private readonly ISystemNotificationService _systemNotificationService;
        private readonly IViewManager _viewManager;
        private readonly IMatterService _matterService;

        public NotificationTemplate_TIMECARDS_NEED_REFRESH(
            IMatterService matterService = null,
            IViewManager viewManager = null,
            ISystemNotificationService systemNotificationService = null
        ) : base("TIMECARDS_NEED_REFRESH", ApplicationNotificationLevel.Warning) {
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
        }

        /// <summary>
        /// Enumerable.Last throws when the navigation stack is empty.
        /// </summary>
        public ViewModelBase TopViewModel => _viewManager.GetNavigationStack().Last();

        /// <summary>
        /// This does nothing unless My Time is the top view. The notification is cleared only after
        /// the awaited refresh completes, so if the refresh throws, the warning stays up.
        /// </summary>
        public async Task RefreshNow() {
            if (TopViewModel is MyTimeViewModel) {
                var mt = TopViewModel as MyTimeViewModel;
                // The constraints are emptied before the reload so that the refresh does not run
                // under stale matter restrictions.
                _matterService.MatterConstraints.Clear();
                await mt.RefreshDataCommand.ExecuteAsync(true);
                _systemNotificationService.ClearNotification(NotificationId);
            }
        }

        public override void CheckStatus() {
            var viewModel = TopViewModel;
            switch (viewModel) {
                case MyTimeViewModel vm1: {
                    // The decision rests only on the application-wide flag, not on anything in the
                    // view model.
                    var needsRefresh = ApplicationModel.Model.NeedsTimecardRefresh;
                    if (needsRefresh) {
                        if (!IsRaised) {
                            _systemNotificationService.RaiseNotification(NotificationId, this);
                        }
                    } else if (IsRaised) {
                        _systemNotificationService.ClearNotification(NotificationId);
                    }

                    break;
                }
            }
        }

        public void Raise(IApplicationNotification parentNotification) {
            parentNotification.ActionCommand = new AsyncCommand(RefreshNow, "FixRefreshNowCommand");
            parentNotification.Label = "This data is not very recent";
            parentNotification.CommandLabel = "Refresh";
        }

        public void Clear() {
        }
    }
}
