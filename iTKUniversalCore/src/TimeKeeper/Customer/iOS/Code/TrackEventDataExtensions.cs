/*
 * Adds figures about the time entries held by the timecard manager to a telemetry event. Entries
 * are split into today's entries and older ones, and the event also gets the number of loaded
 * timecards and matters and the days covered by the loaded period. AddJITStatsToEvent resolves its
 * services through Factory and wraps each set of entries in a private helper that filters on
 * status strings. It adds each figure with AddProperty and returns the same event so calls can be
 * chained. AddPurchaseStatsToEvent adds lifetime totals only when they are non-zero.
 */
namespace TimeKeeper.Customer.iOS.Code
{
    using iTimeKeep.Client;
    using iTimeKeep.Client.Services;
    using iTimeKeep.Client.ViewModels;
    using iTimeKeepContracts.v3;
    using iTK_UniversalCore;
    using iTK_UniversalCore.Code;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TrackEventDataExtensions
    {
        public static TelemetryEventData AddJITStatsToEvent(this TelemetryEventData eventData)
        {
            var timecardService = Factory.Resolve<ITimeCardManager>();

            var today = DateTime.Now.Date;
            var todayCollection = timecardService.TimeEntries.GetWorkDateCollection(today);
            // If today's collection is null or not fully loaded, no Today_ property is added, so
            // those keys are missing from the event rather than reported as zero.
            if (todayCollection != null && todayCollection.IsFullTimecardDataLoaded)
            {
                var todayEnumerator = new TimecardCollectionEnumeratorHelper(todayCollection);
                // Today's date is formatted and parsed back, so the property holds a date-only
                // value.
                eventData.AddProperty("Today_Date", iTimeKeepUtils.ParseDateOnlyString(iTimeKeepUtils.FormatDateOnly(today)));
                // Saved hours sum WorkHoursForDailyTotal, while the incomplete and error totals
                // below sum WorkHours.
                eventData.AddProperty("Today_SavedHours", todayEnumerator.SAVED().Sum(t => t.WorkHoursForDailyTotal));
                eventData.AddProperty("Today_SavedTimecards", todayEnumerator.SAVED().Count());
                eventData.AddProperty("Today_IncompleteHours", todayEnumerator.INCOMPLETE().Sum(t => t.WorkHours));
                eventData.AddProperty("Today_IncompleteTimecards", todayEnumerator.INCOMPLETE().Count());
                eventData.AddProperty("Today_ErrorHours", todayEnumerator.ERROR().Sum(t => t.WorkHours));
                eventData.AddProperty("Today_ErrorTimecards", todayEnumerator.ERROR().Count());
                eventData.AddProperty("Today_TimerTimecards", todayEnumerator.TIMERMODE().Count());
            }

            // Older means a work date strictly before today, so entries dated after today fall
            // into neither group. These figures are added even when today's collection is not
            // loaded.
            var olderCollection = new TimecardCollectionEnumeratorHelper(timecardService.TimeEntries.Where(s => s.WorkDateAsDate < today));
            eventData.AddProperty("Older_IncompleteHours", olderCollection.INCOMPLETE().Sum(t => t.WorkHours));
            eventData.AddProperty("Older_IncompleteTimecards", olderCollection.INCOMPLETE().Count());
            eventData.AddProperty("Older_ErrorHours", olderCollection.ERROR().Sum(t => t.WorkHours));
            eventData.AddProperty("Older_ErrorTimecards", olderCollection.ERROR().Count());
            eventData.AddProperty("Older_TimerTimecards", olderCollection.TIMERMODE().Count());

            eventData.AddProperty("App_TimecardsLoaded", timecardService.TimeEntries.Count());
            var matterService = Factory.Resolve<IMatterService>();
            eventData.AddProperty("App_MattersLoaded", matterService.Matters.Count());

            var period = timecardService.FindLoadedPeriod();
            // If the loaded period starts 14 days before today, loadedDays is 14; with no period,
            // the property is not added at all.
            var loadedDays = period == null ? 0 : (today - period.FromDate).Days;
            if (period != null)
                eventData.AddProperty("App_PeriodDaysLoaded", loadedDays);

            return eventData;
        }

        /// <summary>
        /// Each method filters Source afresh, so every Sum or Count enumerates it again. SAVED
        /// takes any status other than Draft or SaveError, including null. TIMERMODE ignores
        /// status, so a timer entry is also counted in one of the other groups.
        /// </summary>
        private class TimecardCollectionEnumeratorHelper
        {
            private IEnumerable<TimeEntryModel> Source;

            public TimecardCollectionEnumeratorHelper(IEnumerable<TimeEntryModel> source)
            {
                Source = source;
            }
            public IEnumerable<TimeEntryModel> SAVED()
            {
                return Source.Where(s => s.Status != "Draft" && s.Status != "SaveError");
            }
            public IEnumerable<TimeEntryModel> INCOMPLETE()
            {
                return Source.Where(s => s.Status == "Draft");
            }
            public IEnumerable<TimeEntryModel> ERROR()
            {
                return Source.Where(s => s.Status == "SaveError");
            }
            public IEnumerable<TimeEntryModel> TIMERMODE()
            {
                return Source.Where(s => s.IsInTimerMode);
            }
        }

        public static TelemetryEventData AddPurchaseStatsToEvent(this TelemetryEventData eventData, int timecards, decimal hours)
        {
            // A zero count or zero hours leaves the property off the event, while negative values
            // are still added.
            if (timecards != 0)
                eventData.AddProperty("LTV_Timecards", timecards);
            if (hours != decimal.Zero)
                eventData.AddProperty("LTV_Hours", hours);

            return eventData;
        }

    }
}
