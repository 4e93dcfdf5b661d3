/*
 * Manages timers and timer templates: fetching timers in a date range, deleting, creating,
 * updating and deleting templates, reordering, pinning by id, and creating a paused timer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface ITimerService
    {
        Task<IEnumerable<TimeEntryModel>> GetTimers(DateTime fromDate, DateTime toTime);

        Task DeleteTimer(string timerId);

        Task<TimeEntryModel> CreateTimerTemplate(TimeEntryModel timer);

        /// <summary>
        /// Takes the new order as a list of strings.
        /// </summary>
        Task UpdateOrderTimer(List<string> timeOrders);

        Task<TimeEntryModel> UpdateTemplate(TimeEntryModel timer);

        Task DeleteTemplate(TimeEntryModel timer);

        Task PinTimer(string timerId);

        Task UnPinTimer(string timerId);

        Task<TimeEntryModel> CreatePausedTimer(TimeEntryModel timeEntryModel);
    }
}
