/*
 * Duplicates a time entry or a timer, each asynchronously returning a TimeEntryModel.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IDuplicateEntryService
    {
        Task<TimeEntryModel> DuplicateEntry(TimeEntryModel timeEntry);
        Task<TimeEntryModel> DuplicateTimer(TimeEntryModel timeEntry);
    }
}
