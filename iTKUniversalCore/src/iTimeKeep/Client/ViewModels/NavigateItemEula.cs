/*
 * Navigation step that, while the EULA is pending acceptance, hides the busy indicator and
 * replaces the view stack with the EULA view; otherwise it hands on to the next step.
 */
using System;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

using JetBrains.Annotations;

using Splat;


namespace iTimeKeep.Client.ViewModels
{
    public class NavigateItemEula : INavigationItem, IEnableLogger
    {
        private readonly IViewManager _viewManager;
        private readonly IEulaService _eulaService;

        public NavigateItemEula(IEulaService eulaService = null, IViewManager viewManager = null)
        {
            _eulaService = eulaService ?? Factory.Resolve<IEulaService>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public int Order => 9;

        public string Name => "Navigate_EULA";

        [UsedImplicitly]
        public async Task Invoke(Func<Task> next)
        {           
            this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

            if (_eulaService.PendingAcceptance())
            {
                // The indicator is cleared on the top view before the stack is replaced; the null
                // check skips this when there is no top view.
                _viewManager.TopViewModel()?.RequestBusyIndicator(false, String.Empty);
                await _viewManager.ReplaceStack(new EULAViewModel());
                // Returning without calling next leaves this item at the head of the queue, so the
                // steps after it do not run from here.
                return;
            }

            await next();
        }
    }
}
