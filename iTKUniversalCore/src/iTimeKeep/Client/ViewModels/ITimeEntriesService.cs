/*
 * Declares time entry loading by date range and type, timer start and stop, and entry creation and
 * submission, and the service is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Values run Calendar 0, Worked 1, Errors 2, Incomplete 3 and UnreleasedTime 4, and TotalTime
    /// = Worked gives TotalTime the value 1, so TotalTime compares equal to Worked.
    /// </summary>
    public enum TimeEntryType
    {
        Calendar,
        Worked,
        Errors,
        Incomplete,
        UnreleasedTime,
        TotalTime = Worked
    }

    public interface ITimeEntriesService : IDisposable
    {
        Task<ServiceResponse<IEnumerable<TimeEntryModel>>> LoadTimeEntries(DateTime from, DateTime to, TimeEntryType type);

        Task StartTimer(TimeEntryModel timeEntry);

        Task AddTimeEntryAndStartTimer(TimeEntryModel timeEntryModel);

        Task StopTimer(TimeEntryModel timeEntry);

        TimeEntryModel CreateTimeEntryModel(DateTime? date, string createdFrom, bool createEmptyTimeCard = false);

        Task<TimeEntryModel> CreateQuickTimer(DateTime? date = null);

        Task<TimeEntryModel> Submit(TimeEntryModel theTimeEntry);

        /// <summary>
        /// executeInBackground defaults to false.
        /// </summary>
        Task<TimeEntryModel> AddTimeEntryOrSubmit(TimeEntryModel timeEntryModel, bool executeInBackground = false);

        Task<TimeEntryModel> AddOrUpdateRunningTimeEntryFromOffline(TimeEntryModel timeEntryModel);
    }
}
