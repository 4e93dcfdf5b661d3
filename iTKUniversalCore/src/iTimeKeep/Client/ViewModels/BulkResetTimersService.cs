/*
 * Resets the timer of each given entry one after another, awaiting each reset before starting the
 * next, and returns how many resets finished.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public class BulkResetTimersService : IBulkResetTimersService
    {
        private readonly IResetTimerService _resetTimerService;

        public BulkResetTimersService(
            IResetTimerService resetTimerService = null)
        {
            _resetTimerService = resetTimerService ?? Factory.Resolve<IResetTimerService>();
        }

        public async Task<int> ResetTimers(IEnumerable<TimeEntryModel> entries)
        {
            var reseted = 0;

            foreach (var entry in entries)
            {
                await _resetTimerService.ResetTimer(entry);

                // The count goes up only after the awaited reset returns; an exception ends the
                // loop and reaches the caller, so no partial count is returned.
                reseted++;
            }

            return reseted;
        }
    }
}
