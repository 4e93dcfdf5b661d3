/*
 * Fetches timekeeping scores and work statistics from the web API service and keeps them in two
 * in-memory lists. Score lookups go through RequestStats, which checks the cache by start date and
 * period before calling the API, and RequestStatsFor pairs a period with the one before it. Work
 * stats are loaded by date range, extended when either endpoint date is missing, and then filtered
 * to the requested range. Both private request helpers turn an error status into ApiCallException.
 * Dispose empties both lists, so later calls fetch again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Caches scores per start date and period, and work stats per date, until Dispose.
    /// </summary>
    public class TimekeepingStatsService : ITimekeepingStatsService, IDisposable
    {
        /// <summary>
        /// Each dependency left null is resolved from Factory, and both caches start empty.
        /// </summary>
        public TimekeepingStatsService(
            IAlvatiaWebApiService? alvatiaWebApiService = null,
            ITelemetry? telemetry = null,
            IPropertyService? propertyService = null)
        {
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _cache = new List<TimeScoreModel>();
            _workCache = new List<WorkStatModel>();
        }
        
        private readonly IPropertyService _propertyService;
        private readonly ITelemetry _telemetry;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        /// <summary>
        /// This is not readonly because Dispose and RequestStats replace the list.
        /// </summary>
        private List<TimeScoreModel> _cache;
        private List<WorkStatModel> _workCache;

        /// <summary>
        /// Unlike the other public methods, this one catches every exception, reports it to
        /// telemetry and returns "-" instead of throwing.
        /// </summary>
        public async Task<string> RequestTimeScoreForToday()
        {
            try
            {
                var today = DatePeriodHelper.Today();
                // The week starts on the first day given by DayOfWeekFormat. The call goes to
                // RequestTimekeepingStats directly, so it neither reads nor fills the score cache.
                TimekeepingStats2 stats = await RequestTimekeepingStats(DatePeriodHelper.GetCurrentWeek(_propertyService.DayOfWeekFormat()).FromDate, PeriodMode.Week);
                // Picks the score whose date range contains today from the current week; a missing
                // score or any failure yields "-".
                var score = stats.ToTimeScoreModel(PeriodMode.Week).TimeScoreItems.FirstOrDefault(x => today >= x.DateFrom && today <= x.DateTo)
                    ?.ScoreInfo.TimeScore;
                return string.IsNullOrEmpty(score) ? "-" : score;
            }
            catch (Exception e)
            {
                _telemetry.TrackException(e);
                return "-";
            }
        }
        
        /// <summary>
        /// An error status becomes ApiCallException, which RequestStats and RequestStatsFor let
        /// propagate to their callers.
        /// </summary>
        private async Task<TimekeepingStats2> RequestTimekeepingStats(DateTime startDate, PeriodMode period)
        {
            ServiceResponse<TimekeepingStats2> response = await _alvatiaWebApiService.GetTimekeepingStats2(startDate, period);
            if (iTimeKeepUtils.IsError(response.Status))
                throw new ApiCallException(response.Status);
            return response.Response;
        }
        
        private async Task<WorkStats> RequestWorkStats(TimePeriod timePeriod)
        {
            ServiceResponse<WorkStats> response = await _alvatiaWebApiService.GetWorkStats(timePeriod);
            if (iTimeKeepUtils.IsError(response.Status))
                throw new ApiCallException(response.Status);
            return response.Response;
        }
        
        /// <summary>
        /// Also fetches the prior period of the same length for comparison; other period values
        /// leave Previous as an empty model.
        /// </summary>
        public async Task<TimeScore> RequestStatsFor(DateTime from, PeriodMode period)
        {
            // The current period is fetched first, so if it throws, no request is made for the
            // previous period.
            TimeScoreModel current = await RequestStats(from, period);
            var previous = new TimeScoreModel();
            switch (period)
            {
                case PeriodMode.Week:
                    // Each previous-period request goes through RequestStats, so it is cached
                    // under its own start date.
                    previous = await RequestStats(from.AddDays(-7), period);
                    break;
                case PeriodMode.Month:
                    // AddMonths clamps to the month's length, so a start on the 31st becomes the
                    // 30th in a 30-day month, and that shifted date is the cache key.
                    previous = await RequestStats(from.AddMonths(-1), period);
                    break;
                case PeriodMode.Year:
                    previous = await RequestStats(from.AddYears(-1), period);
                    break;
            }

            return new TimeScore
            {
                Current = current,
                Previous = previous
            };
        }
        
        /// <summary>
        /// Cache hits need the exact same from value, including its time part.
        /// </summary>
        private async Task<TimeScoreModel> RequestStats(DateTime from, PeriodMode period)
        {
            if (_cache.IsNullOrEmpty())
                _cache = new List<TimeScoreModel>();

            // The first match wins, with exact equality on both the date and the period.
            TimeScoreModel? result = _cache.FirstOrDefault(x => x.DateFrom == from && x.Period == period);
            if (result != null)
                return result;

            TimekeepingStats2 stats2 = await RequestTimekeepingStats(from, period);
            result = stats2.ToTimeScoreModel(period);
            // Entries are never evicted, so the list grows until Dispose.
            _cache.Add(result);

            return result;
        }
        
        public async Task<List<WorkStatModel>> RequestWorkStatsFor(DateTime from, DateTime to)
        {
            // The method returns to its caller before any work, and the rest runs as a
            // continuation.
            await Task.Yield();
            
            // The first load widens the range by seven days on each side, so nearby requests can
            // hit the cache.
            if (_workCache.IsNullOrEmpty())
            {
                WorkStats all = await RequestWorkStats(new TimePeriod
                {
                    FromDate = iTimeKeepUtils.FormatDateOnly(from.AddDays(-7)),
                    ToDate = iTimeKeepUtils.FormatDateOnly(to.AddDays(7))
                });
                // DisplayReleasedUnreleasedTime is read at load time, so a later change to it does
                // not alter items already cached.
                _workCache.AddRange(all.ToWorkStatModel(_propertyService.DisplayReleasedUnreleasedTime()));
            }

            // This set of cached dates serves both the endpoint check and the duplicate filter
            // below.
            var dates = new HashSet<DateTime>(_workCache.Select(x => x.Date));
            // Only the two endpoint dates are checked; gaps inside the range are not detected.
            if (!dates.Contains(from) || !dates.Contains(to))
            {
                // The fetch runs from the from date to one day past the to date, while the first
                // load used seven days on each side.
                WorkStats news = await RequestWorkStats(new TimePeriod
                {
                    FromDate = iTimeKeepUtils.FormatDateOnly(from),
                    ToDate = iTimeKeepUtils.FormatDateOnly(to.AddDays(1))
                });
                // Dates already cached are skipped to avoid duplicates.
                IEnumerable<WorkStatModel> missing = news.ToWorkStatModel(_propertyService.DisplayReleasedUnreleasedTime()).Where(x => !dates.Contains(x.Date));
                _workCache.AddRange(missing);
            }

            // Both endpoints are included, and a new list is built from the whole cache on each
            // call.
            return _workCache.Where(x => x.Date >= from && x.Date <= to).ToList();
        }

        /// <summary>
        /// Dispose swaps in empty lists rather than null, so the service stays usable and simply
        /// fetches again.
        /// </summary>
        public void Dispose()
        {
            _cache = new List<TimeScoreModel>();
            _workCache = new List<WorkStatModel>();
        }
    }
}
