/*
 * Relates an entry's start and end times to its decimal work hours, including checks for whether
 * start-end can apply and whether work hours may change.
 */
using System;
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels.Services.StartEndTimeEntry
{
    public interface IStartEndTimeEntryService
    {
        /// <summary>
        /// Both times are nullable DateTime values.
        /// </summary>
        bool CanExecuteStartEnd(DateTime? startTime, DateTime? endTime, decimal workHours);

        Task<TimeSpan> CalculateStartEnd(TimeEntryModel timeEntryModel);

        Task<TimeSpan> ChangeWorkHours(TimeEntryModel timeEntryModel, decimal workHoursChanged);

        Task<bool> IsChangeWorkHoursAllowed(TimeEntryModel timeEntryModel, decimal workHoursChanged);
    }
}
