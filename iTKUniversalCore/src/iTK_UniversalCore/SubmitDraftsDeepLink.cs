/*
 * Submits time cards from a deep link when the screen on top can do so. ValidateLink requires the
 * bulk draft submit setting, then an exact URL match and a matching Id. Invoke checks whether the
 * top view model is a ViewModelBaseSubmitTimeCards and, if it is, awaits its SubmitHandler. No
 * view is pushed, so the link acts on whichever screen is currently shown.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class SubmitDraftsDeepLinkDev : SubmitDraftsDeepLink
    {
        public SubmitDraftsDeepLinkDev() : base(id: "702519751050489778", url: "https://test.links.example/submit-drafts")
        {
        }
    }

    public class SubmitDraftsDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;
        private readonly IPropertyService _propertyService;

        private readonly string _url;

        public SubmitDraftsDeepLink([NotNull] string id = "698127283101221170", string url = "https://links.example/submit-drafts", IPropertyService propertyService = null, IViewManager viewManager = null)
        {
            Id = id;
            _url = url;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
        }

        public string Id { get; }

        public async Task Invoke(DeepLink link)
        {
            // If the top screen is of any other type, the link does nothing and no message is
            // shown.
            if (_viewManager.TopViewModel() is ViewModelBaseSubmitTimeCards viewModel)
            {
                await viewModel.SubmitHandler();
            }
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            // The setting is checked before the link itself, so while bulk submit is off every
            // link is rejected here without a message.
            if (!_propertyService.AllowBulkDraftSubmit())
            {
                return Task.FromResult(false);
            }

            return Task.FromResult(link.Link.ToString().Equals(_url) && link.Id == Id);
        }
    }
}
