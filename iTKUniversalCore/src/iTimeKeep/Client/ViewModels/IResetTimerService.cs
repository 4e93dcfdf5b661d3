/*
 * Resets the timer of one time entry asynchronously.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IResetTimerService
    {
        Task ResetTimer(TimeEntryModel theEntry);
    }
}
