/*
 * Deletes a batch of time entries and returns an integer result.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Delete
{
    public interface IBulkDeleteService
    {
        Task<int> BulkDelete(IEnumerable<TimeEntryModel> entries);
    }
}
