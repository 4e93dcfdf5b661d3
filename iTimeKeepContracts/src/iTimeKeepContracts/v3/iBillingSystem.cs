/*
 * Declares the asynchronous operations of a billing-system connector. Every member takes a
 * BillingSystemServiceRequest wrapping its payload and returns a Task of ServiceResponse wrapping
 * its result. It groups time entry reads and writes (single and batched), matter lookup and
 * constraints, selection lists, statistics, users, import and release of time, and budget queries.
 * Unlike the other service contracts here, it does not extend iTimeKeepAPI, so it declares its own
 * GetVersion and Test against the billing request wrapper.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3.Livestream;

namespace iTimeKeepContracts.v3
{
    public interface iBillingSystem
    {
        /// <summary>
        /// Empty is the payload for calls that need no input beyond the request wrapper itself.
        /// </summary>
        Task<ServiceResponse<VersionInformation>> GetVersion(BillingSystemServiceRequest<Empty> request);
        Task<ServiceResponse<TestBatteryResults>> Test(BillingSystemServiceRequest<TestBattery> testInfo);

        Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntries(BillingSystemServiceRequest<BillingSystemRequest_GetTimeEntries> request);
        /// <summary>
        /// Looks up entries by a list of local ids but returns the same Response_GetTimeEntries
        /// shape as GetTimeEntries, so callers can handle both results alike.
        /// </summary>
        Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntriesById(BillingSystemServiceRequest<BillingSystemRequest_GetTimeEntriesById> forTheseLocalTimeEntryIds);
        Task<ServiceResponse<TimeEntry>> AddTimeEntry(BillingSystemServiceRequest<TimeEntry> entry);
        Task<ServiceResponse<TimeEntry>> DeleteTimeEntry(BillingSystemServiceRequest<TimeEntry> entry);
        Task<ServiceResponse<Response_TimeEntryChange>> UpdateTimeEntry(BillingSystemServiceRequest<TimeEntry> entry);

        /// <summary>
        /// Batch variants take a List of TimeEntry. Adds and deletes return a TimeBatchItem list,
        /// while UpdateTimeEntryBatch returns Response_TimeEntryChange items, mirroring the single
        /// UpdateTimeEntry.
        /// </summary>
        Task<ServiceResponse<List<TimeBatchItem>>> AddTimeEntryBatch(BillingSystemServiceRequest<List<TimeEntry>> entries);
        Task<ServiceResponse<List<TimeBatchItem>>> DeleteTimeEntryBatch(BillingSystemServiceRequest<List<TimeEntry>> entries);
        Task<ServiceResponse<List<Response_TimeEntryChange>>> UpdateTimeEntryBatch(BillingSystemServiceRequest<List<TimeEntry>> entries);

        /// <summary>
        /// Takes a list of RecentMatterInfo as its payload, whereas the iTimeEntryManagement
        /// counterpart takes Empty.
        /// </summary>
        Task<ServiceResponse<List<Matter>>> GetMatterSuggestions(BillingSystemServiceRequest<List<RecentMatterInfo>> recentCloudMatters);
        Task<ServiceResponse<List<Matter>>> SearchMatters(BillingSystemServiceRequest<Request_Search> searchText);
        Task<ServiceResponse<List<Matter>>> GetMattersInformation(BillingSystemServiceRequest<List<string>> forTheseMatterIds);
        /// <summary>
        /// Has the same signature as GetMattersInformation; only the name separates the two, so an
        /// implementation must route them by method, not by payload.
        /// </summary>
        Task<ServiceResponse<List<Matter>>> GetMattersInformation_Admin(BillingSystemServiceRequest<List<string>> forTheseMatterIds);
        Task<ServiceResponse<List<MatterConstraints>>> GetMatterConstraints(BillingSystemServiceRequest<List<string>> forTheseMatterIds);
        /// <summary>
        /// The payload is a string-to-string Dictionary instead of the List of ids used by
        /// GetMatterConstraints.
        /// </summary>
        Task<ServiceResponse<List<MatterConstraints>>> GetMatterConstraints_ByDate(BillingSystemServiceRequest<Dictionary<string, string>> forTheseMatterIds);

        Task<ServiceResponse<GlobalInformation>> GetGlobalInformation(BillingSystemServiceRequest<Empty> request);
        Task<ServiceResponse<List<SelectionListItems>>> GetSelectionListsItems(BillingSystemServiceRequest<List<string>> forTheseSelectionListIds);
        Task<ServiceResponse<SelectionListItems>> GetDependentSelectionListItems(BillingSystemServiceRequest<Request_GetDependentSelectionListItems> request);

        Task<ServiceResponse<WorkStats>> GetWorkStats(BillingSystemServiceRequest<TimePeriod> forThisPeriod);
        Task<ServiceResponse<WorkStats_ByMatter>> GetWorkStats_ByMatter(BillingSystemServiceRequest<TimePeriod> forThisPeriod);
        Task<ServiceResponse<SystemInformation>> GetBillingSystemInformation(BillingSystemServiceRequest<Empty> request);

        Task<ServiceResponse<List<LocalUserInformation>>> SearchUsers(BillingSystemServiceRequest<Request_Search> request);
        Task<ServiceResponse<List<LocalUserInformation>>> GetUsersInformation(BillingSystemServiceRequest<List<string>> forTheseLocalUserIds);

        Task<ServiceResponse<List<LookupValue>>> GetLookupValues(BillingSystemServiceRequest<Empty> request);
        Task<ServiceResponse<string>> GetBillingSystemAvailability(BillingSystemServiceRequest<Empty> request);
        Task<ServiceResponse<bool>> CheckForTimeReadyToImport(BillingSystemServiceRequest<Empty> request);


        /// <summary>
        /// Both take a TimePeriod and return a string. ReleaseTime_byId below works from a list of
        /// timecard id strings instead of a period.
        /// </summary>
        Task<ServiceResponse<string>> GenerateImportFile(BillingSystemServiceRequest<TimePeriod> forThisPeriod);
        Task<ServiceResponse<string>> ReleaseTime(BillingSystemServiceRequest<TimePeriod> forThisPeriod);

        Task<ServiceResponse<List<Matter>>> SearchRecentMattersByContact(BillingSystemServiceRequest<string> searchText);

        Task<ServiceResponse<List<SelectionListItem>>> TranslateCodes(BillingSystemServiceRequest<List<UntranslatedCode>> forTheseCodes);
        Task<ServiceResponse<List<LiveStreamLogEntry>>> GetLivestreamLog(BillingSystemServiceRequest<Empty> request);
        Task<ServiceResponse<List<BudgetItem>>> GetApplicableBudgetItems(BillingSystemServiceRequest<TimeEntry> request);
        /// <summary>
        /// Fees and hours share the BudgetCriteria payload, and each returns a single decimal.
        /// </summary>
        Task<ServiceResponse<decimal>> GetCurrentBudgetFees(BillingSystemServiceRequest<BudgetCriteria> request);
        Task<ServiceResponse<decimal>> GetCurrentBudgetHours(BillingSystemServiceRequest<BudgetCriteria> request);
        Task<ServiceResponse<String>> ReleaseTime_byId(BillingSystemServiceRequest<List<string>> forTheseTimecards);
        /// <summary>
        /// Returns a string-to-string Dictionary of values for the one TimeEntry passed in.
        /// </summary>
        Task<ServiceResponse<Dictionary<string, string >>> GetAdditionalTimecardInfo(BillingSystemServiceRequest<TimeEntry> entry);
    }
}
