/*
 * Final navigation step that prepares data and opens the main time view. It shows a busy
 * indicator, awaits the global information load, then starts matter suggestion and principal
 * property loads in the background, adding principal, delegate and pending request loads only when
 * delegation is enabled. It then starts the time card refresh manager and system notifications,
 * hides the indicator, saves the watch configuration and loads the time view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;

using JetBrains.Annotations;

using Splat;


namespace iTimeKeep.Client.ViewModels
{
    public class NavigateItemHomePage : INavigationItem, IEnableLogger
    {        
        private readonly IViewManager _viewManager;
        private readonly IApplicationController _applicationController;
        private readonly ILoadCoordinator _loadCoordinator;
        private readonly IDelegationManager _delegationManager;
        private readonly IRefreshTimeCardManager _refreshTimeCardManager;
        private readonly ISystemNotificationService _systemNotificationService;

        public NavigateItemHomePage(
            ISystemNotificationService systemNotificationService = null,
            IRefreshTimeCardManager refreshTimeCardManager = null,
            IDelegationManager delegationManager = null,
            ILoadCoordinator loadCoordinator = null,
            IViewManager viewManager = null,
            IApplicationController applicationController = null)
        {
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            _refreshTimeCardManager = refreshTimeCardManager ?? Factory.Resolve<IRefreshTimeCardManager>();
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
            _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
        }

        public int Order => 14;

        public string Name => "Navigate_HomePage";

        [UsedImplicitly]
        public async Task Invoke(Func<Task> next)
        {
            this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

            _viewManager.TopViewModel()?.RequestBusyIndicator(true, "Loading");

            // Only this load is awaited; everything the step does afterward may rely on global
            // information being present.
            await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.GlobalInformation);
            var types = new List<LoadCoordinator.LoadType>
            {
                LoadCoordinator.LoadType.MatterSuggestions,
                LoadCoordinator.LoadType.Properties_ForPrincipal
            };

            // The three delegation loads are added only when delegation is enabled.
            if (_delegationManager.DelegationEnabled)
            {
                types.Add(LoadCoordinator.LoadType.Principals);
                types.Add(LoadCoordinator.LoadType.Delegates);
                types.Add(LoadCoordinator.LoadType.PendingDelegateRequests);
            }

            // The remaining loads are not awaited, so they may still be running when the time view
            // opens; failures are only logged.
            _loadCoordinator.EnsureLoad(types).FireAndForgetWithLog();

            _refreshTimeCardManager.InitTimeCardRefreshManager();
            _systemNotificationService.Initialize();

            _viewManager.TopViewModel()?.RequestBusyIndicator(false, String.Empty);
            _applicationController.SaveConfigurationForWatch(resetConfig: false);

            // next is never called, so this item stays at the head of the queue and
            // IsNavigationStarted stays true after navigation finishes.
            await _viewManager.LoadMyTimeView();
        }
    }
}
