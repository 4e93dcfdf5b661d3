/*
 * Handles the calendar deep link. A link is valid only when its Id matches, and invoking it shows
 * the calendar view using the subscription service supplied, or resolved from Factory at
 * construction. The Dev subclass changes only the Id.
 */
using System.Threading.Tasks;

using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class CalendarDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;
        private readonly ISubscriptionService _subscriptionService;

        public CalendarDeepLink(string id = "695938345700410768", IViewManager viewManager = null, ISubscriptionService subscriptionService = null)
        {
            Id = id;
            // Dependencies left null are resolved from Factory, so tests can pass fakes instead.
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public string Id { get; }

        public async Task Invoke(DeepLink link)
        {
            await _viewManager.ShowCalendarView(_subscriptionService, false);
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            return Task.FromResult(link.Id == Id);
        }
    }

    public class CalendarDeepLinkDev : CalendarDeepLink
    {
        public CalendarDeepLinkDev() : base("702543148576745551")
        {
        }
    }
}
