/*
 * Opens the time score reports for the current month from a deep link. ValidateLink needs an exact
 * match of the URI string and of the Id, then returns whether the property service allows time
 * score information. Invoke builds the report view from the current month's range in Month mode.
 * The subclass supplies its own Id and URL.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class TimeScoreDeepLinkDev : TimeScoreDeepLink
    {
        public TimeScoreDeepLinkDev() : base(id: "702520449183805231", url: "https://test.links.example/score")
        {
        }
    }

    public class TimeScoreDeepLink : IDeepLink
    {
        private readonly IPropertyService _propertyService;

        private readonly IViewManager _viewManager;

        public string Id { get; }
        private string Url { get; }

        public TimeScoreDeepLink([NotNull] string id = "697111728811402011", [NotNull] string url = "https://links.example/score", IViewManager viewManager = null, IPropertyService propertyService = null)
        {
            Id = id;
            Url = url;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
        }

        public async Task Invoke(DeepLink link)
        {
            // Despite its name, this holds the current month period; its FromDate and ToDate bound
            // the report.
            var today = DatePeriodHelper.GetCurrentMonth();

            await _viewManager.PushView(new TimeScoreReportsViewModel(today.FromDate, today.ToDate, PeriodMode.Month));
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            // This is an exact match on Uri.ToString(), so any query string rejects the link.
            if (!link.Link.ToString().Equals(Url))
            {
                return Task.FromResult(false);
            }

            if (link.Id != Id)
            {
                return Task.FromResult(false);
            }

            // A disabled setting rejects the link without telling the user.
            return Task.FromResult(_propertyService.AllowTimeScoreInformation());
        }
    }
}
