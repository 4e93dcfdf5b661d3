/*
 * Guards the startup navigation pipeline against rooted devices: as a navigation item it asks the
 * root detection service and either awaits the next item or ends the chain with a full-screen
 * alert and a tracked RootUserException. Each service comes from the constructor, or from Factory
 * when that argument is null.
 */
using iTimeKeep.Client;
using System;
using System.Threading.Tasks;
using iTimeKeep;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class NavigationItemCheckRootDevice : INavigationItem, Splat.IEnableLogger
    {
        private readonly ITelemetry _telemetryService;
        private readonly IViewManager _viewManager;
        private IRootDetectionService _rootDetectionService;

        public NavigationItemCheckRootDevice(
            ITelemetry telemetryService = null,
            IViewManager viewManager = null,
            IRootDetectionService rootDetectionService = null)
        {
            _telemetryService = telemetryService ?? Factory.Resolve<ITelemetry>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _rootDetectionService = rootDetectionService ?? Factory.Resolve<IRootDetectionService>();
        }

        public string Name { get { return "NavigationItemCheckRootDevice"; } }
        /// <summary>
        /// Order is 1, the same value NavigateItemOpenVault reports.
        /// </summary>
        public int Order { get { return 1; } }

        /// <summary>
        /// On a rooted device the alert is pushed and the exception tracked, and next is not run,
        /// so startup stops at this check.
        /// </summary>
        public async Task Invoke(Func<Task> next)
        {
            if (_rootDetectionService.IsRoot())
            {
                // The alert is awaited before the exception is tracked, so if PushView throws, no
                // telemetry is sent.
                await _viewManager.PushView(new iTK_UniversalCore.ViewModels.AlertFullScreenViewModel("iTimeKeep cannot be executed in a jail-broken device"));
                _telemetryService.TrackException(new RootUserException());
                return;
            }
            await next();
        }
    }
}
