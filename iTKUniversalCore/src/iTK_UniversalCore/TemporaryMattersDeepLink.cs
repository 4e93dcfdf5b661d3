/*
 * Opens the temporary matters screen from a deep link. ValidateLink first requires that the
 * property service allows temporary matters and then that the link's Id matches; the URI is not
 * compared. Invoke pushes a new TemporaryMattersViewModel, and the subclass differs only in its
 * Id.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class TempMattersDeepLink : IDeepLink
    {
        private readonly IPropertyService _propertyService;

        private readonly IViewManager _viewManager;

        public TempMattersDeepLink([NotNull] string id = "761242003912730381", IViewManager viewManager = null, IPropertyService propertyService = null)
        {
            Id = id;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
        }

        public string Id { get; private set; }

        public Task Invoke(DeepLink link)
        {
            return _viewManager.PushView(new TemporaryMattersViewModel());
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            // While the feature is off, every link fails here without telling the user.
            if (!_propertyService.AllowTemporaryMatters())
            {
                return Task.FromResult(false);
            }

            return Task.FromResult(link.Id == Id);
        }
    }

    public class TempMattersDeepLinkDev : TempMattersDeepLink
    {
        public TempMattersDeepLinkDev() : base(id: "761240645494462382")
        {
        }
    }
}
