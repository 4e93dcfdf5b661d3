/*
 * Validates a time entry against matter constraints or OCG and returns a TimeEntryModel, and both
 * flags default to false.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public interface IValidateService
    {
        Task<TimeEntryModel> ValidateMatterConstraints(TimeEntryModel theTimeEntry, bool validateForceDraft = false, bool fromTimer = false);

        Task<TimeEntryModel> ValidateOcg(TimeEntryModel theTimeEntry);
    }
}
