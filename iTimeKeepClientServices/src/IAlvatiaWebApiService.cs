/*
 * Declares the client's web API surface: server settings, principals and delegates, device
 * registration, stats, user properties, matters, time entries, timers, shortcuts, teams, temporary
 * matters, avatars, timer templates and categories. Most calls return a ServiceResponse whose
 * Status callers check with IsError() before reading Response, as CategoryColorCodeService does.
 * Members returning a plain type or a bare Task carry no such status.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.Services
{
  public interface IAlvatiaWebApiService
  {
    string GetHostCertificateFileName();
    string GetDomainDataCenterUrl();
    string CurrentServerLocationId { get; set; }
    void ResetItkClient();

    Task<string> GetRegionDataCenter(string email);
    void SetPrincipalUser(int userId);
    Task<ServiceResponse<List<UserSummary>>> GetPrincipals();
    Task<ServiceResponse<List<UserSummary>>> GetDelegates();
    Task<ServiceResponse<List<UserSummary>>> SearchPrincipals(Request_Search request);
    /// <summary>
    /// Start and complete take separate request types; renewal returns the same response type as
    /// completion, so both can be handled alike.
    /// </summary>
    Task<ServiceResponse<Response_StartDeviceRegistration>> StartDeviceRegistration(Request_StartDeviceRegistration request);
    Task<ServiceResponse<Response_CompleteDeviceRegistration>> CompleteDeviceRegistration(Request_CompleteDeviceRegistration request);
    Task<ServiceResponse<Response_CompleteDeviceRegistration>> RenewDeviceRegistration(Request_RenewDeviceRegistration request);

    Task<ServiceResponse<Response_PendingDelegationRequests>> GetPendingDelegationRequests();
    Task<ServiceResponse<Empty>> RequestDelegateAccess(int userId, string reason);
    /// <summary>
    /// One bool covers both outcomes, so approving and denying share this call.
    /// </summary>
    Task<ServiceResponse<Empty>> ResolveDelegateRequest(int userId, bool approveOrDeny);
    Task<ServiceResponse<Empty>> RevokeDelegateAccess(int userId);

    Task<ServiceResponse<TimekeepingStats>> GetTimekeepingStats(TimePeriod timePeriod);
    Task<ServiceResponse<TimekeepingStats2>> GetTimekeepingStats2(System.DateTime startDate, PeriodMode period);
    Task<ServiceResponse<WorkStats>> GetWorkStats(TimePeriod timePeriod);
    /// <summary>
    /// Unlike its neighbours, this returns a model type from the SDK namespace rather than from the
    /// contracts namespace.
    /// </summary>
    Task<ServiceResponse<List<ElvaVik.iTimeKeep.SDK.v3.Models.CalendarItemStatus>>> GetCalendarPreferences();    
    Task<ServiceResponse<WorkStats_ByMatter>> GetWorkStats_ByMatter(TimePeriod timePeriod);
    Task<ServiceResponse<string>> ReleaseTime(TimePeriod timePeriod);

    Task<ServiceResponse<MessageTransportSettings>> GetMessageReceiverConfigurationForUser();
    Task<ServiceResponse<Response_OpenSupportTicket>> OpenSupportTicket(Request_OpenSupportTicket ticket);

    Task<ServiceResponse<List<SubscriptionUserProfile>>> LoadUserSubscriptions();
    /// <summary>
    /// These setters are synchronous and return nothing, so they report no status.
    /// </summary>
    void SetActiveSubscription(SubscriptionUserProfile subscriptionUserProfile);
    void SetDeviceId(string deviceId);

    Task<ServiceResponse<Response_ForgotPassword>> ForgotPassword(string userName);
    Task<ServiceResponse<SignInInfo>> GetSignInInformation(string userName);

    Task<ServiceResponse<Empty>> UpdateUserProfile(UserProfile update);
    /// <summary>
    /// Returns a bare Task with nothing to check, while the property getters below return
    /// status-bearing responses.
    /// </summary>
    Task SavePropertyValue(string propertyName, string propertyValue, bool forPrincipal);
    Task<ServiceResponse<List<LookupValue>>> LoadLookupValues(string kind);
    Task<ServiceResponse<string>> GetPropertyValue(string propertyName, bool forPrincipal);
    Task<ServiceResponse<List<PropertyInfo>>> GetPropertyValues(List<string> propertyNames, bool forPrincipal);

    Task<ServiceResponse<List<Matter>>> SearchMatters(Request_Search requestSearch);
    Task<ServiceResponse<List<Matter>>> GetMattersInformation(List<string> mattersToLoadFromServer);
    Task<ServiceResponse<List<MatterConstraints>>> GetMatterConstraints(List<string> matters);
    Task<ServiceResponse<List<SelectionListItems>>> GetSelectionListsItems(List<string> selectionListIds);
    Task<ServiceResponse<List<Matter>>> GetMatterSuggestions();

    Task<ServiceResponse<GlobalInformation>> GetGlobalInformation();

    Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntries(Request_GetTimeEntries requestGetTimeEntries);
    Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntriesById(Request_GetTimeEntriesById request);

    /// <summary>
    /// AddTimeEntry and UpdateTimeEntry share Request_TimeEntryChange; DeleteTimeEntry takes the
    /// whole entry and SubmitIncompleteTimeEntry takes a version.
    /// </summary>
    Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntry(Request_TimeEntryChange request);
    Task<ServiceResponse<TimeEntry>> DeleteTimeEntry(TimeEntry timeEntry);
    Task<ServiceResponse<TimeEntry>> SubmitIncompleteTimeEntry(TimeEntryVersion timeEntryVersion);
    Task<ServiceResponse<Response_TimeEntryChange>> UpdateTimeEntry(Request_TimeEntryChange request);

    Task<ServiceResponse<TimerInfo>> SetTimer(TimerInfo timerInfo);
    Task<ServiceResponse<Response_StartTimer>> StartTimer(TimerInfo timerInfo);
    /// <summary>
    /// StopTimer identifies the timer by entry id and version id, while SetTimer and StartTimer
    /// take a TimerInfo.
    /// </summary>
    Task<ServiceResponse<TimerInfo>> StopTimer(string timeEntryId, string timeEntryVersionId);


    /// <summary>
    /// Write-only: the token function can be set but not read back through this interface.
    /// </summary>
    System.Func<Task<string>> BearerTokenProvider { set; } 
    bool HasAuthenticationToken { get; } 
    void SetCredentials(AccountCredentials credentials);
    /// <summary>
    /// Returns a GenericError rather than a ServiceResponse, so the error value itself is the
    /// result.
    /// </summary>
    Task<GenericError> AuthenticateUser();
    ElvaVik.iTimeKeep.SDK.v3.Recommender.TimecardRecommenderClient_v1 GetTimecardRecommenderClient();

    /// <summary>
    /// Determine if there is a valid JWT token
    /// </summary>
    bool HasJWTToken();

    Task<IEnumerable<TimerHistoryItem>> GetTimerHistory(string timeEntryId);
    /// <summary>
    /// Reverting needs both a history id, as listed by GetTimerHistory, and a TimeEntryVersion.
    /// </summary>
    Task RevertTimerHistoryTo(string timerHistoryId, TimeEntryVersion timeEntryVersion);

    Task<ServiceResponse<Empty>> SaveShortCut(ShortCut shortCut);
    Task<ServiceResponse<Empty>> DeleteShortCut(ShortCut shortCut);

    Task<SmartTeamInfo> GetSmartTeamInfo(string timeCardId);
    Task<IEnumerable<SmartTeam>> GetTeamForMatters(List<string> matterId);
    Task AddParticipants(string timeCardId, SmartTeamInfo smartTeamInfo);
    /// <summary>
    /// Takes several ids at once and returns an int, with no status wrapper.
    /// </summary>
    Task<int> ReleaseTimeCards(IEnumerable<string> ids);


    /// <summary>
    /// Temporary matter calls return plain values or bare tasks with no status wrapper.
    /// </summary>
    Task<Matter> AddTemporaryMatter(string name);
    Task<Matter> UpdateTemporaryMatter(string matterId, string matterName);
    Task DeleteTemporaryMatter(string matterId);
    Task<List<Matter>> GetTemporaryMatters();

    /// <summary>
    /// These return Response_TimeEntryChange directly, unlike AddTimeEntry and UpdateTimeEntry,
    /// which wrap it in a ServiceResponse.
    /// </summary>
    Task<Response_TimeEntryChange> AddRunningTimeEntryFromOffline(Request_TimeEntryChange request);
    Task<Response_TimeEntryChange> UpdateRunningTimeEntryFromOffline(Request_TimeEntryChange request);

    Task<List<string>> GetPrincipalPermissions();

    Task<string> UploadAvatar(string avatar);
    Task DeleteAvatar();

    Task<Response_ThrivePeriodGoal> GetThriveDailyGoal();

    /// <summary>
    /// Timer templates: create and update return Response_TimerChange, while delete, pin and unpin
    /// take a plain string.
    /// </summary>
    Task<Response_GetTimers> GetTimers(Request_GetTimers request);
    Task DeleteTimerTemplate(string request);
    Task<Response_TimerChange> CreateTimerTemplate(Request_TimerChange request);
    Task UpdateOrderTime(Request_TimerOrder request);
    Task PinTimer(string request);
    Task UnpinTimer(string request);
    Task<Response_TimerChange> UpdateTemplate(Request_TimerChange request);
    Task<TimeEntry> CreatePauseTimer(TimeEntry request);
    Task<List<string>> GetBlacklistedEvents();
    Task<Response_GetSamlAuthnRequest> GetSamlAuthnRequest(string email);
    Task SetAppTrackingDeniedProperty(bool value);

    Task<ServiceResponse<List<TimeColor>>> GetTimeColors();
    /// <summary>
    /// CategoryColorCodeService loads through GetTimerCategoriesForUser and assigns through
    /// SetTimerCategory; here the category comes first and the time entry second, the reverse of
    /// AssignCategoryTimeEntry, and categoryId may be null.
    /// </summary>
    Task<ServiceResponse<List<TimerCategory>>> GetTimerCategoriesForUser();
    Task<ServiceResponse<TimeEntry>> SetTimerCategory(int? categoryId, string timeEntryId);

    /// <summary>
    /// Returns Empty unwrapped, so there is no Status to check.
    /// </summary>
    Task<Empty> SetCategoryColor(Request_SetCategory setCategory);
  }
}
