/*
 * Declares timer operations on a TimeEntryModel in two forms: asynchronous ones that return a
 * GenericError, and synchronous ones named as local updates that return nothing.
 */
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;

namespace iTK_UniversalCore.Controllers
{
    public interface ITimerController
    {
        System.Threading.Tasks.Task<iTimeKeepContracts.v3.GenericError> ResetTimerAsync(TimeEntryModel theEntry);

        /// <summary>
        /// This nudge amount is in milliseconds, whereas NudgeTimer in the widget timer service
        /// takes minutes.
        /// </summary>
        System.Threading.Tasks.Task<iTimeKeepContracts.v3.GenericError> NudgeTimerAsync(TimeEntryModel theEntry, int nudgeAmountInMilliseconds);
        
        void StartTimerInLocal(TimeEntryModel timeEntryModel);

        System.Threading.Tasks.Task<iTimeKeepContracts.v3.GenericError> StartTimerAsync(TimeEntryModel theEntry);

        System.Threading.Tasks.Task<iTimeKeepContracts.v3.GenericError> StopTimerAsync(TimeEntryModel theEntry);

        void StopTimerLocally(TimeEntryModel timeEntryModel);

        /// <summary>
        /// Takes the total accumulated time in milliseconds, as an int.
        /// </summary>
        void SetTimerValueLocally(TimeEntryModel theEntry, int totalTimerAccumulatedMilliseconds);
    }
}
