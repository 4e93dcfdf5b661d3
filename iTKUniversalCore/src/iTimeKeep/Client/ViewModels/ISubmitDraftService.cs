/*
 * Submits a time entry, and executeInBackground defaults to true here.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface ISubmitDraftService
    {
        Task<TimeEntryModel> Submit(TimeEntryModel timeEntry, bool executeInBackground = true);
    }
}
