using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeep.Client;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Work statistics of the calendar views, kept until the time entries change.
    /// </summary>
    public interface ICalendarService
    {
        Task<IEnumerable<WorkStatModel>> GetWorkStatsPeriod(DateTime fromDate, DateTime toDate, string periodType);
        Task<WorkStatsOrder> GetWorkStatsOrdered();
        void InvalidateAllData();
        void InvalidateData(Dictionary<string, object> info);
        void InvalidateData(TimeEntryModel theEntry, TimecardCollection.TimeEntryChangeType changeType);
    }
}
