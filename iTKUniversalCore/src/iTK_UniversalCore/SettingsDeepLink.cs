/*
 * Opens the settings screen for any deep link with the configured Id, without looking at the URI.
 * Invoke pushes a new SettingsViewModel, and the subclass differs only in its Id.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class SettingsDeepLinkDev : SettingsDeepLink
    {
        public SettingsDeepLinkDev() : base(id: "702547581263759744")
        {
        }
    }

    public class SettingsDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;

        /// <summary>
        /// When no view manager is passed, it is resolved from Factory.
        /// </summary>
        public SettingsDeepLink([NotNull] string id = "695196908436581206", IViewManager viewManager = null)
        {
            Id = id;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public string Id { get; }

        public async Task Invoke(DeepLink link)
        {
            await _viewManager.PushView(new SettingsViewModel());
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            return Task.FromResult(link.Id == Id);
        }
    }
}
