/*
 * Declares the filter state of the time-card lists. The selections are read through get-only
 * properties and changed through the Set methods, IncludeMatter and ClearAllFilters.
 * MeetsFilterCriteria tests one entry against them.
 */
using System.Collections.Generic;
using iTimeKeep.Client;

namespace iTK_UniversalCore
{
    /// <summary>
    /// The filters of the time-card lists.
    /// </summary>
    public interface IFilterTimeCardsService
    {
        List<string> FilterTimeCardStatuses { get; }
        List<string> FilterTimePeriods { get; }
        List<string> FilterMatters { get; }
        List<Severity> OcgViolationToFilter { get; }
        string TimeCardStatusSelected { get; }
        string TimePeriodSelected { get; }
        string FilterText { get; }
        double LatestMatterFilterAveragePosition { get; set; }
        void SetTextFilter(string text);
        void SetTimeCardStatusFilter(string status);
        void SetTimePeriodFilter(string timePeriod);
        bool IsFilterActive();
        void ClearAllFilters();
        void IncludeMatter(string matterId);
        bool MeetsFilterCriteria(TimeEntryModel theEntry);
    }
}
