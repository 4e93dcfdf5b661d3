/*
 * Loads time entries for date periods into a TimecardCollection and holds the current timer id.
 */
using System;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface ITimeCardManager
    {
        TimecardCollection TimeEntries { get; }

        /// <summary>
        /// forceReloadFromServer defaults to false, and the result is a GenericError.
        /// </summary>
        Task<GenericError> LoadPeriod(DateTime fromDate, DateTime toDate, bool forceReloadFromServer = false);

        bool IsPeriodLoaded(DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Takes the number of earlier days to load as an int.
        /// </summary>
        Task<GenericError> LoadEarlierDays(int thisManyDays);

        PeriodInfo FindLoadedPeriod();

        string CurrentTimerId { get; set; }

        void SaveTimeCardDefaults(TimeEntryModel basedOnThisEntry);
    }
}
