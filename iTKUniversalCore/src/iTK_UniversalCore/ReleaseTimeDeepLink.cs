/*
 * Opens the release time screen from a deep link. ValidateLink requires the full URI string to
 * equal the configured URL and the Id to match. It then checks the global setting that allows
 * releasing time entries and, when release is off, sends a "QuickLinkInvalid" message with the
 * reason. Invoke pushes a new ReleaseTimeViewModel, and the subclass supplies its own Id and URL.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class ReleaseTimeDeepLinkDev : ReleaseTimeDeepLink
    {
        public ReleaseTimeDeepLinkDev() : base(id: "702520122942608387", url: "https://test.links.example/releasetime")
        {
        }
    }

    public class ReleaseTimeDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;
        private readonly IMessengerService _messengerService;

        public ReleaseTimeDeepLink([NotNull] string id = "697679291077234255", string url = "https://links.example/releasetime", IMessengerService messengerService = null, IViewManager viewManager = null)
        {
            Id = id;
            Url = url;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
        }

        public string Id { get; }
        /// <summary>
        /// Matched exactly against Uri.ToString(), so a link with a query string fails.
        /// </summary>
        private string Url { get; }

        public async Task Invoke(DeepLink link)
        {
            await _viewManager.PushView(new ReleaseTimeViewModel());
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            // The URL and the Id must both match, and failing either one sends no message.
            if (!link.Link.ToString().Equals(Url))
            {
                return Task.FromResult(false);
            }

            if (link.Id != Id)
            {
                return Task.FromResult(false);
            }

            // Only this permission failure is reported to the user; the flag comes from the global
            // info of SettingsApp.Current().
            if (!SettingsApp.Current().GlobalInfo.SystemAllowsTimeEntryRelease)
            {
                
                _messengerService.Send<MessageInvalidLink>(new MessageInvalidLink { Reason = "You don't have permissions to release Time Entries" }, "QuickLinkInvalid");                
                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }
    }
}
