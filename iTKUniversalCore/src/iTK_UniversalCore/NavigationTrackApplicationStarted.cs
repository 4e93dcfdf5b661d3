/*
 * Reports the app launch to telemetry as one step of the navigation pipeline, gated by the user's
 * answer to the tracking permission request. Services come from the constructor or, when null,
 * from Factory.
 */
using iTimeKeep.Client;
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using Splat;

namespace iTK_UniversalCore
{
    public class NavigationTrackApplicationStarted : INavigationItem, IEnableLogger
    {
        private readonly ITrackingPermissionService _trackingPermissionService;
        private readonly ITelemetry _telemetry;

        public NavigationTrackApplicationStarted(ITelemetry telemetry = null, ITrackingPermissionService trackingPermissionService = null)
        {
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _trackingPermissionService = trackingPermissionService ?? Factory.Resolve<ITrackingPermissionService>();
        }

        /// <summary>
        /// Unlike the root-check and open-vault items, this item declares no Order property.
        /// </summary>
        public string Name { get { return "NavigationTrackApplicationStarted"; } }

        /// <summary>
        /// Waits for the tracking permission answer; the launch is reported only if permission is
        /// granted, and the pipeline always continues.
        /// </summary>
        public async Task Invoke(Func<Task> next)
        {
            // Next is not called until this prompt completes, so later items wait on the user's
            // answer.
            var isPermissionGranted = await _trackingPermissionService.AskForTrackingPermission();

            if (isPermissionGranted)
                _telemetry.AppLaunched();

            await next();
        }
    }
}
