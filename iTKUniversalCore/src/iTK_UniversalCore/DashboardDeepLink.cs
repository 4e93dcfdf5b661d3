/*
 * Opens the reports view with a period mode and a date range taken from the link's query.
 * ValidateLink checks the Id and requires both the periodmode and period parameters, parsing each
 * as its enum. It rejects Month mode paired with This_Week, and stores the two values only on
 * success. Invoke reads them with .Value, so it must follow a ValidateLink that returned true.
 */
using System;
using System.Threading.Tasks;

using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class DashboardDeepLink : IDeepLink
    {
        private readonly ICultureService _cultureService;
        private readonly IViewManager _viewManager;

        private PeriodMode? _periodMode = null;
        private PeriodDateRanges? _periodDateRanges = null;

        private string key_period_mode = "periodmode";
        private string key_period = "period";

        public DashboardDeepLink(string id = "695640072993632276", ICultureService cultureService = null, IViewManager viewManager = null)
        {
            Id = id;
            _cultureService = cultureService ?? Factory.Resolve<ICultureService>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public string Id { get; }

        public Task Invoke(DeepLink link)
        {
            return _viewManager.PushView(new ViewModels.ReportsViewModel(_cultureService.GetDeviceCulture(), _periodMode.Value, _periodDateRanges.Value));
        }

        public Task<bool> ValidateLink(DeepLink link)
        {
            if (link.Id != Id)
            {
                return Task.FromResult(false);
            }

            if (link.Link.Query.Length == 0)
            {
                return Task.FromResult(false);
            }

            var parameters = link.Link.Query.GetQueryParametersAndValues();

            if (!parameters.ContainsKey(key_period_mode) || !parameters.ContainsKey(key_period))
            {
                return Task.FromResult(false);
            }

            // Enum.TryParse without ignoreCase matches member names case-sensitively, and it also
            // accepts numeric strings, so a number parses even when no member has that value.
            if (!Enum.TryParse(parameters[key_period_mode], out PeriodMode periodMode))
            {
                return Task.FromResult(false);
            }

            if (!Enum.TryParse(parameters[key_period], out PeriodDateRanges period))
            {
                return Task.FromResult(false);
            }

            // This is the only pairing refused; every other pair that parses is accepted.
            if (periodMode == PeriodMode.Month && period == PeriodDateRanges.This_Week)
            {
                return Task.FromResult(false);
            }

            _periodMode = periodMode;
            _periodDateRanges = period;
            return Task.FromResult(true);
        }
    }

    public class DashboardDeepLinkDev : DashboardDeepLink
    {
        public DashboardDeepLinkDev() : base("702543747892407532")
        {
        }
    }
}
