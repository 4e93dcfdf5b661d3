/*
 * Navigation step with Order 1 that makes sure vault information is loaded before the navigation
 * chain continues. If that load reports an error, it turns off the busy indicator on the top view
 * and pushes a PIN screen. The biometric PIN screen is used when the device supports biometrics
 * and has them enabled. The PIN screen's completion callback resumes the chain. Without an error,
 * the next step runs directly.
 */
using iTimeKeep.Client;
using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;
using static iTK_UniversalCore.SettingsUser;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using Splat;
using System;
using System.Threading.Tasks;

namespace TimeKeeper.Navigation
{
    public class NavigateItemOpenVault : INavigationItem, IEnableLogger
    {
        private IViewManager _viewManager;
        private ILoadCoordinator _loadCoordinator;
        private ISecureStorage _secureStorage;

        public NavigateItemOpenVault(IViewManager viewManager = null,
                                     ILoadCoordinator loadCoordinator = null,
                                     ISecureStorage secureStorage = null,
                                     IApplicationController applicationController = null)
        {
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
            _secureStorage = secureStorage ?? Factory.Resolve<ISecureStorage>();
        }

        public string Name { get { return "Navigate_OpenVault"; } }
        public int Order { get { return 1; } }

        public async Task Invoke(Func<Task> next)
        {
            var logger = this.Log();
            logger.Debug($"Executing Navigation Item {Order}: {Name}");
            var result = await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.VaultInfo, false);
            logger.Debug("Load VaultInfo properties");

            if (result.IsError())
            {
                var top = _viewManager.TopViewModel() as ViewModelBase;
                top?.RequestBusyIndicator(false);

                ViewModelBase vm = null;
                if (_secureStorage.SupportsBiometrics() && _secureStorage.IsBiometricsEnabled())
                {
                    // The entered pin is ignored, and the callback only invokes next, so the chain
                    // resumes once the PIN view calls back.
                    vm = new UserPINBiometricViewModel((pin) => next());
                }
                else
                {
                    vm = new UserPINViewModel(UserPINViewModel.WizardTypes.Verify, (pin) => next());
                }

                logger.Debug($"Navigating to {vm.GetType().Name}");
                // Invoke returns after the push without awaiting next, so the remaining steps run
                // later from the PIN callback.
                await _viewManager.PushView(vm);
            }
            else
            {
                await next();
            }
        }
    }
}
