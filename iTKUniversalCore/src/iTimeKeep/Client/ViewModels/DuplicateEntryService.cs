using System;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;

using JetBrains.Annotations;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Used for duplicate a <see cref="TimeEntryModel"/> entry or timer.
    /// </summary>
    public class DuplicateEntryService : IDuplicateEntryService
    {
        private readonly ITimeEntriesService _timeEntriesService;
        private readonly ITimerService _timerService;
        public DuplicateEntryService(
            ITimeEntriesService timeEntriesService = null,            
            ITimerService timerService = null)
        {
            _timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
            _timerService = timerService ?? Factory.Resolve<ITimerService>();
        }

        /// <summary>
        /// Duplicates entry, use duplicate entry template otherwise,
        /// it does not commit (aka submit) the new entry. and returns the entry saved as a draft
        /// </summary>
        /// <param name="timeEntry">Entry to duplicate.</param>
        /// <returns>The entry duplicated as a local copy.</returns>
        [UsedImplicitly]
        public async Task<TimeEntryModel> DuplicateEntry(TimeEntryModel timeEntry)
        {
            // Duplicating a template creates a new timer template instead of a draft entry.
            if (timeEntry.IsTemplate)
            {
                return await DuplicateTemplate(timeEntry);
            }

            var newEntry = timeEntry.DuplicateEntry(true, "MyTimeItemDuplicated");

            // The copy is saved as a draft and not submitted.
            return await _timeEntriesService.AddTimeEntryOrSubmit(newEntry, false); // submit = false
        }

        /// <summary>
        /// Duplicates timer, use duplicate timer template otherwise.
        /// </summary>
        /// <param name="timeEntry">Timer to duplicate.</param>
        /// <returns>The timer duplicated.</returns>
        [UsedImplicitly]
        public Task<TimeEntryModel> DuplicateTimer(TimeEntryModel timeEntry)
        {
            // newEntry is changed here; the template branch below works from
            // timeEntry.
            var newEntry = timeEntry.DuplicateEntry(true, "MyTimeItemDuplicated");

            newEntry.WorkHours = decimal.Zero;
            newEntry.SetTimer(0);
            if(timeEntry.IsTemplate)
            {
                return DuplicateTemplate(timeEntry);
            }
            newEntry.SetTimer(1);
            // The paused timer is created from newEntry, not from the source entry.
            return _timerService.CreatePausedTimer(newEntry);
        }

        private Task<TimeEntryModel> DuplicateTemplate(TimeEntryModel timeEntry)
        {                    
            return _timerService.CreateTimerTemplate(timeEntry);
        }
    }
}
