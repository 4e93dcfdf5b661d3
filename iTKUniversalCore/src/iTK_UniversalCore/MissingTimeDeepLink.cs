/*
 * Opens the calendar view on missing time for a period named in the link's query. ValidateLink
 * checks the Id, parses the "period" value into MissingTimePeriod and stores it in _period. Invoke
 * then picks the date range: the current month by default, the current week, or yesterday alone.
 * It shows the custom calendar in Month or Week mode. Invoke reads _period.Value, so a successful
 * ValidateLink must come first.
 */
using JetBrains.Annotations;
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Same handler under a different link Id.
    /// </summary>
    public class MissingTimeDeepLinkDev : MissingTimeDeepLink
    {
        public MissingTimeDeepLinkDev() : base(id: "702542708942341987")
        {
        }
    }

    public class MissingTimeDeepLink : IDeepLink
    {
        private readonly IViewManager _viewManager;

        /// <summary>
        /// Query key that must be present and hold a period name.
        /// </summary>
        private readonly string key_period = "period";

        /// <summary>
        /// Null until ValidateLink parses a period; reading .Value while it is null throws
        /// InvalidOperationException.
        /// </summary>
        private MissingTimePeriod? _period;

        public MissingTimeDeepLink([NotNull] string id = "696990217953648540", IViewManager viewManager = null)
        {
            Id = id;
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }

        public string Id { get; }

        public async Task Invoke(DeepLink link)
        {
            // The month range is the fallback, used for month and for any value the switch does
            // not handle.
            var todayPeriod = DatePeriodHelper.GetCurrentMonth();
            var fromDate = todayPeriod.FromDate;
            var toDate = todayPeriod.ToDate;

            switch (_period)
            {
                case MissingTimePeriod.week:
                    // The week's bounds depend on the first-day-of-week setting from
                    // IPropertyService.
                    var thisWeek = DatePeriodHelper.GetCurrentWeek(Factory.Resolve<IPropertyService>().DayOfWeekFormat());
                    fromDate = thisWeek.FromDate;
                    toDate = thisWeek.ToDate;
                    break;
                case MissingTimePeriod.yesterday:
                    // Yesterday is a one-day range: both bounds are the previous day at midnight.
                    fromDate = DateTime.Today.AddDays(-1);
                    toDate = DateTime.Today.AddDays(-1);
                    break;
                default:
                    break;
            }            

            // ToPeriodMode gives Week for yesterday too, so that one-day range is shown in Week
            // mode.
            await _viewManager.ShowCustomCalendarView(fromDate, toDate, ToPeriodMode(_period.Value), true, "Missing Time");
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

            var queryParameters = link.Link.Query.GetQueryParametersAndValues();
            if (!queryParameters.ContainsKey(key_period))
            {
                return Task.FromResult(false);
            }

            // Enum.TryParse without an ignoreCase argument is case-sensitive, so "week" parses and
            // "Week" does not.
            if (!Enum.TryParse(queryParameters[key_period], out MissingTimePeriod period))
            {
                return Task.FromResult(false);
            }

            _period = period;

            return Task.FromResult(true);
        }

        private PeriodMode ToPeriodMode(MissingTimePeriod period)
        {
            // Only month maps to Month; week, yesterday and any other value map to Week.
            return period == MissingTimePeriod.month ? PeriodMode.Month : PeriodMode.Week;
        }
    }
}
