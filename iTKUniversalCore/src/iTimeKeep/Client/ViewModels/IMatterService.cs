/*
 * Declares the matter service, which covers suggestions, string-keyed stores of matters,
 * constraints and smart selection lists, validation of an entry against matter constraints, and
 * creating, updating and deleting temporary matters through an ISyncManager.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public interface IMatterService
    {
        List<SearcheableMatter> GetMatterSuggestions(bool excludeTemporaryMatters = false);

        void SetTopMatterSuggestion(string matterId);

        string PeekTopSuggestion();

        Task<GenericError> InitializeMatterSuggestions();

        void Clear();

        /// <summary>
        /// Matters, MatterConstraints and SmartSelectionLists are get-only, so callers can change
        /// their contents but cannot replace the dictionaries.
        /// </summary>
        CustomConcurrentDictionary<string, Matter> Matters { get; }

        void AddMatterRange(IEnumerable<Matter> matters);

        CustomConcurrentDictionary<string, MatterConstraints> MatterConstraints { get; }

        Task<ServiceResponse<bool>> LoadMatterConstraintsAndSelectionListsAsync(string matterId);

        CustomConcurrentDictionary<string, SmartSelectionList> SmartSelectionLists { get; }

        /// <summary>
        /// validateForceDraft and fromTimer both default to false, matching
        /// IValidateService.ValidateMatterConstraints.
        /// </summary>
        Task<GenericError> ValidateTimeEntryMatterConstraints(TimeEntryModel theTimeEntry, bool validateForceDraft = false, bool fromTimer = false);

        Task<Matter> AddTemporaryMatter(string tempMatterName, ISyncManager syncManager);
        /// <summary>
        /// forceFromServer defaults to false.
        /// </summary>
        Task<IList<SearcheableMatter>> GetTemporaryMatters(bool forceFromServer = false);
        Task<Matter> UpdateTemporaryMatter(Matter originalMatter, string newName, ISyncManager syncManager);
        Task DeleteTemporaryMatter(Matter matter, ISyncManager syncManager);
        Task SetMatterSelectionCodes(TimeEntryModel timeEntryModel);

        Task EnsureMattersAreCached(List<string> matterIds);
    }
}
