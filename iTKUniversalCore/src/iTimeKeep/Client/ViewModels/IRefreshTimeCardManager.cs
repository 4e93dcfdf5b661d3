/*
 * Queues refreshes for one timecard at a list of second offsets.
 */
using System.Collections.Generic;

namespace iTimeKeep.Client.ViewModels
{
    public interface IRefreshTimeCardManager
    {
        void InitTimeCardRefreshManager();
        void QueueRefreshForTimecard(string timeEntryId, List<int> secondsFromNow);
    }
}
