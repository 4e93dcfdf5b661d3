/*
 * Navigation step that lets the chain continue only when the connectivity service reports internet
 * access. When offline, it pushes a full-screen "No network connection" alert and records a
 * NoInternetConnectionException through telemetry. It does not call the next step in that case.
 */
using iTimeKeep.Client;
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class NavigationItemCheckOfflineStartup : INavigationItem, Splat.IEnableLogger
    {
        private readonly IViewManager _viewManager;
        private readonly IConnectivityService _connectivityService;
        private readonly ITelemetry _telemetryService;

        public NavigationItemCheckOfflineStartup(
            IViewManager viewManager = null,
            IConnectivityService connectivityService = null,
            ITelemetry telemetryService = null)
        {
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _connectivityService = connectivityService ?? Factory.Resolve<IConnectivityService>();
            _telemetryService = telemetryService ?? Factory.Resolve<ITelemetry>();
        }

        public string Name { get { return "NavigationItemCheckOfflineStartup"; } }

        public async Task Invoke(Func<Task> next)
        {
            if (_connectivityService.HasInternet())
            {
                await next();
            }
            else
            {
                await Factory.Resolve<IViewManager>().PushView(new iTK_UniversalCore.ViewModels.AlertFullScreenViewModel("No network connection"));
                // The exception is created only to be tracked and is never thrown; tracking
                // happens after the alert push completes.
                _telemetryService.TrackException(new NoInternetConnectionException());
            }
        }
    }
}
