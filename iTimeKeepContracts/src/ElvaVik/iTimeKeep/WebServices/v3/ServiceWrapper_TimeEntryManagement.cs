/*
 * Maps each operation of the time-keeping API to a POST on a fixed route, all through one class
 * derived from ServiceProxyBase. Every public method works the same way. It hands its
 * ServiceRequest<T> and a route string to the base class's generic Post<TRequest, TResponse> and
 * awaits the ServiceResponse that comes back, so the generic arguments fix both the payload type
 * and the result type. The route strings are relative and have no leading slash, and the base
 * class gets the shared prefix through the GetRoutePrefix override. The wrappers keep no state,
 * check nothing themselves and impose no order between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using Newtonsoft.Json;
using ElvaVik.iTimeKeep.WebServices.v3;
using ElvaVik.iTimeKeep.SDK.v3.Models;
using iTimeKeepContracts;

namespace ElvaVik.iTimeKeep.WebServices.v3
{
    /// <summary>
    /// Service wrappers for the Time Entry Management service.
    /// </summary>
    public class ServiceWrapper_TimeEntryManagement : ServiceProxyBase, iTimeEntryManagement, iTimeKeepAPI, iConfigurationManagement
    {
        /// <summary>
        /// Passes the service base address and the noInternet flag straight to ServiceProxyBase;
        /// the flag defaults to false, and this class reads neither value itself.
        /// </summary>
        public ServiceWrapper_TimeEntryManagement(string baseURL, bool noInternet = false)
            : base(baseURL, noInternet)
        {
        }

        /// <summary>
        /// Returns a constant, so every instance shares one prefix; the route arguments passed to
        /// Post below carry no version segment of their own.
        /// </summary>
        protected override string GetRoutePrefix()
        {
            return "itimekeep/v3/";
        }

        /// <summary>
        /// Sends an Empty payload. Like every wrapper here it awaits Post inside an async method,
        /// so an exception raised by Post reaches whoever awaits this method's task rather than the
        /// line that called it.
        /// </summary>
        public virtual async Task<ServiceResponse<VersionInformation>> GetVersion(ServiceRequest<Empty> request)
        {
            return await Post<Empty, VersionInformation>(request, "getversion");
        }

        /// <summary>
        /// Sends the test battery and returns its results, on the single-segment route "test".
        /// </summary>
        public virtual async Task<ServiceResponse<TestBatteryResults>> Test(ServiceRequest<TestBattery> testInfo)
        {
            return await Post<TestBattery, TestBatteryResults>(testInfo, "test");
        }

        /// <summary>
        /// The property name travels as a bare string payload; the result uses PropertyInfo, the
        /// same element type GetPropertyValues returns from "properties/getvalues".
        /// </summary>
        public virtual async Task<ServiceResponse<List<PropertyInfo>>> GetPropertyHierarchy(ServiceRequest<string> propertyName)
        {
            return await Post<string, List<PropertyInfo>>(propertyName, "properties/gethierarchy");
        }

        /// <summary>
        /// Returns Response_GetTimeEntries, the same type GetTimeEntriesById returns, so one code
        /// path can handle both results.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntries(ServiceRequest<Request_GetTimeEntries> request)
        {
            return await Post<Request_GetTimeEntries, Response_GetTimeEntries>(request, "timecards/get");
        }

        /// <summary>
        /// Differs from GetTimeEntries only in its request type and the "getbyid" route.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntriesById(ServiceRequest<Request_GetTimeEntriesById> request)
        {
            return await Post<Request_GetTimeEntriesById, Response_GetTimeEntries>(request, "timecards/getbyid");
        }

        /// <summary>
        /// StartTimer and ResumeTimer both yield Response_StartTimer; ResumeTimer sends a
        /// TimeEntryVersion where StartTimer sends a TimerInfo.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_StartTimer>> StartTimer(ServiceRequest<TimerInfo> request)
        {
            return await Post<TimerInfo, Response_StartTimer>(request, "timecards/starttimer");
        }

        public virtual async Task<ServiceResponse<Response_StartTimer>> ResumeTimer(ServiceRequest<TimeEntryVersion> request)
        {
            return await Post<TimeEntryVersion, Response_StartTimer>(request, "timecards/resumetimer");
        }

        /// <summary>
        /// StopTimer and SetTimer both return TimerInfo; StopTimer sends a TimeEntryVersion, while
        /// SetTimer sends a TimerInfo and gets one back.
        /// </summary>
        public virtual async Task<ServiceResponse<TimerInfo>> StopTimer(ServiceRequest<TimeEntryVersion> request)
        {
            return await Post<TimeEntryVersion, TimerInfo>(request, "timecards/stoptimer");
        }

        public virtual async Task<ServiceResponse<TimerInfo>> SetTimer(ServiceRequest<TimerInfo> request)
        {
            return await Post<TimerInfo, TimerInfo>(request, "timecards/settimer");
        }

        /// <summary>
        /// AddTimeEntry, UpdateTimeEntry, AddSyncOfflineTimeEntry and UpdateSyncOfflineTimeEntry
        /// share Request_TimeEntryChange and Response_TimeEntryChange. Only the route selects the
        /// server action, so a changed route string changes the operation without any compile
        /// error.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntry(ServiceRequest<Request_TimeEntryChange> request)
        {
            return await Post<Request_TimeEntryChange, Response_TimeEntryChange>(request, "timecards/add");
        }

        /// <summary>
        /// Sends the text in a Request_TimeEntryText and returns the same Response_TimeEntryChange
        /// shape as AddTimeEntry.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntryFromText(ServiceRequest<Request_TimeEntryText> request)
        {
            return await Post<Request_TimeEntryText, Response_TimeEntryChange>(request, "timecards/addbytext");
        }

        /// <summary>
        /// Sends the whole TimeEntry rather than an id, and a TimeEntry comes back.
        /// </summary>
        public virtual async Task<ServiceResponse<TimeEntry>> DeleteTimeEntry(ServiceRequest<TimeEntry> request)
        {
            return await Post<TimeEntry, TimeEntry>(request, "timecards/delete");
        }

        public virtual async Task<ServiceResponse<Response_TimeEntryChange>> UpdateTimeEntry(ServiceRequest<Request_TimeEntryChange> request)
        {
            return await Post<Request_TimeEntryChange, Response_TimeEntryChange>(request, "timecards/update");
        }

        /// <summary>
        /// Posts to "timecards/submit" with a TimeEntryVersion and returns the resulting TimeEntry.
        /// </summary>
        public virtual async Task<ServiceResponse<TimeEntry>> SubmitIncompleteTimeEntry(ServiceRequest<TimeEntryVersion> request)
        {
            return await Post<TimeEntryVersion, TimeEntry>(request, "timecards/submit");
        }

        /// <summary>
        /// Releases by TimePeriod and returns a string; ReleaseTimecardsById below releases by a
        /// list of ids and returns int? instead.
        /// </summary>
        public virtual async Task<ServiceResponse<string>> ReleaseTime(ServiceRequest<TimePeriod> request)
        {
            return await Post<TimePeriod, string>(request, "timecards/release");
        }

        /// <summary>
        /// Empty payload; the whole matter list comes from the server.
        /// </summary>
        public virtual async Task<ServiceResponse<List<Matter>>> GetMatterSuggestions(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<Matter>>(request, "matters/suggestions");
        }

        public virtual async Task<ServiceResponse<List<Matter>>> SearchMatters(ServiceRequest<Request_Search> request)
        {
            return await Post<Request_Search, List<Matter>>(request, "matters/search");
        }

        /// <summary>
        /// Takes a list of id strings; GetMatterConstraints uses the same list shape on the nested
        /// route "matters/constraints/getbyid".
        /// </summary>
        public virtual async Task<ServiceResponse<List<Matter>>> GetMattersInformation(ServiceRequest<List<string>> request)
        {
            return await Post<List<string>, List<Matter>>(request, "matters/getbyid");
        }

        public virtual async Task<ServiceResponse<List<MatterConstraints>>> GetMatterConstraints(ServiceRequest<List<string>> request)
        {
            return await Post<List<string>, List<MatterConstraints>>(request, "matters/constraints/getbyid");
        }

        public virtual async Task<ServiceResponse<GlobalInformation>> GetGlobalInformation(ServiceRequest<Empty> request)
        {
            return await Post<Empty, GlobalInformation>(request, "globalinformation");
        }

        /// <summary>
        /// Batch form: a list of ids goes in and a list of SelectionListItems comes out, whereas
        /// GetDependentSelectionListItems returns a single SelectionListItems.
        /// </summary>
        public virtual async Task<ServiceResponse<List<SelectionListItems>>> GetSelectionListsItems(ServiceRequest<List<string>> request)
        {
            return await Post<List<string>, List<SelectionListItems>>(request, "selections/getbyid");
        }

        public virtual async Task<ServiceResponse<SelectionListItems>> GetDependentSelectionListItems(ServiceRequest<Request_GetDependentSelectionListItems> request)
        {
            return await Post<Request_GetDependentSelectionListItems, SelectionListItems>(request, "selections/getbypreviousselection");
        }

        /// <summary>
        /// Device registration is spread over three routes. StartDeviceRegistration has its own
        /// response type, while CompleteDeviceRegistration and RenewDeviceRegistration both return
        /// Response_CompleteDeviceRegistration.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_StartDeviceRegistration>> StartDeviceRegistration(ServiceRequest<Request_StartDeviceRegistration> request)
        {
            return await Post<Request_StartDeviceRegistration, Response_StartDeviceRegistration>(request, "device/startregistration");
        }

        public virtual async Task<ServiceResponse<Response_CompleteDeviceRegistration>> CompleteDeviceRegistration(ServiceRequest<Request_CompleteDeviceRegistration> request)
        {
            return await Post<Request_CompleteDeviceRegistration, Response_CompleteDeviceRegistration>(request, "device/completeregistration");
        }

        /// <summary>
        /// Reuses the completion response type, so code that reads a completed registration can
        /// read a renewed one unchanged.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_CompleteDeviceRegistration>> RenewDeviceRegistration(ServiceRequest<Request_RenewDeviceRegistration> request)
        {
            return await Post<Request_RenewDeviceRegistration, Response_CompleteDeviceRegistration>(request, "device/renewregistration");
        }

        public virtual async Task<ServiceResponse<Response_OpenSupportTicket>> OpenSupportTicket(ServiceRequest<Request_OpenSupportTicket> request)
        {
            return await Post<Request_OpenSupportTicket, Response_OpenSupportTicket>(request, "support/createticket");
        }

        /// <summary>
        /// The three stats wrappers that take TimePeriod differ only in response type and route;
        /// GetTimekeepingStats2 further down takes its own request type.
        /// </summary>
        public virtual async Task<ServiceResponse<WorkStats>> GetWorkStats(ServiceRequest<TimePeriod> request)
        {
            return await Post<TimePeriod, WorkStats>(request, "stats/work/get");
        }

        public virtual async Task<ServiceResponse<WorkStats_ByMatter>> GetWorkStats_ByMatter(ServiceRequest<TimePeriod> request)
        {
            return await Post<TimePeriod, WorkStats_ByMatter>(request, "stats/work/getbymatter");
        }

        public virtual async Task<ServiceResponse<TimekeepingStats>> GetTimekeepingStats(ServiceRequest<TimePeriod> request)
        {
            return await Post<TimePeriod, TimekeepingStats>(request, "stats/timekeeping/get");
        }

        /// <summary>
        /// Returns a list of SubscriptionUserProfile even though the payload is Empty.
        /// </summary>
        public virtual async Task<ServiceResponse<List<SubscriptionUserProfile>>> GetUserAndSubscriptionInformation(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<SubscriptionUserProfile>>(request, "subscriptions/get");
        }

        public virtual async Task<ServiceResponse<Response_ForgotPassword>> ForgotPassword(ServiceRequest<Request_ForgotPassword> request)
        {
            return await Post<Request_ForgotPassword, Response_ForgotPassword>(request, "forgotpassword");
        }

        /// <summary>
        /// Request, resolve and revoke all return ServiceResponse&lt;Empty&gt;, so their result
        /// carries no data payload of its own.
        /// </summary>
        public virtual async Task<ServiceResponse<Empty>> RequestDelegateAccess(ServiceRequest<Request_RequestDelegateAccess> request)
        {
            return await Post<Request_RequestDelegateAccess, Empty>(request, "delegates/request");
        }

        public virtual async Task<ServiceResponse<Empty>> ResolveDelegateRequest(ServiceRequest<Request_ResolveDelegateRequest> request)
        {
            return await Post<Request_ResolveDelegateRequest, Empty>(request, "delegates/resolve");
        }

        public virtual async Task<ServiceResponse<Empty>> RevokeDelegateAccess(ServiceRequest<Request_RevokeDelegateAccess> request)
        {
            return await Post<Request_RevokeDelegateAccess, Empty>(request, "delegates/revoke");
        }

        /// <summary>
        /// GetDelegates and GetPrincipals both send Empty and return UserSummary lists; only the
        /// route tells them apart.
        /// </summary>
        public virtual async Task<ServiceResponse<List<UserSummary>>> GetDelegates(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<UserSummary>>(request, "delegates/getdelegates");
        }

        public virtual async Task<ServiceResponse<List<UserSummary>>> GetPrincipals(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<UserSummary>>(request, "delegates/getprincipals");
        }

        /// <summary>
        /// Uses the same Request_Search type as SearchMatters, but the results are UserSummary
        /// entries rather than matters.
        /// </summary>
        public virtual async Task<ServiceResponse<List<UserSummary>>> SearchPrincipals(ServiceRequest<Request_Search> request)
        {
            return await Post<Request_Search, List<UserSummary>>(request, "delegates/searchprincipals");
        }

        public virtual async Task<ServiceResponse<Response_PendingDelegationRequests>> GetPendingDelegationRequests(ServiceRequest<Empty> request)
        {
            return await Post<Empty, Response_PendingDelegationRequests>(request, "delegates/getpendingrequests");
        }

        public virtual async Task<ServiceResponse<List<PropertyInfo>>> GetPropertyValues(ServiceRequest<List<string>> request)
        {
            return await Post<List<string>, List<PropertyInfo>>(request, "properties/getvalues");
        }

        /// <summary>
        /// The result is a list of the same PropertyUpdateInfo type that was sent.
        /// </summary>
        public virtual async Task<ServiceResponse<List<PropertyUpdateInfo>>> SetPropertyValues(ServiceRequest<List<PropertyUpdateInfo>> request)
        {
            return await Post<List<PropertyUpdateInfo>, List<PropertyUpdateInfo>>(request, "properties/setvalues");
        }

        public virtual async Task<ServiceResponse<UserProfile>> GetUserProfile(ServiceRequest<Empty> request)
        {
            return await Post<Empty, UserProfile>(request, "profile/get");
        }

        /// <summary>
        /// Write side of the profile: a UserProfile goes in and Empty comes back, while
        /// GetUserProfile above reads from "profile/get".
        /// </summary>
        public virtual async Task<ServiceResponse<Empty>> UpdateUserProfile(ServiceRequest<UserProfile> request)
        {
            return await Post<UserProfile, Empty>(request, "profile/update");
        }

        /// <summary>
        /// The lookup key is sent as a bare string.
        /// </summary>
        public virtual async Task<ServiceResponse<List<LookupValue>>> GetLookupValues(ServiceRequest<string> request)
        {
            return await Post<string, List<LookupValue>>(request, "lookup/get");
        }

        /// <summary>
        /// Reads the message settings with an Empty payload; PublishUserMessage below sends a
        /// UserMessage and returns Empty.
        /// </summary>
        public virtual async Task<ServiceResponse<MessageTransportSettings>> GetMessageReceiverConfigurationForUser(ServiceRequest<Empty> request)
        {
            return await Post<Empty, MessageTransportSettings>(request, "messages/getuserconfiguration");
        }

        public virtual async Task<ServiceResponse<Empty>> PublishUserMessage(ServiceRequest<UserMessage> request)
        {
            return await Post<UserMessage, Empty>(request, "messages/publish");
        }

        /// <summary>
        /// Timer history is keyed by a single string; RestoreTimerHistory below returns the
        /// restored TimerInfo.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_GetTimerHistory>> GetTimerHistory(ServiceRequest<string> request)
        {
            return await Post<string, Response_GetTimerHistory>(request, "timecards/gettimerhistory");
        }

        public virtual async Task<ServiceResponse<TimerInfo>> RestoreTimerHistory(ServiceRequest<Request_RestoreTimer> request)
        {
            return await Post<Request_RestoreTimer, TimerInfo>(request, "timecards/restoretimerhistory");
        }

        /// <summary>
        /// The fully qualified ItkShortcut name binds this method to the SDK models type even if
        /// another imported namespace declares the same name. The route prefix here is
        /// "abbreviations/".
        /// </summary>
        public virtual async Task<ServiceResponse<Empty>> SaveShortcut(ServiceRequest<ElvaVik.iTimeKeep.SDK.v3.Models.ItkShortcut> request)
        {
            return await Post<ElvaVik.iTimeKeep.SDK.v3.Models.ItkShortcut, Empty>(request, "abbreviations/save");
        }

        /// <summary>
        /// Deletes by a bare string key under the same "abbreviations/" prefix.
        /// </summary>
        public virtual async Task<ServiceResponse<Empty>> DeleteShortcut(ServiceRequest<string> request)
        {
            return await Post<string, Empty>(request, "abbreviations/delete");
        }

        /// <summary>
        /// The participant wrappers use "smartteams/" routes; this one sends a list of id strings
        /// and returns a list of Response_GetSmartTeamParticipants.
        /// </summary>
        public virtual async Task<ServiceResponse<List<Response_GetSmartTeamParticipants>>> GetMatterParticipants(ServiceRequest<List<string>> request)
        {
            return await Post<List<string>, List<Response_GetSmartTeamParticipants>>(request, "smartteams/getparticipants");
        }

        public virtual async Task<ServiceResponse<List<Response_AddSmartTeamParticipants>>> AddParticipantsToTimecard(ServiceRequest<Request_AddSmartTeamParticipants> request)
        {
            return await Post<Request_AddSmartTeamParticipants, List<Response_AddSmartTeamParticipants>>(request, "smartteams/addparticipants");
        }

        /// <summary>
        /// Sends a single string to "smartteams/gettimecardhistory" and returns a
        /// Response_SmartTeamHistory.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_SmartTeamHistory>> GetTimecardParticipants(ServiceRequest<string> request)
        {
            return await Post<string, Response_SmartTeamHistory>(request, "smartteams/gettimecardhistory");
        }

        /// <summary>
        /// Returns plain strings; GetPrincipalsWithPermissions below returns a list of
        /// Response_GetPrincipalsWithPermissions instead.
        /// </summary>
        public virtual async Task<ServiceResponse<List<string>>> GetPrincipalPermissions(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<string>>(request, "delegates/getprincipalpermissions");
        }

        public virtual async Task<ServiceResponse<List<Response_GetPrincipalsWithPermissions>>> GetPrincipalsWithPermissions(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<Response_GetPrincipalsWithPermissions>>(request, "delegates/getprincipalswithpermissions");
        }

        /// <summary>
        /// Because the result type is int?, the response can carry no number at all, so callers
        /// must check HasValue before reading it.
        /// </summary>
        public virtual async Task<ServiceResponse<int?>> ReleaseTimecardsById(ServiceRequest<List<string>> request)
        {
            return await Post<List<string>, int?>(request, "timecards/releasebyid");
        }

        /// <summary>
        /// Creates a temporary matter from a bare string and returns a full Matter. Update uses
        /// Request_UpdateTemporaryMatter, delete takes a string, and GetTemporaryMatters lists
        /// them.
        /// </summary>
        public virtual async Task<ServiceResponse<Matter>> AddTemporaryMatter(ServiceRequest<string> request)
        {
            return await Post<string, Matter>(request, "matters/tempmatters/add");
        }

        public virtual async Task<ServiceResponse<Matter>> UpdateTemporaryMatter(ServiceRequest<Request_UpdateTemporaryMatter> request)
        {
            return await Post<Request_UpdateTemporaryMatter, Matter>(request, "matters/tempmatters/update");
        }

        public virtual async Task<ServiceResponse<Empty>> DeleteTemporaryMatter(ServiceRequest<string> request)
        {
            return await Post<string, Empty>(request, "matters/tempmatters/delete");
        }

        public virtual async Task<ServiceResponse<List<Matter>>> GetTemporaryMatters(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<Matter>>(request, "matters/tempmatters/getmatters");
        }

        /// <summary>
        /// Kept separate from GetTimekeepingStats: it takes Request_GetTimekeepingStats2 rather
        /// than TimePeriod and posts to "get2".
        /// </summary>
        public virtual async Task<ServiceResponse<TimekeepingStats2>> GetTimekeepingStats2(ServiceRequest<Request_GetTimekeepingStats2> request)
        {
            return await Post<Request_GetTimekeepingStats2, TimekeepingStats2>(request, "stats/timekeeping/get2");
        }

        /// <summary>
        /// Uses the same types as AddTimeEntry; only the mixed-case "SyncAddFromOffline" route
        /// differs, and it is passed exactly as written.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_TimeEntryChange>> AddSyncOfflineTimeEntry(ServiceRequest<Request_TimeEntryChange> request)
        {
            return await Post<Request_TimeEntryChange, Response_TimeEntryChange>(request, "timecards/SyncAddFromOffline");
        }

        public virtual async Task<ServiceResponse<Response_TimeEntryChange>> UpdateSyncOfflineTimeEntry(ServiceRequest<Request_TimeEntryChange> request)
        {
            return await Post<Request_TimeEntryChange, Response_TimeEntryChange>(request, "timecards/SyncUpdateFromOffline");
        }

        /// <summary>
        /// The image travels as a string payload and a string comes back.
        /// </summary>
        public virtual async Task<ServiceResponse<string>> UploadAvatar(ServiceRequest<string> request)
        {
            return await Post<string, string>(request, "avatar/uploadimage");
        }

        public virtual async Task<ServiceResponse<Empty>> DeleteAvatar(ServiceRequest<Empty> request)
        {
            return await Post<Empty, Empty>(request, "avatar/deleteImage");
        }

        /// <summary>
        /// Reads a list of CalendarItemStatus with an Empty payload.
        /// </summary>
        public virtual async Task<ServiceResponse<List<CalendarItemStatus>>> GetCalendarPreferences(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<CalendarItemStatus>>(request, "calendarstatuspreferences/get");
        }

        /// <summary>
        /// Reads the daily goal with an Empty payload.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_ThrivePeriodGoal>> GetThriveDailyGoal(ServiceRequest<Empty> request)
        {
            return await Post<Empty, Response_ThrivePeriodGoal>(request, "dailygoal/get");
        }

        /// <summary>
        /// Both GetTimers overloads post to "timertemplates/get". The compiler picks one by the
        /// ServiceRequest type argument: ServiceRequest&lt;Empty&gt; sends an Empty body, and
        /// ServiceRequest&lt;Request_GetTimers&gt; sends a Request_GetTimers body.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_GetTimers>> GetTimers(ServiceRequest<Request_GetTimers> request)
        {
            return await Post<Request_GetTimers, Response_GetTimers>(request, "timertemplates/get");
        }

        public virtual async Task<ServiceResponse<Response_GetTimers>> GetTimers(ServiceRequest<Empty> request)
        {
            return await Post<Empty, Response_GetTimers>(request, "timertemplates/get");
        }

        /// <summary>
        /// The template wrappers share the "timertemplates/" prefix; delete, pin and unpin each
        /// take a bare string key and return Empty.
        /// </summary>
        public virtual async Task<ServiceResponse<Empty>> DeleteTimerTemplate(ServiceRequest<string> request)
        {
            return await Post<string, Empty>(request, "timertemplates/delete");
        }

        /// <summary>
        /// CreateTimerTemplate and UpdateTemplate both use Request_TimerChange and
        /// Response_TimerChange; only the route differs.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_TimerChange>> CreateTimerTemplate(ServiceRequest<Request_TimerChange> request)
        {
            return await Post<Request_TimerChange, Response_TimerChange>(request, "timertemplates/add");
        }

        /// <summary>
        /// The new order goes in a Request_TimerOrder, and the call returns Empty.
        /// </summary>
        public virtual async Task<ServiceResponse<Empty>> UpdateOrderTimer(ServiceRequest<Request_TimerOrder> request)
        {
            return await Post<Request_TimerOrder, Empty>(request, "timertemplates/setorder");
        }

        public virtual async Task<ServiceResponse<Empty>> PinTimer(ServiceRequest<string> request)
        {
            return await Post<string, Empty>(request, "timertemplates/pin");
        }

        public virtual async Task<ServiceResponse<Empty>> UnPinTimer(ServiceRequest<string> request)
        {
            return await Post<string, Empty>(request, "timertemplates/unpin");
        }

        /// <summary>
        /// From here to the end the wrappers are not virtual. A subclass can hide them with new but
        /// cannot override them, so a caller holding this class's type still runs these bodies.
        /// </summary>
        public async Task<ServiceResponse<Response_TimerChange>> UpdateTemplate(ServiceRequest<Request_TimerChange> request)
        {
            return await Post<Request_TimerChange, Response_TimerChange>(request, "timertemplates/update");
        }

        /// <summary>
        /// Sends and returns a TimeEntry, but on a "timertemplates/" route rather than a
        /// "timecards/" one.
        /// </summary>
        public async Task<ServiceResponse<TimeEntry>> CreatePausedTimer(ServiceRequest<TimeEntry> request)
        {
            return await Post<TimeEntry, TimeEntry>(request, "timertemplates/createpausedtimer");
        }
        
        /// <summary>
        /// Reads a list of strings with an Empty payload.
        /// </summary>
        public async Task<ServiceResponse<List<string>>> GetBlacklistedEvents(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<string>>(request, "system/getbrazeblacklist");
        }

        /// <summary>
        /// The payload is a plain bool.
        /// </summary>
        public async Task<ServiceResponse<Empty>> SetAppTrackingDeniedProperty(ServiceRequest<bool> request)
        {
            return await Post<bool, Empty>(request, "properties/apptrackingdenied");
        }
        /// <summary>
        /// Sends the whole list of Request_BulkSubmit in one POST and returns a list of
        /// Response_BulkSubmit; BatchStatus below queries by a list of strings.
        /// </summary>
        public async Task<ServiceResponse<List<Response_BulkSubmit>>> SubmitBulkBatch(ServiceRequest<List<Request_BulkSubmit>> initializeServiceRequest)
        {
            return await Post<List<Request_BulkSubmit>, List<Response_BulkSubmit>>(initializeServiceRequest, "timecards/submitbatch");
        }

        /// <summary>
        /// Takes a list of strings and returns a list of Response_BatchStatus.
        /// </summary>
        public async Task<ServiceResponse<List<Response_BatchStatus>>> BatchStatus(ServiceRequest<List<string>> request)
        {
            return await Post<List<string>, List<Response_BatchStatus>>(request, "timecards/batchstatus");
        }

        /// <summary>
        /// Timer colors and, below, timer categories are both read with Empty payloads.
        /// </summary>
        public async Task<ServiceResponse<List<TimeColor>>> GetTimerColors(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<TimeColor>>(request, "timecards/gettimercolors");
        }

        public async Task<ServiceResponse<List<TimerCategory>>> GetTimerCategoriesForUser(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<TimerCategory>>(request, "timecards/gettimercategoriesforuser");
        }

        /// <summary>
        /// Setting a category returns the changed TimeEntry.
        /// </summary>
        public async Task<ServiceResponse<TimeEntry>> SetTimerCategory(ServiceRequest<Request_SetCategory> request)
        {
            return await Post<Request_SetCategory, TimeEntry>(request, "timecards/settimercategory");
        }

        /// <summary>
        /// The route "timecards/AssignTimerCategoryToColor" is mixed case and passed as written;
        /// the result is the TimerCategory.
        /// </summary>
        public async Task<ServiceResponse<TimerCategory>> AssignTimerCategory(ServiceRequest<Request_AssignTimerCategory> request)
        {
            return await Post<Request_AssignTimerCategory, TimerCategory>(request, "timecards/AssignTimerCategoryToColor");
        }
    }
}
