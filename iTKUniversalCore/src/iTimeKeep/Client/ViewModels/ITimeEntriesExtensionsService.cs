/*
 * Supplies a default time entry model, the running or paused one, and new ones, and saves a
 * modified entry so it can be refreshed in the app.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface ITimeEntriesExtensionsService
    {
        Task<TimeEntryModel> GetDefaultTimeEntryModel();

        Task<TimeEntryModel> GetRunningOrPausedTimeEntryModel();

        Task<TimeEntryModel> AddNewTimeEntry(string timeEntryText);

        Task<TimeEntryModel> AddNewTimeEntry();

        void SaveTimeEntryToRefreshInApp(ModifiedTimeEntryModel timeEntry);
    }
}
