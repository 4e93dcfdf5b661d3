/*
 * Opens the shortcuts screen for any deep link whose Id equals the configured one; the URI and
 * query are not examined. Invoke pushes a new ShortCutsViewModel, and the subclass differs only in
 * its Id.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class MyShortcutsDeepLinkDev : MyShortcutsDeepLink
    {
        public MyShortcutsDeepLinkDev() : base(id: "726059557126463985")
        {
        }
    }

    public class MyShortcutsDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;

        public MyShortcutsDeepLink([NotNull] string id = "726060198011906284", IViewManager viewManager = null)
        {
            Id = id;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public string Id { get; }

        public async Task Invoke(DeepLink link)
        {
            await _viewManager.PushView(new ShortCutsViewModel());
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            // The Id is the only condition, so ValidateLink never fails for any other reason.
            return Task.FromResult(link.Id == Id);
        }
    }
}
