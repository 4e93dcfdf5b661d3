/*
 * Import contract extending iTimeKeepAPI. One call takes a lock request and returns a TimeEntry
 * list, and another unlocks with its own request type. Counting returns an int and pushing returns
 * a bool, and both take an Empty payload.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iImportManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<List<TimeEntry>>> LockPendingTimeEntries(ServiceRequest<Request_LockPendingTimeEntries> request);
        Task<ServiceResponse<Empty>> UnlockTimeEntries(ServiceRequest<Request_UnlockTimeEntries> unlockInformation);
        Task<ServiceResponse<int>> CountPendingTimeEntries(ServiceRequest<Empty> request);
        Task<ServiceResponse<bool>> PushPendingTimeEntries(ServiceRequest<Empty> request);
    }
}
