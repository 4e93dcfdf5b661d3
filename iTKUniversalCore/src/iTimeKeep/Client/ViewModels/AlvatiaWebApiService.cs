/*
 * Forwards the app's calls to the iTimeKeep SDK through one iTimeKeepAccount and one client
 * object, which every method shares and which GetItkAccount and GetItkClient build lazily on first
 * use. Changing CurrentServerLocationId, looking up the region data center or calling
 * ResetItkClient drops both objects, so the next call rebuilds them from the vault's device id and
 * region. Failed statuses are handled in three ways: some methods register the status with the
 * notification service, some throw ApiCallException, and the rest return the response untouched. A
 * few calls go through the cache service or ProtectCallUntil.
 */
using static iTimeKeep.Client.Keys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3.iTimeKeep;
using ElvaVik.iTimeKeep.SDK.v3.Recommender;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.Services.Extensions;
using iTimeKeep.Client.ViewModels.Extensions;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Extensions;
using Splat;
using PropertyInfo = iTimeKeepContracts.v3.PropertyInfo;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Implements IAlvatiaWebApiService
    /// </summary>
    public class AlvatiaWebApiService: IAlvatiaWebApiService
    {
        /// <summary>
        /// Cache key for matter suggestions. GetGlobalInformation and GetPrincipals key their
        /// entries with nameof instead, and GetTemporaryMatters uses its own literal key.
        /// </summary>
        private const string MatterSuggestionsCacheName = "MatterSuggestions";
        

        /// <summary>
        /// Consulted only by GetTimeEntriesById, GetSmartTeamInfo and GetTeamForMatters, which skip
        /// the server when it reports no internet.
        /// </summary>
        private readonly IConnectivityService _connectivityService;
        /// <summary>
        /// Supplies the HTTP message handler given to each new iTimeKeepAccount, so a rebuilt
        /// account is created with a handler from the same service.
        /// </summary>
        private readonly IHttpMessageHandlerService _httpMessageHandlerService;
        /// <summary>
        /// Holds cached results for matter suggestions, global information, principals and
        /// temporary matters, each with the short expiration.
        /// </summary>
        private readonly ICacheService _cacheService;
        /// <summary>
        /// Built lazily by GetItkAccount and set back to null by ResetItkClient. While it is null,
        /// BearerTokenProvider reads as null and ignores assignments.
        /// </summary>
        private iTimeKeepAccount _itkAccount;
        /// <summary>
        /// Built from _itkAccount by GetItkClient. ResetItkClient clears it together with the
        /// account, so a rebuilt client is always paired with a rebuilt account.
        /// </summary>
        private iTimeKeepClient_Private _itkClient;
        /// <summary>
        /// Source of the device id and region for each new account. The AccountCredentials overload
        /// of SetCredentials also writes the user name, password and token here.
        /// </summary>
        private readonly IVaultService _vaultService;
        /// <summary>
        /// Receives the status of selected calls through RegisterServiceResponse. What it does with
        /// a status is decided by that service.
        /// </summary>
        private readonly ISystemNotificationService _systemNotificationService;
        /// <summary>
        /// Read only by GetItkAccount, for the platform part of the application name of each new
        /// account.
        /// </summary>
        private readonly DeviceContext _deviceContext;
        /// <summary>
        /// Environment for new accounts. It is written only through CurrentServerLocationId, so
        /// every change also drops the cached account and client.
        /// </summary>
        private string _currentServerLocationId;
        private string _region = string.Empty;

        /// <summary>
        /// AlvatiaWebApiService
        /// </summary>
        /// <param name="vaultService"></param>
        /// <param name="systemNotificationService"></param>
        /// <param name="deviceContext"></param>
        /// <param name="httpMessageHandlerService"></param>
        /// <param name="cacheService"></param>
        /// <param name="connectivityService"></param>
        public AlvatiaWebApiService(
            IVaultService vaultService = null,
            ISystemNotificationService systemNotificationService = null,
            DeviceContext deviceContext = null,
            IHttpMessageHandlerService httpMessageHandlerService = null,
            ICacheService cacheService = null,
            IConnectivityService connectivityService = null)
        {
            // Each dependency the caller leaves null is resolved from Factory. Callers may
            // therefore pass any subset of the services, and the rest are looked up here once, at
            // construction.
            _connectivityService = connectivityService ?? Factory.Resolve<IConnectivityService>();
            _httpMessageHandlerService = httpMessageHandlerService ?? Factory.Resolve<IHttpMessageHandlerService>();
            _deviceContext = deviceContext ?? Factory.Resolve<DeviceContext>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            _cacheService = cacheService ?? Factory.Resolve<ICacheService>();
        }

        /// <summary>
        /// AuthenticateUser
        /// </summary>
        /// <returns></returns>
        public async Task<GenericError> AuthenticateUser()
        {
           // The account is built on first use. Authentication therefore runs against the
           // environment, region and device id in effect at that moment, and against whatever
           // credentials were set on that same account.
           var itkAccount = GetItkAccount();
           return await itkAccount.AuthenticateUser();
        }

        /// <summary>
        /// GetMatterConstraints
        /// </summary>
        /// <param name="matters"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<List<MatterConstraints>>> GetMatterConstraints(
            List<string> matters)
        {
            // The explicit cast reaches members declared on iTimeKeepClient. If the cached client
            // is not of that type, the cast throws InvalidCastException before any request is
            // sent.
            return await ((iTimeKeepClient)GetItkClient()).GetMatterConstraints(matters);
        }

        /// <inheritdoc />
        public async Task<ServiceResponse<List<SelectionListItems>>> GetSelectionListsItems(
            List<string> selectionListIds)
        {
            // Uses the same cast as GetMatterConstraints. The status is returned as is and is not
            // registered with the notification service.
            return await ((iTimeKeepClient)GetItkClient()).GetSelectionListsItems(selectionListIds);
        }

        /// <summary>
        /// GetMatterSuggestions
        /// </summary>
        public async Task<ServiceResponse<List<Matter>>> GetMatterSuggestions()
        {
            // The fetch lambda is handed to the cache service with the short expiration, and the
            // status is registered only when the cache service runs the lambda. A response served
            // from the cache without running it therefore raises no notification here.
            return await _cacheService.GetAndUpdateLocalCache(MatterSuggestionsCacheName, async () =>
            {
                var response = await ((iTimeKeepClient)GetItkClient()).GetMatterSuggestions();

                _systemNotificationService.RegisterServiceResponse(response.Status);

                return response;
            }, ExpirationDays.ShortExpirationDays);
        }

        /// <summary>
        /// Get the global information for the application.
        /// </summary>
        public async Task<ServiceResponse<GlobalInformation>> GetGlobalInformation()
        {
            // The key is the type name. Unlike the other cached calls, this factory does not
            // register the status with the notification service. Offline with nothing cached, the
            // cache gives null, answered here as a lost connection.
            return await _cacheService.GetAndUpdateLocalCache(nameof(GlobalInformation), () =>
            {
                return ((iTimeKeepClient)GetItkClient()).GetGlobalInformation();
            }, ExpirationDays.ShortExpirationDays)
                ?? new ServiceResponse<GlobalInformation> { Status = new GenericError { ErrorCode = "BAD_CONNECTION", ErrorLabel = "No Connection", ErrorDescription = "The device is offline." } };
        }

        /// <summary>
        /// Get Time Entries
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntries(Request_GetTimeEntries request)
        {
            // Unlike GetTimeEntriesById, this makes no connectivity check and always calls the
            // client. Its status is registered whether or not it is an error.
            var serviceResponse = await GetItkClient().GetTimeEntries(request);
            
            _systemNotificationService.RegisterServiceResponse(serviceResponse.Status);

            return serviceResponse;
        }

        /// <summary>
        /// GetTimeEntriesById
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntriesById(Request_GetTimeEntriesById request)
        {
            // When offline, no request is made. A response with ErrorCode "Error" and no payload
            // is returned, and this path registers nothing with the notification service.
            if (!_connectivityService.HasInternet())
                return new ServiceResponse<Response_GetTimeEntries>()
                {
                    Status = new GenericError
                    {
                        ErrorCode = "Error"
                    }
                };

            var serviceResponse = await GetItkClient().GetTimeEntriesById(request);

            // Registration happens only on the online path, after the client has answered.
            _systemNotificationService.RegisterServiceResponse(serviceResponse.Status);

            return serviceResponse;
        }

        /// <summary>
        /// AddTimeEntry
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntry(
            Request_TimeEntryChange request)
        {
            // The result is returned without status registration, so a failed add shows up only in
            // the returned Status.
            var result = await ((iTimeKeepClient)GetItkClient()).AddTimeEntry(request);
            
            return result;
        }

        /// <summary>
        /// DeleteTimeEntry
        /// </summary>
        /// <param name="timeEntry"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<TimeEntry>> DeleteTimeEntry(TimeEntry timeEntry)
        {
            // Passes the whole TimeEntry to the client and returns its response unchanged,
            // whatever its status.
            return await GetItkClient().DeleteTimeEntry(timeEntry);
        }

        /// <summary>
        /// SubmitIncompleteTimeEntry
        /// </summary>
        /// <param name="timeEntryVersion"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<TimeEntry>> SubmitIncompleteTimeEntry(
            TimeEntryVersion timeEntryVersion)
        {
            // Hands the version straight to the client; the caller must inspect the returned
            // Status.
            return await GetItkClient().SubmitIncompleteTimeEntry(timeEntryVersion);
        }

        /// <summary>
        /// UpdateTimeEntry
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_TimeEntryChange>> UpdateTimeEntry(
            Request_TimeEntryChange request)
        {
            // Returned unregistered and unchecked, like AddTimeEntry.
            return await GetItkClient().UpdateTimeEntry(request);
        }

        /// <summary>
        /// SetTimer
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<TimerInfo>> SetTimer(TimerInfo timerInfo)
        {
            // SetTimer and StartTimer both forward the TimerInfo unchanged and differ only in the
            // client call and response type.
            return await GetItkClient().SetTimer(timerInfo);
        }

        /// <summary>
        /// StartTimer
        /// </summary>
        /// <param name="timerInfo"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_StartTimer>> StartTimer(TimerInfo timerInfo)
        {
            // The Response_StartTimer comes back as is; no status check or notification happens
            // here.
            return await GetItkClient().StartTimer(timerInfo);
        }

        /// <summary>
        /// StopTimer
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<TimerInfo>> StopTimer(string timeEntryId, string timeEntryVersionId)
        {
            // Only the entry id and version id are sent. The new TimeEntryVersion carries no other
            // values.
            return await GetItkClient().StopTimer(new TimeEntryVersion
            {
                TimeEntryId = timeEntryId,
                VersionId = timeEntryVersionId
            });
        }
        

        #region IAlvatiaWebApiService

        /// <summary>
        /// SetBearerTokenProvider
        /// </summary>
        public Func<Task<string>> BearerTokenProvider
        {
            // Reads null while no account exists, for example before the first call or right after
            // ResetItkClient.
            get => _itkAccount?.BearerTokenProvider;
            set
            {
                // A null provider or a missing account turns the assignment into a no-op, so a
                // provider set before any account exists is lost. After a reset, this class does
                // not pass the earlier provider to the rebuilt account.
                if (value is null || _itkAccount is null)
                    return;
                
                _itkAccount.BearerTokenProvider = value;
            }
        }

        /// <summary>
        /// Whether or not an Authentication Token is already available to user for Authorization 
        /// </summary>
        public bool HasAuthenticationToken => GetItkAccount().HasAuthenticationToken;

        /// <summary>
        /// SetCredentials
        /// </summary>
        /// <param name="credentials"></param>
        public void SetCredentials(AccountCredentials credentials)
        {
            // The account receives the credentials first. Then the user name, password and token
            // are copied to the vault. The string overload further down updates only the account.
            GetItkAccount().SetCredentials(credentials);

            _vaultService.UserName = credentials.UserName;
            _vaultService.Password = credentials.Password;
            _vaultService.AuthenticationToken = credentials.AuthenticationToken;
        }

        /// <summary>
        /// Sets the given Subscription as the default value to connect to the API Clients
        /// </summary>
        /// <param name="subscriptionUserProfile"></param>
        public void SetActiveSubscription(
            SubscriptionUserProfile subscriptionUserProfile)
        {
            ((iTimeKeepClient) GetItkClient()).SetActiveSubscription(subscriptionUserProfile);
        }

        /// <summary>
        /// SetDeviceId
        /// </summary>
        /// <param name="deviceId"></param>
        public void SetDeviceId(string deviceId)
        {
            // Applies only to the current account. A reset builds the next account from the
            // vault's DeviceId, so this value carries over only if the vault holds the same id.
            GetItkAccount().SetDeviceId(deviceId);
        }

        /// <summary>
        /// ForgotPassword
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_ForgotPassword>> ForgotPassword(string userName)
        {
            // Wraps the user name in a Request_ForgotPassword and goes through the account, so no
            // client needs to be built for it.
            return await GetItkAccount()
                .ForgotPassword(new Request_ForgotPassword { Username = userName });
        }

        /// <summary>
        /// Get Property Value
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="forPrincipal"></param>
        public async Task<ServiceResponse<string>> GetPropertyValue(
            string propertyName, 
            bool forPrincipal)
        {
            // forPrincipal is passed straight to the client, and the status is not registered.
            return await GetItkClient().GetPropertyValue(propertyName, forPrincipal);
        }

        /// <summary>
        /// Get Property Values. It makes asynchronous call to the Api from which it does GetProperty operation
        /// </summary>
        /// <param name="propertyNames"></param>
        /// <param name="forPrincipal">If true, a principal delegation request is sent to the server</param>
        public async Task<ServiceResponse<List<PropertyInfo>>> GetPropertyValues(
            List<string> propertyNames, 
            bool forPrincipal)
        {
            // One ServiceResponse covers the whole list of names, so a single Status reports on
            // all of them together.
            return await GetItkClient().GetPropertyValues(propertyNames, forPrincipal);
        }

        /// <summary>
        /// Search Matters
        /// </summary>
        /// <param name="requestSearch"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<List<Matter>>> SearchMatters(Request_Search requestSearch)
        {
            // Same cast as the other iTimeKeepClient calls. The search response is returned
            // without registration.
            return await ((iTimeKeepClient)GetItkClient()).SearchMatters(requestSearch);
        }

        /// <summary>
        /// GetMattersInformation
        /// </summary>
        /// <param name="mattersToLoadFromServer"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<List<Matter>>> GetMattersInformation(
            List<string> mattersToLoadFromServer)
        {
            // The status is registered before the response is returned, so the notification
            // service sees failures here whatever the caller does with the result.
            var serviceResponse = 
                await ((iTimeKeepClient)GetItkClient()).GetMattersInformation(mattersToLoadFromServer);

            _systemNotificationService.RegisterServiceResponse(serviceResponse.Status);

            return serviceResponse;
        }

        /// <summary>
        /// ReleaseTime
        /// </summary>
        /// <param name="timePeriod"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<string>> ReleaseTime(TimePeriod timePeriod)
        {
            // As with GetMattersInformation, the status is registered and the response is returned
            // whether or not it failed.
            ServiceResponse<string> serviceResponse = 
                await GetItkClient().ReleaseTime(timePeriod);

            _systemNotificationService.RegisterServiceResponse(serviceResponse.Status);

            return serviceResponse;
        }

        /// <summary>
        /// GetMessageReceiverConfigurationForUser
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<MessageTransportSettings>> GetMessageReceiverConfigurationForUser()
        {
            // Returned as is, with no status registration.
            return await GetItkClient().GetMessageReceiverConfigurationForUser();
        }

        /// <summary>
        /// GetSignInInformation
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<SignInInfo>> GetSignInInformation(string userName)
        {
            // Goes through the account, like ForgotPassword, and needs no client.
            return await GetItkAccount()
                .GetSignInInformation(userName);
        }

        /// <summary>
        /// Gets Timekeeping Stats
        /// </summary>
        /// <param name="timePeriod"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<TimekeepingStats>> GetTimekeepingStats(TimePeriod timePeriod)
        {
            // The TimePeriod is forwarded unchanged; compare GetTimekeepingStats2, which builds
            // its own request.
            return await GetItkClient().GetTimekeepingStats(timePeriod);
        }

        /// <summary>
        /// GetTimekeepingStats2
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<TimekeepingStats2>> GetTimekeepingStats2(DateTime startDate, PeriodMode period)
        {
            // Before the request is built, the start date is reduced to a date-only string by
            // FormatDateOnly and the period mode is turned into its string form by ToStringPeriod.
            return await GetItkClient().GetTimekeepingStats2(new Request_GetTimekeepingStats2
                {
                    PeriodStartDate = startDate.FormatDateOnly(),
                    PeriodType= period.ToStringPeriod()
                });
        }

        /// <summary>
        /// Gets WorkStats
        /// </summary>
        /// <param name="timePeriod"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<WorkStats>> GetWorkStats(TimePeriod timePeriod)
        {
            // Unlike GetWorkStats_ByMatter below, this does not register its status.
            return await GetItkClient().GetWorkStats(timePeriod);
        }

        /// <summary>
        /// Gets Calendar Preferences for user
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<List<ElvaVik.iTimeKeep.SDK.v3.Models.CalendarItemStatus>>> GetCalendarPreferences()
        {
            // Returns the SDK's CalendarItemStatus list as the client gives it.
            return await GetItkClient().GetCalendarPreferences();
        }

        /// <summary>
        /// GetWorkStats_ByMatter
        /// </summary>
        /// <param name="timePeriod"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<WorkStats_ByMatter>> GetWorkStats_ByMatter(TimePeriod timePeriod)
        {
            var result = await GetItkClient()
                .GetWorkStats_ByMatter(timePeriod);

            // Of the statistics calls in this class, only this one registers its status.
            _systemNotificationService.RegisterServiceResponse(result.Status);

            return result;
        }

        /// <summary>
        /// Loads the lookup values for the supplied lookup kind
        /// </summary>
        /// <param name="kind"></param>
        public async Task<ServiceResponse<List<LookupValue>>> LoadLookupValues(string kind)
        {
            // The kind string is forwarded unchanged to the client's GetLookupValues.
            return await GetItkClient().GetLookupValues(kind);
        }

        /// <summary>
        /// Loads User Subscriptions/Preferences
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<List<SubscriptionUserProfile>>> LoadUserSubscriptions()
        {
            // Needs the iTimeKeepClient cast, like SetActiveSubscription, because the subscription
            // calls are reached through that type.
            return await ((iTimeKeepClient) GetItkClient()).LoadUserSubscriptions();
        }

        /// <summary>
        /// Open a support ticket
        /// </summary>
        /// <param name="ticket"></param>
        public async Task<ServiceResponse<Response_OpenSupportTicket>> OpenSupportTicket(
            Request_OpenSupportTicket ticket)
        {
            // The request object is passed through and the response returned without checks.
            return await GetItkClient().OpenSupportTicket(ticket);
        }

        /// <summary>
        /// GetPrincipals
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<List<UserSummary>>> GetPrincipals()
        {
            // Keyed by the method name through nameof, with the same short expiration and
            // registration-inside-the-lambda pattern as GetMatterSuggestions.
            return await _cacheService.GetAndUpdateLocalCache(
                nameof(GetPrincipals), 
                async () =>
                {
                    ServiceResponse<List<UserSummary>> serviceResponse = 
                        await GetItkClient().GetPrincipals();

                    _systemNotificationService.RegisterServiceResponse(serviceResponse.Status);

                    return serviceResponse;
                }, ExpirationDays.ShortExpirationDays);
        }

        /// <summary>
        /// GetDelegates
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<List<UserSummary>>> GetDelegates()
        {
            // Not cached, unlike GetPrincipals. Each call reaches the client and registers its
            // status.
            ServiceResponse<List<UserSummary>> serviceResponse = 
                await GetItkClient().GetDelegates();

            _systemNotificationService.RegisterServiceResponse(serviceResponse.Status);

            return serviceResponse;
        }

        /// <summary>
        /// SearchPrincipals
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<List<UserSummary>>> SearchPrincipals(Request_Search request)
        {
            // Returned unregistered; only GetPrincipals and GetDelegates among the user lists
            // register.
            return await GetItkClient().SearchPrincipals(request);
        }

        /// <summary>
        /// StartDeviceRegistration
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_StartDeviceRegistration>> StartDeviceRegistration(
            Request_StartDeviceRegistration request)
        {
            // Device registration calls go through the client built on the current account, so
            // they use its environment and region.
            return await GetItkClient().StartDeviceRegistration(request);
        }

        /// <summary>
        /// CompleteDeviceRegistration
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_CompleteDeviceRegistration>> CompleteDeviceRegistration(
            Request_CompleteDeviceRegistration request)
        {
            // The completion response is returned unchecked.
            return await GetItkClient().CompleteDeviceRegistration(request);
        }

        /// <summary>
        /// RenewDeviceRegistration
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Response_CompleteDeviceRegistration>> RenewDeviceRegistration(
            Request_RenewDeviceRegistration request)
        {
            // Renewal answers with the same Response_CompleteDeviceRegistration type as
            // CompleteDeviceRegistration.
            return await GetItkClient().RenewDeviceRegistration(request);
        }

        /// <summary>
        /// Gets requests for pending delegation requests
        /// </summary>
        public async Task<ServiceResponse<Response_PendingDelegationRequests>> GetPendingDelegationRequests()
        {
            // Registers the status of the pending-requests call before returning it.
            ServiceResponse<Response_PendingDelegationRequests> serviceResponse = 
                await GetItkClient().GetPendingDelegationRequests();

            _systemNotificationService.RegisterServiceResponse(serviceResponse.Status);

            return serviceResponse;
        }

        /// <summary>
        /// RequestDelegateAccess
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="reason"></param>
        public async Task<ServiceResponse<Empty>> RequestDelegateAccess(
            int userId, 
            string reason)
        {
            // userId is sent as PrincipalUserId, together with the free-text reason.
            return await GetItkClient().RequestDelegateAccess(
                new Request_RequestDelegateAccess
                {
                    PrincipalUserId = userId,
                    RequestReason = reason
                });
        }

        /// <summary>
        /// CurrentServerLocationId
        /// </summary>
        public string CurrentServerLocationId { 
            get => _currentServerLocationId;
            set {
                // The reset runs only on a real change. Assigning the same id keeps the cached
                // account with its credentials, device id and token provider. Changing from one id
                // to another drops both objects, and the next call builds an account for the new
                // id.
                if (value != _currentServerLocationId)
                {
                    _currentServerLocationId = value;
                    ResetItkClient();
                }
            }
        }

        /// <summary>
        /// GetHostCertificateFileName
        /// </summary>
        /// <returns></returns>
        public string GetHostCertificateFileName()
        {
            // Any environment other than exactly "DEVELOPMENT", including null, maps to "pro". The
            // comparison is case-sensitive.
            var environment = GetItkAccount().Environment == "DEVELOPMENT" ?
                "dev" :
                "pro";
            
            // The region's enum name is lowercased. For a value with no named member, GetName
            // returns null and the result ends in a bare hyphen, such as "pro-".
            var region = Enum.GetName(typeof(Region), GetItkAccount().Region)?.ToLower();

            // For example, environment "DEVELOPMENT" with a region whose name is Abc gives
            // "dev-abc".
            return $"{environment}-{region}";
        }

        /// <summary>
        /// GetDomainDataCenterUrl
        /// </summary>
        /// <returns></returns>
        public string GetDomainDataCenterUrl()
        {
            // Built by the account, so the URL reflects the environment and region the account was
            // created with.
            return GetItkAccount().BuildBaseUrl("");
        }

        /// <summary>
        /// ResetItkClient
        /// </summary>
        public void ResetItkClient()
        {
            // Both objects are dropped together, so GetItkAccount and GetItkClient rebuild a
            // matching pair. State set on the old account goes with it: credentials from the
            // string overload, device id, principal user and token provider.
            _itkAccount = null;
            _itkClient = null;
        }

        /// <summary>
        /// GetRegionDataCenter
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public async Task<string> GetRegionDataCenter(string email)
        {
            // The lookup runs on the current account, which may be built just for this call.
            var response = await GetItkAccount().GetRegionDataCenter(email);

            // The account is dropped after the lookup, so the next call builds one from the vault
            // region and server location as they then stand, instead of reusing the account used
            // here.
            ResetItkClient();

            // On an error status, this returns the name of the Region member whose value is zero,
            // or null if there is none. Otherwise the server's string is returned unchanged.
            return response.Status.IsError() ?
                Enum.GetName(typeof(Region), default(Region)) :
                response.Response;
        }

        /// <summary>
        /// ResolveDelegateRequest
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="approveOrDeny"></param>
        public async Task<ServiceResponse<Empty>> ResolveDelegateRequest(
            int userId,
            bool approveOrDeny)
        {
            // approveOrDeny travels as ApproveOrDenyRequest for the delegate identified by userId.
            return await GetItkClient().ResolveDelegateRequest(
                new Request_ResolveDelegateRequest
                {
                    DelegateUserId = userId,
                    ApproveOrDenyRequest = approveOrDeny
                });
        }

        /// <summary>
        /// RevokeDelegateAccess
        /// </summary>
        /// <param name="userId"></param>
        public async Task<ServiceResponse<Empty>> RevokeDelegateAccess(int userId)
        {
            // Only the delegate id is sent, and the response is returned unchecked.
            return await GetItkClient().RevokeDelegateAccess(
                new Request_RevokeDelegateAccess
                {
                    DelegateUserId = userId
                });
        }

        /// <summary>
        /// Save Property Value. It makes asynchronous call to the Api from which it does SaveProperty operation
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <param name="forPrincipal"></param>
        public async Task SavePropertyValue(
            string propertyName, 
            string propertyValue, 
            bool forPrincipal)
        {
            // Nothing is returned to the caller and no status is checked here, so a failed save
            // surfaces only if the client call throws.
            await GetItkClient().SavePropertyValue(propertyName, propertyValue, forPrincipal);
        }

        /// <summary>
        /// SetAppTrackingDeniedProperty
        /// </summary>
        /// <param name="value"></param>
        public async Task SetAppTrackingDeniedProperty(bool value)
        {
            // Same pattern as SavePropertyValue: awaited, with no status check.
            await GetItkClient().SetAppTrackingDeniedProperty(value);
        }

        /// <summary>
        /// GetTimeColors
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<List<TimeColor>>> GetTimeColors()
        {
            // The color list is returned as the client gives it.
            return await GetItkClient()
                .GetTimeColors();
        }

        /// <summary>
        /// GetTimerCategoriesForUser
        /// </summary>
        /// <returns></returns>
        public async Task<ServiceResponse<List<TimerCategory>>> GetTimerCategoriesForUser()
        {
            // Returned unchecked and uncached, so every call reaches the client.
            return await GetItkClient()
                .GetTimerCategoriesForUser();
        }

        /// <summary>
        /// SetTimerCategory
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="timeEntryId"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<TimeEntry>> SetTimerCategory(int? categoryId, string timeEntryId)
        {
            // A null categoryId is sent as 0, so null and 0 reach the server identically.
            return await GetItkClient()
                .SetTimerCategory(new Request_SetCategory
                {
                    CategoryId = categoryId ?? 0,
                    TimeEntryId = timeEntryId
                });
        }

        /// <summary>
        /// SetCategoryColor
        /// </summary>
        /// <returns></returns>
        public async Task<Empty> SetCategoryColor(Request_SetCategory setCategory)
        {
            return await Task.FromResult(new Empty());
        }

        /// <summary>
        /// SetCredentials
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void SetCredentials(string userName, string password)
        {
            // Unlike the AccountCredentials overload, this updates only the account. The vault is
            // left untouched and no authentication token is set, so a reset loses these
            // credentials.
            GetItkAccount().SetCredentials(new AccountCredentials
            {
                UserName = userName,
                Password = password
            });
        }

        /// <summary>
        /// SetPrincipalUser
        /// </summary>
        /// <param name="userId"></param>
        public void SetPrincipalUser(int userId)
        {
            // Stored on the current account only; ResetItkClient discards it together with the
            // account.
            GetItkAccount().SetPrincipalUser(userId);
        }

        /// <summary>
        /// UpdateUserProfile
        /// </summary>
        /// <param name="update"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Empty>> UpdateUserProfile(UserProfile update)
        {
            // The profile update is forwarded and its response returned unchecked.
            return await GetItkClient()
                .UpdateUserProfile(update);
        }

        /// <summary>
        /// GetTimecardRecommenderClient
        /// </summary>
        /// <returns></returns>
        public TimecardRecommenderClient_v1 GetTimecardRecommenderClient()
        {
            // Builds a new recommender client on each call, sharing the cached account. A
            // recommender client obtained before ResetItkClient keeps the old account.
            return new TimecardRecommenderClient_v1(GetItkAccount());
        }

        /// <summary>
        /// HasJWTToken
        /// </summary>
        /// <returns></returns>
        public bool HasJWTToken()
        {
            // Builds the account if needed. Returns true only when the account's JWT is non-null.
            return GetItkAccount().JWT != null;
        }

        /// <summary>
        /// GetTimerHistory
        /// </summary>
        /// <param name="timeEntryId"></param>
        /// <returns></returns>
        public async Task<IEnumerable<TimerHistoryItem>> GetTimerHistory(string timeEntryId)
        {
            // In demo mode, the fixed sample history is returned and the server is never called.
            if (SettingsApp.Current().InDemoMode)
                return GetTimerHistoryRecords();

            var serviceResponse = await GetItkClient().GetTimerHistory(timeEntryId);

            // A failed status becomes an ApiCallException that carries it.
            if (serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            // A missing Response or TimerHistory yields null rather than an empty sequence, so
            // callers must check for null.
            return serviceResponse
                .Response
                ?.TimerHistory
                ?.ToTimerHistoryItems();
        }

        /// <summary>
        /// RevertTimerHistoryTo
        /// </summary>
        /// <param name="timerHistoryId"></param>
        /// <param name="timeEntryVersion"></param>
        /// <returns></returns>
        public async Task RevertTimerHistoryTo(string timerHistoryId, TimeEntryVersion timeEntryVersion)
        {
            // Demo mode makes the revert a no-op that reports success.
            if (SettingsApp.Current().InDemoMode) return;
            
            // timerHistoryId must parse as an int; for example, "11" becomes 11. A non-numeric id
            // throws FormatException before any request is sent.
            var serviceResponse = await GetItkClient().RestoreTimerHistory(new Request_RestoreTimer
            {
                HistoryId = int.Parse(timerHistoryId),
                TimeEntryInfo = timeEntryVersion
            });

            // Only failure is reported, by an exception; success returns nothing.
            if (serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);
        }

        /// <summary>
        /// SaveShortCut
        /// </summary>
        /// <param name="shortCut"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public async Task<ServiceResponse<Empty>> SaveShortCut(ShortCut shortCut)
        {
            // Checked before the client is touched, so a null shortcut fails with
            // ArgumentNullException without building an account.
            if (shortCut is null)
                throw new ArgumentNullException(nameof(shortCut));

            // The shortcut's Key becomes the Anchor and its Text becomes the ExpandedText of the
            // SDK model.
            var serviceResponse = await GetItkClient().SaveShortcut(new ElvaVik.iTimeKeep.SDK.v3.Models.ItkShortcut
                {
                    Anchor = shortCut.Key,
                    ExpandedText = shortCut.Text
                });

            // Errors throw. On success the whole response is returned, not just its payload.
            if (serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse;
        }

        /// <summary>
        /// DeleteShortCut
        /// </summary>
        /// <param name="shortCut"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public async Task<ServiceResponse<Empty>> DeleteShortCut(ShortCut shortCut)
        {
            if (shortCut is null)
                throw new ArgumentNullException(nameof(shortCut));

            // Deletion is keyed by the shortcut's Key alone; its Text is not sent.
            var serviceResponse = await GetItkClient().DeleteShortcut(shortCut.Key);

            if (serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse;
        }

        #endregion IAlvatiaWebApiService

        #region Smart Teams

        /// <summary>
        /// GetSmartTeamInfo
        /// </summary>
        /// <param name="timeCardId"></param>
        /// <returns></returns>
        public async Task<SmartTeamInfo> GetSmartTeamInfo(string timeCardId)
        {
            // Offline, this returns an empty SmartTeamInfo rather than null, which lets callers
            // tell offline apart from a failed call.
            if (!_connectivityService.HasInternet())
                return new SmartTeamInfo();
            
            var serviceResponse = await GetItkClient().GetTimecardParticipants(timeCardId);

            // An error status and a missing response both give null.
            if (serviceResponse.Status.IsError())
                return null;

            if (serviceResponse.Response is null)
                return null;
            
            // Participants are converted through ToParticipants and materialized with ToList. The
            // creator and creation time are copied as they are.
            return new SmartTeamInfo
            {
                Participants = serviceResponse
                    .Response
                    .Participants
                    .ToParticipants()
                    .ToList(),
                CreatedBy = serviceResponse.Response.CreatedByUser,
                CreatedDateTime = serviceResponse.Response.CreatedOn,
            };
        }

        /// <summary>
        /// GetTeamForMatters
        /// </summary>
        /// <param name="matterId"></param>
        /// <returns></returns>
        public async Task<IEnumerable<SmartTeam>> GetTeamForMatters(
            List<string> matterId)
        {
            // Offline gives an empty list, while a failed status gives null.
            if (!_connectivityService.HasInternet())
                return new List<SmartTeam>();
            
            var serviceResponse = await GetItkClient().GetMatterParticipants(matterId);

            if (serviceResponse.Status.IsError())
                return null;

            // Select is lazy: each SmartTeam is built only when the result is enumerated. A null
            // Response gives null.
            return serviceResponse
                .Response?
                .Select(x => new SmartTeam{ MatterId = x.MatterId, Team =  x.Users});
        }

        /// <summary>
        /// AddParticipants
        /// </summary>
        /// <param name="timeCardId"></param>
        /// <param name="smartTeamInfo"></param>
        public async Task AddParticipants(string timeCardId, SmartTeamInfo smartTeamInfo)
        {
            //WE'RE ONLY GETTING THE USER ID
            var serviceResponse = await GetItkClient().AddParticipantsToTimecard(
                new ElvaVik.iTimeKeep.SDK.v3.Models.Request_AddSmartTeamParticipants()
                {
                    timecardId = timeCardId,
                    UserIds = smartTeamInfo.Participants
                        .Select(x => x.User.UserId).ToList()
                });

            // Unlike GetSmartTeamInfo, a failure here throws ApiCallException instead of returning
            // null, and no connectivity check is made first.
            if (serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);
        }

        #endregion

        #region Home Timer

        /// <summary>
        /// ReleaseTimeCards
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public async Task<int> ReleaseTimeCards(IEnumerable<string> ids)
        {
            // When IsNullOrEmpty reports true, 0 is returned without any request.
            if (ids.IsNullOrEmpty())
                return 0;

            // The ids are copied into a list for the client, so a lazy sequence is enumerated at
            // this point.
            var serviceResponse = await GetItkClient().ReleaseTimecardsById(ids.ToList());
            
            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            var releasedTimeCards = serviceResponse.Response;
            // A missing count is read as 0. A result of 0 can therefore mean empty input, no
            // released cards or an absent count.
            return releasedTimeCards ?? 0;
        }

        #endregion

        #region Oasis

        /// <summary>
        /// AddTemporaryMatter
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<Matter> AddTemporaryMatter(string name)
        {
            var serviceResponse = await GetItkClient()
                .AddTemporaryMatter(name);
            
            // Errors throw. Otherwise the created Matter is returned, which is null if the
            // response carries none.
            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse.Response;
        }

        /// <summary>
        /// UpdateTemporaryMatter
        /// </summary>
        /// <param name="matterId"></param>
        /// <param name="matterName"></param>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<Matter> UpdateTemporaryMatter(string matterId, string matterName)
        {
            // matterId and matterName map to TempMatterId and TempMatterName.
            var serviceResponse = await GetItkClient()
                .UpdateTemporaryMatter(new Request_UpdateTemporaryMatter
                {
                    TempMatterId = matterId,
                    TempMatterName = matterName
                });
            
            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse.Response;
        }

        /// <summary>
        /// DeleteTemporaryMatter
        /// </summary>
        /// <param name="matterId"></param>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task DeleteTemporaryMatter(string matterId)
        {
            var serviceResponse = await GetItkClient()
                .DeleteTemporaryMatter(matterId);
            
            // Success returns nothing; failure throws ApiCallException with the status.
            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);
        }

        /// <summary>
        /// GetTemporaryMatters
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<List<Matter>> GetTemporaryMatters()
        {
            // Uses the cache service's Fetch under the literal key "TemporaryMatters" with the
            // short expiration. Inside the factory, a failed status throws; how Fetch treats that
            // exception is decided by the cache service.
            var matters = await _cacheService.
                Fetch("TemporaryMatters", async () =>
                {
                    var serviceResponse = await GetItkClient()
                        .GetTemporaryMatters();
                    if (serviceResponse.Status.IsError())
                        throw new ApiCallException(serviceResponse.Status);
                    return serviceResponse.Response;
                }, ExpirationDays.ShortExpirationDays);

            // A null result becomes an empty list, so a normal return from this method is never
            // null.
            return matters ?? new List<Matter>();
        }

        /// <summary>
        /// AddRunningTimeEntryFromOffline
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<Response_TimeEntryChange> AddRunningTimeEntryFromOffline(
            Request_TimeEntryChange request)
        {
            // Sends an entry created while offline through AddSyncOfflineTimeEntry. Errors throw;
            // otherwise the change payload is returned.
            var serviceResponse = await GetItkClient()
                .AddSyncOfflineTimeEntry(request);
            
            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse.Response;
        }

        /// <summary>
        /// UpdateRunningTimeEntryFromOffline
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<Response_TimeEntryChange> UpdateRunningTimeEntryFromOffline(
            Request_TimeEntryChange request)
        {
            // The update counterpart, through UpdateSyncOfflineTimeEntry, with the same error
            // handling.
            var serviceResponse = await GetItkClient()
                .UpdateSyncOfflineTimeEntry(request);

            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse.Response;
        }
        #endregion

        #region Princess

        /// <summary>
        /// GetPrincipalPermissions
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<List<string>> GetPrincipalPermissions()
        {
            var serviceResponse = await GetItkClient()
                .GetPrincipalPermissions();
            
            // The permission strings are returned as given; a failed status throws instead.
            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse.Response;
        }

        #endregion

        #region Profile

        /// <summary>
        /// UploadAvatar
        /// </summary>
        /// <param name="avatar"></param>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<string> UploadAvatar(string avatar)
        {
            // The avatar string is passed unchanged, and the server's string reply is returned.
            var serviceResponse = await GetItkClient()
                .UploadAvatar(avatar);
            
            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse.Response;
        }

        /// <summary>
        /// DeleteAvatar
        /// </summary>
        /// <exception cref="ApiCallException"></exception>
        public async Task DeleteAvatar()
        {
            var serviceResponse = await GetItkClient()
                .DeleteAvatar();
            
            // Deleting needs no argument; only an error status has an effect, by throwing.
            if(serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);
        }

        /// <summary>
        /// GetThriveDailyGoal
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<Response_ThrivePeriodGoal> GetThriveDailyGoal()
        {
            var response = await GetItkClient().GetThriveDailyGoal();

            // A failed status throws; otherwise the goal payload is returned, null if absent.
            if (response.Status.IsError())
            {
                throw new ApiCallException(response.Status);
            }

            return response.Response;
        }
        #endregion

        #region Timers

        /// <summary>
        /// GetTimers
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<Response_GetTimers> GetTimers(Request_GetTimers request)
        {
            // ProtectCallUntil receives three things: the live call, a fallback that yields a
            // Response_GetTimers with both lists empty, and the date from ProtectedDateCalls.
            // Which delegate supplies the result is decided there.
            return await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().GetTimers(request);
                        // Inside the live call, a failed status throws ApiCallException, so the
                        // first delegate yields a payload only when the status is not an error.
                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return serviceResponse.Response;
                    },
                    ()=>
                    {
                        // The fallback needs no network and fills both lists with empty, non-null
                        // lists.
                        return Task.FromResult(new Response_GetTimers
                        {
                            TheMatters = new List<Matter>(),
                            TheTimeEntries = new List<TimeEntry>()
                        });
                    },
                    ProtectedDateCalls.DateForBackendProtection);
        }

        #endregion Timers
        
        #region SAML

        /// <summary>
        /// GetSamlAuthnRequest
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        /// <exception cref="ApiCallException"></exception>
        public async Task<Response_GetSamlAuthnRequest> GetSamlAuthnRequest(string email)
        {
            // The application name is fixed to "itk" and the email goes in as Username. The call
            // goes through the account and builds no client.
            var serviceResponse = await GetItkAccount()
                .GetSamlAuthnRequest(new Request_GetSamlAuthnRequest
                {
                    ApplicationName = "itk",
                    Username = email
                });

            if (serviceResponse.Status.IsError())
                throw new ApiCallException(serviceResponse.Status);

            return serviceResponse.Response;
        }
        
        #endregion

        /// <summary>
        /// DeleteTimerTemplate
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task DeleteTimerTemplate(string request)
        {
            // Both delegates yield a new Empty, so the awaited value carries no information. The
            // method's outcome is whether it completes or throws.
            await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().DeleteTimerTemplate(request);
                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return new Empty();
                    },
                    () =>
                    {
                        return Task.FromResult(new Empty());
                    },
                    ProtectedDateCalls.DateForBackendProtection);

        }

        /// <summary>
        /// CreateTimerTemplate
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<Response_TimerChange> CreateTimerTemplate(Request_TimerChange request)
        {
            // Same protected pattern. The fallback gives a new Response_TimerChange whose fields
            // hold their defaults.
            return await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().CreateTimerTemplate(request);
                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return serviceResponse.Response;
                    },
                    () =>
                    {
                        return Task.FromResult(new Response_TimerChange());
                    },
                    ProtectedDateCalls.DateForBackendProtection);

        }

        /// <summary>
        /// UpdateOrderTime
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task UpdateOrderTime(Request_TimerOrder request)
        {
            // Follows the same protected pattern as DeleteTimerTemplate, calling the client's
            // UpdateOrderTimer with the request unchanged.
            await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().UpdateOrderTimer(request);
                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return Task.CompletedTask;
                    },
                    () =>
                    {
                        return Task.FromResult(Task.CompletedTask);
                    },
                    ProtectedDateCalls.DateForBackendProtection);

        }

        /// <summary>
        /// PinTimer
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task PinTimer(string request)
        {
            // The string request is passed as is to the client's PinTimer inside the protected
            // call.
            await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().PinTimer(request);
                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return Task.CompletedTask;
                    },
                    () =>
                    {
                        return Task.FromResult(Task.CompletedTask);
                    },
                    ProtectedDateCalls.DateForBackendProtection);
        }

        /// <summary>
        /// UnpinTimer
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task UnpinTimer(string request)
        {
            // Mirrors PinTimer, calling the client's UnPinTimer.
            await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().UnPinTimer(request);
                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return Task.CompletedTask;
                    },
                    () =>
                    {
                        return Task.FromResult(Task.CompletedTask);
                    },
                    ProtectedDateCalls.DateForBackendProtection);
        }

        /// <summary>
        /// UpdateTemplate
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<Response_TimerChange> UpdateTemplate(Request_TimerChange request)
        {
            // Same protected pattern as CreateTimerTemplate, with the same default-valued fallback
            // response.
            return await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().UpdateTemplate(request);
                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return serviceResponse.Response;
                    },
                    () =>
                    {
                        return Task.FromResult(new Response_TimerChange());
                    },
                    ProtectedDateCalls.DateForBackendProtection);
        }

        /// <summary>
        /// CreatePauseTimer
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<TimeEntry> CreatePauseTimer(TimeEntry request)
        {
            // The fallback here gives a new TimeEntry with default values rather than null.
            return await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().CreatePausedTimer(request);
                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return serviceResponse.Response;
                    },
                    () =>
                    {
                        return Task.FromResult(new TimeEntry());
                    },
                    ProtectedDateCalls.DateForBackendProtection);
        }

        /// <summary>
        /// GetBlacklistedEvents
        /// </summary>
        /// <returns></returns>
        public async Task<List<string>> GetBlacklistedEvents()
        {
            // The fallback gives an empty list of event names.
            return await ProtectionUtils
                .ProtectCallUntil(async () =>
                    {
                        var serviceResponse = await GetItkClient().GetBlacklistedEvents();

                        if (serviceResponse.Status.IsError())
                            throw new ApiCallException(serviceResponse.Status);

                        return serviceResponse.Response;
                    },
                    () =>
                    {
                        return Task.FromResult(new List<string>());
                    },
                    ProtectedDateCalls.DateForBackendProtection);

        }
        #region Private Methods

        /// <summary>
        /// GetItkAccount
        /// </summary>
        /// <returns></returns>
        private iTimeKeepAccount GetItkAccount()
        {
            // Returns the cached account. Only the first call after construction or after a reset
            // builds one.
            if (_itkAccount is not null)
                return _itkAccount;
            
            // The environment comes from CurrentServerLocationId, and the device id and region
            // come from the vault as read at build time. Later vault changes reach the account
            // only after a reset.
            var options = new iTimeKeepAccount.AccountOptions
            {
                Environment = CurrentServerLocationId,
                DeviceId = _vaultService.DeviceId,
                Region = _vaultService.Region.ToEnumValue<Region>()
            };

            // For example, a PlatformName of Abc gives the application name "iTimeKeep.Abc".
            var appName = $"iTimeKeep.{_deviceContext.PlatformName}";

            // A custom handler is requested from the HTTP handler service for each new account.
            _itkAccount = new iTimeKeepAccount(
                appName,
                null,
                options,
                _httpMessageHandlerService.GetCustomHttpMessageHandler());

            return _itkAccount;
        }

        /// <summary>
        /// GetItkClient
        /// </summary>
        /// <returns></returns>
        private iTimeKeepClient_Private GetItkClient()
        {
            // The cached client is returned as is, so demo mode is read only when a client is
            // built. Switching modes takes effect after ResetItkClient.
            if (_itkClient is not null)
                return _itkClient;

            if (SettingsApp.Current().InDemoMode)
            {
                // The demo client is built on the same account that a live client would use.
                _itkClient = new iTK_UniversalCore.Demo.iTimeKeepClient_DEMO(GetItkAccount());
            }
            else
            {
                // The live client is built on the current account, creating that account first if
                // needed.
                _itkClient = new iTimeKeepClient_Private(GetItkAccount());
            }

            return _itkClient;
        }

        /// <summary>
        /// GetTimerHistoryRecords
        /// </summary>
        private IEnumerable<TimerHistoryItem> GetTimerHistoryRecords()
        {
            // Fixed sample history for demo mode. It is dated relative to today, so it always
            // spans the last few days.
            var records = new List<TimerHistoryItem>();

            // The first record is the entry being added three days ago, with TimeInMilliseconds at
            // 0.
            records.Add(new TimerHistoryItem { 
                Id = "1", 
                Status = TimerHistoryStatus.Added,
                RegisteredTime = DateTime.Today.AddDays(-3), 
                TimeInMilliseconds = 0, });

          
            // Thirty seconds after the add, the record shows 30000 ms, which is 30 seconds.
            records.Add(new TimerHistoryItem { 
                Id = "2", 
                Status = TimerHistoryStatus.Started,
                RegisteredTime = DateTime.Today.AddDays(-3).AddSeconds(30), 
                TimeInMilliseconds = 30000,});

            // The next day's pause keeps the same 30000 ms.
            records.Add(new TimerHistoryItem { 
                Id = "3",
                Status = TimerHistoryStatus.Paused,
                RegisteredTime = DateTime.Today.AddDays(-2),
                TimeInMilliseconds = 30000, });

            // A start 90 seconds into the day before yesterday shows 120000 ms, that is 2 minutes.
            records.Add(new TimerHistoryItem {
                Id = "4",
                Status = TimerHistoryStatus.Started,
                RegisteredTime = DateTime.Today.AddDays(-2).AddSeconds(90),
                TimeInMilliseconds = 120000, });

            // The stop one second after that start shows 180000 ms, or 3 minutes.
            records.Add(new TimerHistoryItem { 
                Id = "5",
                Status = TimerHistoryStatus.Stopped,
                RegisteredTime = DateTime.Today.AddDays(-2).AddSeconds(91),
                TimeInMilliseconds = 180000, });

            records.Add(new TimerHistoryItem { 
                Id = "6", 
                Status = TimerHistoryStatus.Paused,
                RegisteredTime = DateTime.Today.AddDays(-1),
                TimeInMilliseconds = 180000, });

            // A start 180 seconds into yesterday shows 320000 ms.
            records.Add(new TimerHistoryItem {
                Id = "7",
                Status = TimerHistoryStatus.Started,
                RegisteredTime = DateTime.Today.AddDays(-1).AddSeconds(180),
                TimeInMilliseconds = 320000, });

            // Today's pause keeps 320000 ms.
            records.Add(new TimerHistoryItem { 
                Id = "8",
                Status = TimerHistoryStatus.Paused, 
                RegisteredTime = DateTime.Today,
                TimeInMilliseconds = 320000,});

            // The reverted record is dated DateTime.Now plus 240 seconds, so it is later than
            // every other record. Its RevertedFromDate points back two days and it holds 30000 ms.
            records.Add(new TimerHistoryItem { 
                Id = "11",
                Status = TimerHistoryStatus.Reverted, 
                RegisteredTime = DateTime.Now.AddSeconds(240),
                RevertedFromDate = DateTime.Today.AddDays(-2),
                TimeInMilliseconds = 30000, });

            // Returned as a new list on each call, so callers may change it freely.
            return records;
        }

        #endregion Private Methods
    }
}
