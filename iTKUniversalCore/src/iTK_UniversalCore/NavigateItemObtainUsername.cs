/*
 * Navigation step with Order 2 that checks whether the vault has a username. If it does not, the
 * step turns off the top view's busy indicator and replaces the current view with the SSO login
 * screen. Otherwise control passes to the next step.
 */
using iTimeKeep.Client;
using System;
using Splat;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.ViewModels;

namespace iTK_UniversalCore
{
    public class NavigateItemObtainUsername : INavigationItem, Splat.IEnableLogger
    {
        private readonly IVaultService _vaultService;
        private readonly IViewManager _viewManager;

        public NavigateItemObtainUsername(IVaultService vaultService = null, IViewManager viewManager = null)
        {
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public string Name { get { return "Navigate_ObtainUsername"; } }
        public int Order { get { return 2; } }

        public async Task Invoke(Func<Task> next)
        {
            this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

            // A username that is empty or only whitespace counts as missing.
            if (string.IsNullOrWhiteSpace(_vaultService.UserName))
            {
                var top = _viewManager.TopViewModel() as ViewModelBase;
                top?.RequestBusyIndicator(false);

                // next is not called on this branch, so the later navigation steps do not run in
                // this invocation.
                await _viewManager.ReplaceView(new SSOLoginViewModel());
            }
            else
            {
                await next();
            }
        }
    }
}
