/*
 * Opens the time-entry editor when a link's Id matches this handler's Id. The constructor gathers
 * the five services the editor needs, taking any that are passed in and resolving the rest from
 * Factory. Invoke hands all five to the view manager. The Dev subclass changes only the Id.
 */
using System.Threading.Tasks;

using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class EditTimeCardDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;
        private readonly ICultureService _cultureService;
        private readonly ITimecardService _timecardService;
        private readonly IClientListService _clientListService;
        private readonly ISubscriptionService _subscriptionService;

        public EditTimeCardDeepLink(string id = "695601292363618680", IViewManager viewManager = null, ICultureService cultureService = null, ITimecardService timecardService = null, IClientListService clientListService = null, ISubscriptionService subscriptionService = null)
        {
            Id = id;
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _cultureService = cultureService ?? Factory.Resolve<ICultureService>();
            _timecardService = timecardService ?? Factory.Resolve<ITimecardService>();
            _clientListService = clientListService ?? Factory.Resolve<IClientListService>();
        }

        public string Id { get; }

        public async Task Invoke(DeepLink link)
        {
            await _viewManager.PushViewTimeEntryEditor(_subscriptionService, _cultureService, _timecardService, _clientListService);
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            // Only the Id is compared; query parameters on the link are ignored, so every matching
            // link opens the editor the same way.
            return Task.FromResult(link.Id == Id);
        }
    }

    public class EditTimeCardDeepLinkDev : EditTimeCardDeepLink
    {
        public EditTimeCardDeepLinkDev() : base("702548110806922048")
        {
        }
    }
}
