/*
 * Fetches work statistics and calendar row preferences from the web API and turns them into app
 * models, and keeps a per-date stats dictionary that outside callers clear or prune.
 * GetWorkStatsPeriod turns a date range into an API period and converts the response, returning
 * null when the call fails. GetWorkStatsOrdered loads calendar preferences and maps up to six of
 * them onto display rows. The first row layout built from a non-empty preference list is kept in a
 * field and reused by later calls. The InvalidateData overloads all end in removing a single date
 * key, while InvalidateAllData empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3.Models;
using iTimeKeep;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class CalendarService : ICalendarService
    {
        /// <summary>
        /// Stats keyed by date. Removal matches the exact DateTime value, time of day included, so
        /// a date with a time part will not remove a midnight key.
        /// </summary>
        private Dictionary<DateTime, WorkStatModel> DailyStats { get; } = new Dictionary<DateTime, WorkStatModel>();

        private readonly IPropertyService _propertyService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        /// <summary>
        /// Set on the first build from a non-empty preference list. From then on it is returned
        /// without reading newer preferences.
        /// </summary>
        private WorkStatsOrder _workStatsOrder;

        /// <summary>
        /// Only these three change types clear the entry's work date from DailyStats; any other
        /// change type leaves the cache as it is.
        /// </summary>
        private readonly List<TimecardCollection.TimeEntryChangeType> ChangeTypesToInvalidateWorkDate = new List<TimecardCollection.TimeEntryChangeType>()
        {
            TimecardCollection.TimeEntryChangeType.MatterId,
            TimecardCollection.TimeEntryChangeType.WorkHours,
            TimecardCollection.TimeEntryChangeType.Status
        };

        /// <summary>
        /// An argument left null is resolved from Factory, so the parameterless call uses the
        /// registered services.
        /// </summary>
        public CalendarService(IAlvatiaWebApiService alvatiaWebApiService = null, IPropertyService propertyService = null)
        {
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
        }

        public async Task<IEnumerable<WorkStatModel>> GetWorkStatsPeriod(DateTime fromDate, DateTime toDate, string periodType)
        {
            // The period sent ends the day after the last day wanted (the stats read its ToDate as
            // excluded), capped at tomorrow: with today 10 June, a toDate of 30 June becomes 11 June
            // and one of 31 May becomes 1 June.
            var toDateAux = DateTime.Today > toDate ? toDate.AddDays(1) : DateTime.Today.AddDays(1);

            var timePeriod = new TimePeriod() { FromDate = iTimeKeepUtils.FormatDateOnly(fromDate), ToDate = iTimeKeepUtils.FormatDateOnly(toDateAux) };
            var apiResponse = await _alvatiaWebApiService.GetWorkStats(timePeriod);
            // Callers must handle a null result when the API reports an error.
            if (iTimeKeepUtils.IsError(apiResponse.Status))
                return null;

            // The property setting is passed to the conversion as a flag, so the models depend on
            // whether released and unreleased time are shown.
            var tmp = apiResponse.Response.ToWorkStatModel(_propertyService.DisplayReleasedUnreleasedTime());
            
           return  tmp;
        }

        public async Task<WorkStatsOrder> GetWorkStatsOrdered()
        {
            var apiResponse = await _alvatiaWebApiService.GetCalendarPreferences();
            // An API error gives the default layout, and no cached layout is stored in that case.
            if (iTimeKeepUtils.IsError(apiResponse.Status))
                return WorkStatsOrder.Default();

            return ToWorkStatsOrder(apiResponse.Response);
        }

        private WorkStatsOrder ToWorkStatsOrder(List<CalendarItemStatus> calendarPreferences)
        {
            // This check runs before the cache check, so an empty list gives the default layout
            // even when a layout was cached earlier.
            if (calendarPreferences.Count == 0)
            {
                //no preferences added: fallback to default
                return WorkStatsOrder.Default();
            }

            if (_workStatsOrder != null)
            {
                //If calendar preferences have already been loaded, use them.
                return _workStatsOrder;
            }

            // Removes "total" entries, in any letter case, from the list that was passed in,
            // changing the response list itself.
            calendarPreferences.RemoveAll(x => x.FieldId.ToLower() == "total");
            var prefered = calendarPreferences.OrderBy(x => x.SortOrder).ToList();


            // The first six preferences by SortOrder fill rows 1 to 6 and any beyond six are
            // ignored. For example, billable (SortOrder 1) and draft (SortOrder 2) give Row1
            // Billable and Row2 Draft, with rows 3 to 6 null. A disabled or unknown entry still
            // takes its slot but gives a null row.
            _workStatsOrder = new WorkStatsOrder
            {
                Row1FieldType = prefered.Count <= 0 ? null : ToFieldType(prefered.ElementAt(0)),
                Row2FieldType = prefered.Count <= 1 ? null : ToFieldType(prefered.ElementAt(1)),
                Row3FieldType = prefered.Count <= 2 ? null : ToFieldType(prefered.ElementAt(2)),
                Row4FieldType = prefered.Count <= 3 ? null : ToFieldType(prefered.ElementAt(3)),
                Row5FieldType = prefered.Count <= 4 ? null : ToFieldType(prefered.ElementAt(4)),
                Row6FieldType = prefered.Count <= 5 ? null : ToFieldType(prefered.ElementAt(5)),
            };

            return _workStatsOrder;
        }

        /// <summary>
        /// Returns null for disabled items and for any FieldId not listed below. Matching ignores
        /// letter case.
        /// </summary>
        private FieldType? ToFieldType(CalendarItemStatus item)
        {
            if (item.Disabled) return null;

            switch (item.FieldId.ToLower())
            {
                // "released" maps to Committed and "unreleased" to Uncommitted.
                case "released":
                    return FieldType.Committed;
                case "unreleased":
                    return FieldType.Uncommitted;
                case "billable":
                    return FieldType.Billable;
                case "non-billable":
                    return FieldType.NonBillable;
                case "draft":
                    return FieldType.Draft;
                case "errors":
                    return FieldType.Errors;
            }
            return null;
        }
        public void InvalidateAllData()
        {
            DailyStats.Clear();
        }

        /// <summary>
        /// Both keys are checked, so a change that carries an old and a new work date clears both
        /// days. Each value is cast to DateTime, and a value of another type throws.
        /// </summary>
        public void InvalidateData(Dictionary<string, object> info)
        {
            if (info.ContainsKey("WorkDate"))
            {
                InvalidateData((DateTime)info["WorkDate"]);
            }

            if (info.ContainsKey("WorkDate_Old"))
            {
                InvalidateData((DateTime)info["WorkDate_Old"]);
            }
        }

        public void InvalidateData(TimeEntryModel theEntry, TimecardCollection.TimeEntryChangeType changeType)
        {
            if (ChangeTypesToInvalidateWorkDate.Contains(changeType))
            {
                InvalidateData(theEntry.WorkDateAsDate);
            }
        }

        /// <summary>
        /// Removing a date that is not present does nothing and does not throw.
        /// </summary>
        private void InvalidateData(DateTime date)
        {
            DailyStats.Remove(date);
        }
    }
}
