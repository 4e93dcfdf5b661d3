/*
 * Handles the add-time deep link. ValidateLink accepts a link only when its Id equals this
 * handler's Id, and Invoke then opens the add-new-time-entry view through the view manager. The
 * Dev subclass changes only the Id.
 */
using System.Threading.Tasks;

using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class AddTimerDeepLink : IDeepLink
    {
        public const string AddTimerId = "639836556878275764";
        public const string WidgetAddTimeUrl = "itimekeep://widget-add-time";

        private readonly IViewManager _viewManager;

        public AddTimerDeepLink(string id = AddTimerId, IViewManager viewManager = null)
        {
            Id = id;
            // A view manager passed in is used as is; otherwise one is resolved from Factory, so
            // tests can inject a fake.
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public string Id { get; private set; }

        public async Task Invoke(DeepLink link)
        {
            await _viewManager.PushViewAddNewTimeEntry(null, "DeepLink", false);
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            return Task.FromResult(link.Id == Id);
        }
    }

    public class AddTimerDeepLinkDev : AddTimerDeepLink
    {
        public AddTimerDeepLinkDev() : base("702548933859887767")
        {
        }
    }
}
