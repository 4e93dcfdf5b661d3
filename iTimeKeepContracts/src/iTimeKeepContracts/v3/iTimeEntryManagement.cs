/*
 * Main client-facing time entry contract extending iTimeKeepAPI; every member takes a
 * ServiceRequest wrapping its payload and returns a Task of ServiceResponse. It covers reading,
 * adding, updating, deleting and submitting time entries, along with timers, timer templates,
 * matters, selection lists and statistics. It also handles device registration, delegation between
 * users, the user profile and avatar, lookups, messaging and offline sync. Many calls have an
 * iBillingSystem counterpart with different payloads, so the two cannot be swapped by type alone.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iTimeEntryManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntries(ServiceRequest<Request_GetTimeEntries> request);
        Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntriesById(ServiceRequest<Request_GetTimeEntriesById> forTheseTimeEntryIds);

        /// <summary>
        /// StartTimer takes a full TimerInfo, while ResumeTimer and StopTimer take only a
        /// TimeEntryVersion. Start and resume share Response_StartTimer, and stop returns a
        /// TimerInfo.
        /// </summary>
        Task<ServiceResponse<Response_StartTimer>> StartTimer(ServiceRequest<TimerInfo> request);
        Task<ServiceResponse<Response_StartTimer>> ResumeTimer(ServiceRequest<TimeEntryVersion> request);
        Task<ServiceResponse<TimerInfo>> StopTimer(ServiceRequest<TimeEntryVersion> request);
        Task<ServiceResponse<TimerInfo>> SetTimer(ServiceRequest<TimerInfo> request);
        /// <summary>
        /// Timer history is requested with a single string and restored through
        /// Request_RestoreTimer, which returns a TimerInfo.
        /// </summary>
        Task<ServiceResponse<Response_GetTimerHistory>> GetTimerHistory(ServiceRequest<string> request);
        Task<ServiceResponse<TimerInfo>> RestoreTimerHistory(ServiceRequest<Request_RestoreTimer> request);

        /// <summary>
        /// Add and update go through Request_TimeEntryChange and return Response_TimeEntryChange,
        /// but DeleteTimeEntry below takes and returns a plain TimeEntry.
        /// </summary>
        Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntry(ServiceRequest<Request_TimeEntryChange> entry);
        /// <summary>
        /// Takes a Request_TimeEntryText payload and returns the same change response as
        /// AddTimeEntry.
        /// </summary>
        Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntryFromText(ServiceRequest<Request_TimeEntryText> text);
        Task<ServiceResponse<TimeEntry>> DeleteTimeEntry(ServiceRequest<TimeEntry> entry);
        Task<ServiceResponse<Response_TimeEntryChange>> UpdateTimeEntry(ServiceRequest<Request_TimeEntryChange> entry);
        /// <summary>
        /// Takes a TimeEntryVersion rather than a whole entry and returns a TimeEntry.
        /// </summary>
        Task<ServiceResponse<TimeEntry>> SubmitIncompleteTimeEntry(ServiceRequest<TimeEntryVersion> entry);


        /// <summary>
        /// Takes Empty, unlike the iBillingSystem version, which receives a RecentMatterInfo list.
        /// </summary>
        Task<ServiceResponse<List<Matter>>> GetMatterSuggestions(ServiceRequest<Empty> request);
        Task<ServiceResponse<List<Matter>>> SearchMatters(ServiceRequest<Request_Search> request);
        Task<ServiceResponse<List<Matter>>> GetMattersInformation(ServiceRequest<List<string>> forTheseMatterIds);
        Task<ServiceResponse<List<MatterConstraints>>> GetMatterConstraints(ServiceRequest<List<string>> forTheseMatterIds);
        Task<ServiceResponse<GlobalInformation>> GetGlobalInformation(ServiceRequest<Empty> request);
        Task<ServiceResponse<List<SelectionListItems>>> GetSelectionListsItems(ServiceRequest<List<string>> forTheseSelectionListIds);
        Task<ServiceResponse<SelectionListItems>> GetDependentSelectionListItems(ServiceRequest<Request_GetDependentSelectionListItems> forThisSelection);
        /// <summary>
        /// Start, complete and renew each have their own request type, but renew returns the same
        /// Response_CompleteDeviceRegistration type as complete.
        /// </summary>
        Task<ServiceResponse<Response_StartDeviceRegistration>> StartDeviceRegistration(ServiceRequest<Request_StartDeviceRegistration> request);
        Task<ServiceResponse<Response_CompleteDeviceRegistration>> CompleteDeviceRegistration(ServiceRequest<Request_CompleteDeviceRegistration> request);
        
        Task<ServiceResponse<Response_CompleteDeviceRegistration>> RenewDeviceRegistration(ServiceRequest<Request_RenewDeviceRegistration> request);
        Task<ServiceResponse<Response_OpenSupportTicket>> OpenSupportTicket(ServiceRequest<Request_OpenSupportTicket> request);
        /// <summary>
        /// The statistics calls all take a TimePeriod and differ only in result type: WorkStats,
        /// WorkStats_ByMatter and TimekeepingStats.
        /// </summary>
        Task<ServiceResponse<WorkStats>> GetWorkStats(ServiceRequest<TimePeriod> forThisPeriod);

        Task<ServiceResponse<WorkStats_ByMatter>> GetWorkStats_ByMatter(ServiceRequest<TimePeriod> forThisPeriod);

        Task<ServiceResponse<TimekeepingStats>> GetTimekeepingStats(ServiceRequest<TimePeriod> forThisPeriod);

        Task<ServiceResponse<List<SubscriptionUserProfile>>> GetUserAndSubscriptionInformation(ServiceRequest<Empty> request);

        /// <summary>
        /// Uses Request_ForgotPassword and Response_ForgotPassword, unlike
        /// iUserManagement.ForgotPassword, which takes a plain string and returns
        /// ForgotPassword_Response.
        /// </summary>
        Task<ServiceResponse<Response_ForgotPassword>> ForgotPassword(ServiceRequest<Request_ForgotPassword> userName);

        /// <summary>
        /// Requesting, resolving and revoking delegation each have their own request type, and all
        /// return Empty.
        /// </summary>
        Task<ServiceResponse<Empty>> RequestDelegateAccess(ServiceRequest<Request_RequestDelegateAccess> request);
        Task<ServiceResponse<Empty>> ResolveDelegateRequest(ServiceRequest<Request_ResolveDelegateRequest> request);
        Task<ServiceResponse<Empty>> RevokeDelegateAccess(ServiceRequest<Request_RevokeDelegateAccess> request);

        /// <summary>
        /// Delegates and principals both come back as UserSummary lists; SearchPrincipals takes a
        /// Request_Search.
        /// </summary>
        Task<ServiceResponse<List<UserSummary>>> GetDelegates(ServiceRequest<Empty> request);
        Task<ServiceResponse<List<UserSummary>>> GetPrincipals(ServiceRequest<Empty> request);
        Task<ServiceResponse<List<UserSummary>>> SearchPrincipals(ServiceRequest<Request_Search> searchText);

        Task<ServiceResponse<Response_PendingDelegationRequests>> GetPendingDelegationRequests(ServiceRequest<Empty> request);

        Task<ServiceResponse<UserProfile>> GetUserProfile(ServiceRequest<Empty> request);
        Task<ServiceResponse<Empty>> UpdateUserProfile(ServiceRequest<UserProfile> request);

        /// <summary>
        /// Takes a string lookup kind, whereas the iBillingSystem version takes Empty.
        /// </summary>
        Task<ServiceResponse<List<LookupValue>>> GetLookupValues(ServiceRequest<string> lookupKind);

        Task<ServiceResponse<MessageTransportSettings>> GetMessageReceiverConfigurationForUser(ServiceRequest<Empty> request);

        Task<ServiceResponse<Empty>> PublishUserMessage(ServiceRequest<UserMessage> request);

        Task<ServiceResponse<string>> ReleaseTime(ServiceRequest<TimePeriod> forThisPeriod);

        /// <summary>
        /// Offline sync add and update reuse the same request and response types as AddTimeEntry
        /// and UpdateTimeEntry.
        /// </summary>
        Task<ServiceResponse<Response_TimeEntryChange>> AddSyncOfflineTimeEntry(ServiceRequest<Request_TimeEntryChange> request);
        Task<ServiceResponse<Response_TimeEntryChange>> UpdateSyncOfflineTimeEntry(ServiceRequest<Request_TimeEntryChange> request);
        
        /// <summary>
        /// Upload takes a string payload and returns a string; delete takes Empty.
        /// </summary>
        Task<ServiceResponse<string>> UploadAvatar(ServiceRequest<string> request);
        Task<ServiceResponse<Empty>> DeleteAvatar(ServiceRequest<Empty> request);

        /// <summary>
        /// The element type is written fully qualified from an SDK models namespace outside this
        /// contracts namespace.
        /// </summary>
        Task<ServiceResponse<List<ElvaVik.iTimeKeep.SDK.v3.Models.CalendarItemStatus>>> GetCalendarPreferences(ServiceRequest<Empty> request);
        
        Task<ServiceResponse<Response_ThrivePeriodGoal>> GetThriveDailyGoal(ServiceRequest<Empty> request);
        /// <summary>
        /// GetTimers takes Request_GetTimers, and creating a template returns Response_TimerChange.
        /// Deleting, pinning and unpinning each take a single string and return Empty.
        /// </summary>
        Task<ServiceResponse<Response_GetTimers>> GetTimers(ServiceRequest<Request_GetTimers> request);
        Task<ServiceResponse<Empty>> DeleteTimerTemplate(ServiceRequest<string> request);
        Task<ServiceResponse<Response_TimerChange>> CreateTimerTemplate(ServiceRequest<Request_TimerChange> request);
        Task<ServiceResponse<Empty>> UpdateOrderTimer(ServiceRequest<Request_TimerOrder> request);
        Task<ServiceResponse<Empty>> PinTimer(ServiceRequest<string> request);
        Task<ServiceResponse<Empty>> UnPinTimer(ServiceRequest<string> request);

        Task<ServiceResponse<List<string>>> GetBlacklistedEvents(ServiceRequest<Empty> request);
        Task<ServiceResponse<Empty>> SetAppTrackingDeniedProperty(ServiceRequest<bool> request);
    }
}
