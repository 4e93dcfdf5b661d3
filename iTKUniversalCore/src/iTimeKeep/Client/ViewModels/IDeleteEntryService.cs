/*
 * Deletes one entry and returns a GenericError, and executeInBackground defaults to false.
 */
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IDeleteEntryService
    {
        Task<GenericError> Delete(TimeEntryModel entry, bool executeInBackground = false);
    }
}
