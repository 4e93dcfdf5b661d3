/*
 * Pins or unpins a time entry, each call returning a bool result.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IPinTimerEntryService
    {
        Task<bool> Pin(TimeEntryModel timeEntryModel);
        Task<bool> UnPin(TimeEntryModel timeEntryModel);
    }
}
