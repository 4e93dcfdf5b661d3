/*
 * Resets the timers of a batch of entries and returns an integer result.
 */
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using System.Collections.Generic;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IBulkResetTimersService
    {
        Task<int> ResetTimers(IEnumerable<TimeEntryModel> entries);
    }
}
