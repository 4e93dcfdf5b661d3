/*
 * Drives app start-up as a fixed, ordered list of steps run by a NavigationQueueManager that this
 * service owns. ResetNavigation clears the queue, registers every step again in order, and resumes
 * navigation if it was held. NavigateNext rebuilds an empty queue before running the step at its
 * head, and each step moves on by calling its next delegate. RestartApp clears stored data, logs
 * the user out of telemetry, rebuilds the queue and puts the initial view model back on the view
 * stack.
 */
using TimeKeeper.Navigation;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;
using iTK_UniversalCore.ViewModels;

using JetBrains.Annotations;

using Splat;


namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Helps navigation by ensuring navigation order and having features to speed up the procedure.
    /// </summary>
    public class NavigationService : INavigationService, IEnableLogger
    {
        #region fields

        private readonly IViewManager _viewManager;
        private readonly IDataController _dataController;
        private readonly ITelemetry _telemetry;
        private readonly NavigationQueueManager _navigationQueueManager;
        #endregion

        public NavigationService(
            IViewManager viewManager = null,
            IDataController dataController = null,
            ITelemetry telemetry = null)
        {
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _dataController = dataController ?? Factory.Resolve<IDataController>();
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();

            // Each service instance has its own queue, so the suspend and pending state below
            // belongs to this instance.
            _navigationQueueManager = new NavigationQueueManager();
        }
              

        /// <inheritdoc />
        public void ResetNavigation()
        {
            // Clear raises the queue's generation, so a step still running from the old queue
            // cannot advance the one built below.
            _navigationQueueManager.Clear();

            // Steps run in registration order, and each is created by its factory only when it
            // reaches the head of the queue, so every reset yields fresh step objects.
            _navigationQueueManager
                // Init app stuff
                .RegisterNavigationItem(() => new NavigationTrackApplicationStarted())
                .RegisterNavigationItem(() => new NavigationItemCheckRootDevice())                
                .RegisterNavigationItem(() => new NavigationItemCheckOfflineStartup())


                // Auth flow
                .RegisterNavigationItem(() => new NavigateItemOpenVault())
                .RegisterNavigationItem(() => new NavigateItemObtainUsername())
                .RegisterNavigationItem(() => new NavigateItemObtainUsernameFinish())
                .RegisterNavigationItem(() => new NavigateItemObtainItkPassword())
                .RegisterNavigationItem(() => new NavigateItemAuthenticateUser())
                .RegisterNavigationItem(() => new NavigateItemSelectSubscription())
                .RegisterNavigationItem(() => new NavigateItemFinishedSubscriptions())

                // Settings consistency
                .RegisterNavigationItem(() => new NavigationItemBlacklistedEvents())
                .RegisterNavigationItem(() => new NavigationItemCheckThemeChanges())

                // Secondary flows (for example device linking)
                .RegisterNavigationItem(() => new NavigateItemSetupVault())
                .RegisterNavigationItem(() => new NavigateItemEula())
                .RegisterNavigationItem(() => new NavigateItemDeviceRegistration())

                // Feature flows
                .RegisterNavigationItem(() => new NavigateItemDelegation())


                // Critical non user flows
                .RegisterNavigationItem(() => new NavigateItemLoadCategoriesColors()) 

                // UX related               
                .RegisterNavigationItem(() => new NavigateAddTimeWidget())
                
                // Main
                .RegisterNavigationItem(() => new NavigateItemHomePage());

            // Not awaited, and it only runs a step when navigation was suspended with a step
            // pending; otherwise the rebuilt queue waits for NavigateNext.
            ResumeNavigation();
        }

        /// <inheritdoc />
        public Task NavigateNext(bool log = false)
        {
            // The queue is empty before first use or after Clear, and in either case it is rebuilt
            // before running.
            if (!_navigationQueueManager.IsNavigationStarted)
            {
                ResetNavigation();
            }

            return _navigationQueueManager.NavigateNext(log);
        }

        /// <inheritdoc />
        public void SuspendNavigation()
        {
            _navigationQueueManager.SuspendNavigation();
        }

        /// <inheritdoc />
        public Task ResumeNavigation()
        {
            return _navigationQueueManager.ResumeNavigation();
        }

        /// <inheritdoc />
        public bool IsNavigationSuspended => _navigationQueueManager.NavigationSuspended;

        /// <inheritdoc />
        public async Task RestartApp(bool clearVault = false)
        {
            this.Log().Debug("Restarting app");

            // Data is cleared, with the vault too when asked, before navigation is reset, so the
            // rebuilt steps start from an empty state.
            await _dataController.ClearAllData(clearVault);
            this.Log().Debug("1. ClearAllData DONE");

            _telemetry.LogoutUser();
            this.Log().Debug("2. Logout user telemetry DONE");            

            this.Log().Debug("3. Reset Navigation DONE");            
            ResetNavigation();

            this.Log().Debug("3. Replace Stack initial ViewModel DONE");
            // The view stack is replaced with the initial view model, and the busy indicator on
            // the new top view is then turned off.
            await _viewManager.ReplaceStack(ApplicationStartup.GetInitialViewModel());
            _viewManager.TopViewModel()?.RequestBusyIndicator(false, "");
        }
    }
}
