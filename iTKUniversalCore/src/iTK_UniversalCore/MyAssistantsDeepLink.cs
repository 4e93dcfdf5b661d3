/*
 * Opens the My Assistants screen from a deep link. ValidateLink accepts a link only when its Id
 * and its full URI string equal the configured values, and the delegation manager reports that the
 * user can act as a principal. Invoke then pushes a new MyAssistantsViewModel. The subclass
 * supplies its own default Id and URL.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class MyAssistantsDeepLinkDev : MyAssistantsDeepLink
    {
        /// <summary>
        /// The subclass still accepts an injected delegation manager, but it passes no view
        /// manager, so that one is always resolved from Factory.
        /// </summary>
        public MyAssistantsDeepLinkDev(string id = "702519433650359430", string url = "https://test.links.example/my-assistants", IDelegationManager delegationManager = null) : base(id, url, delegationManager)
        {
        }
    }

    public class MyAssistantsDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;
        private readonly IDelegationManager _delegationManager;

        /// <summary>
        /// Compared with the whole link string, so any added query or changed path makes the match
        /// fail.
        /// </summary>
        private readonly string _url;

        public string Id { get; }

        public MyAssistantsDeepLink([NotNull] string id = "698517768010176550", string url = "https://links.example/my-assistants", IDelegationManager delegationManager = null, IViewManager viewManager = null)
        {
            Id = id;
            _url = url;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
        }

        public Task Invoke(DeepLink link)
        {
            return _viewManager.PushView(new MyAssistantsViewModel());
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            if (link.Id != Id)
            {
                return Task.FromResult(false);
            }

            if (!link.Link.ToString().Equals(_url))
            {
                return Task.FromResult(false);
            }

            // The final check is a permission. A well-formed link still fails for users who cannot
            // act as a principal, and no message is sent.
            return Task.FromResult(_delegationManager.CanActAsPrincipal);
        }
    }
}
