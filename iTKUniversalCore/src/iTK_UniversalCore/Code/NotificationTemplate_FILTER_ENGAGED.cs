/*
 * Watches for active time-card filters while the My Time view is on top of the navigation stack,
 * and offers a "Clear" action. CheckStatus compares the filter state with whether the notification
 * is raised, and asks the system notification service to raise or clear it. The service hands this
 * instance back through Raise, which points the parent notification's command at ClearFilters.
 * ClearFilters resets both filter sources, the view's extra criteria and the filter service, then
 * tells the time entries to refilter.
 */
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore.ViewModels;

namespace iTK_UniversalCore.Code {
    public class NotificationTemplate_FILTER_ENGAGED : ApplicationNotification, INotificationHandler {
        private readonly ISystemNotificationService _systemNotificationService;

        private readonly IViewManager _viewManager;
        private readonly ITimeCardManager _timeCardManager;
        private readonly IFilterTimeCardsService _filterTimeCardsService;

        /// <summary>
        /// Each dependency is optional, and a null argument falls back to Factory.Resolve, so
        /// callers can inject substitutes.
        /// </summary>
        public NotificationTemplate_FILTER_ENGAGED(
            IFilterTimeCardsService filterTimeCardsService = null,
            ITimeCardManager timeCardManager = null,
            IViewManager viewManager = null,
            ISystemNotificationService systemNotificationService = null
        ) : base("FILTER_ENGAGED", ApplicationNotificationLevel.Warning) {
            _filterTimeCardsService = filterTimeCardsService ?? Factory.Resolve<IFilterTimeCardsService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
        }

        /// <summary>
        /// Enumerable.Last throws on an empty sequence, so this relies on at least one view being
        /// on the navigation stack.
        /// </summary>
        public ViewModelBase TopViewModel => _viewManager.GetNavigationStack().Last();

        /// <summary>
        /// When another view is on top, nothing changes and the notification stays up.
        /// </summary>
        public Task ClearFilters() {
            if (TopViewModel is MyTimeViewModel) {
                var mt = TopViewModel as MyTimeViewModel;
                mt.AdditionalFilterCriteria = null;
                _systemNotificationService.ClearNotification(NotificationId);
                _filterTimeCardsService.ClearAllFilters();
                // Refiltering comes last, after both filter sources are cleared, so the list is
                // rebuilt from the unfiltered state.
                _timeCardManager.TimeEntries.NotifyFilteringChanged();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The IsRaised checks keep repeated calls idempotent: a raise happens only on the
        /// inactive-to-active change and a clear only on the reverse. Views other than My Time
        /// leave the state untouched.
        /// </summary>
        public override void CheckStatus() {
            var viewModel = TopViewModel;
            switch (viewModel) {
                case MyTimeViewModel vm1: {
                    // Either filter source counts, so a view-level extra criterion alone is enough
                    // to raise the warning.
                    var isOurFilterActive = _filterTimeCardsService.IsFilterActive() || vm1.AdditionalFilterCriteria != null;
                    if (isOurFilterActive) {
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
            parentNotification.ActionCommand = new AsyncCommand(ClearFilters, "FixClearFiltersCommand");
            parentNotification.Label = "Filters are active";
            parentNotification.CommandLabel = "Clear";
        }

        public void Clear() {
        }
    }
}
