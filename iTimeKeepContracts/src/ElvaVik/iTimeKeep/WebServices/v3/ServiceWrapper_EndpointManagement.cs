using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElvaVik.iTimeKeep.WebServices.v3
{
    /// <summary>
    /// This service proxy implements endpoint registration and related functions.
    /// </summary>
    public class ServiceWrapper_EndpointManagement : ServiceProxyBase, iEndpointManagement, iTimeKeepAPI, iImportManagement
    {

        #region CTOR
        /// <summary>
        /// Both arguments go to the base unchanged. This wrapper keeps no state of its own, so
        /// every call below depends only on what the base holds.
        /// </summary>
        public ServiceWrapper_EndpointManagement(string baseURL, bool noInternet = false)
            : base(baseURL, noInternet)
        {
        }
        #endregion

        #region PREFIX
        protected override string GetRoutePrefix()
        {
            // The routes below start without a slash and this prefix ends with one. Keep that
            // pairing when adding routes.
            return "itimekeep/v3/bc/";
        }
        #endregion

        #region ENDPOINTS

        /// <summary>
        /// This method allows an instance of Alvatia Connect endpoint software to register itself as an Alvatia Connect endpoint.
        /// </summary>
        /// <param name="endpointInfo"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<EndpointRegistrationInformation>> RegisterEndpoint(ServiceRequest<EndpointRegistrationInformation> endpointInfo)
        {
            // The first type argument is the request payload type and the second is the response
            // payload type, matching ServiceRequest<T> and ServiceResponse<T> in the signature.
            // Every method in this class follows this pattern.
            return await Post<EndpointRegistrationInformation, EndpointRegistrationInformation>(endpointInfo, "endpoint/register");
        }

        /// <summary>
        /// This method allows an Alvatia Connect endpoint to initiate the activation process. The response contains the activation information
        /// for the endpoint.
        /// </summary>
        /// <param name="endpointId">The identifier of the Alvatia Connect endpoint that is ready for activation.</param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<EndpointActivationInformation>> RequestActivation(ServiceRequest<int> endpointId)
        {
            // The activation calls all send only the endpoint id as an int, so the route string
            // alone decides the action. A wrong route still compiles and type-checks.
            return await Post<int, EndpointActivationInformation>(endpointId, "endpoint/requestactivate");
        }

        /// <summary>
        /// This method allows an endpoint to confirm its activation process.
        /// </summary>
        /// <param name="endpointId"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<Empty>> ConfirmActivation(ServiceRequest<int> endpointId)
        {
            // Confirmation carries the same int id as the activation request and returns no data
            // beyond the response envelope.
            return await Post<int, Empty>(endpointId, "endpoint/confirmactivate");
        }

        /// <summary>
        /// This method allows an endpoint to be deactivated.
        /// </summary>
        /// <param name="endpointId">The identifier of the Alvatia Connect endpoint that is being deactivated.</param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<Empty>> DeactivateEndpoint(ServiceRequest<int> endpointId)
        {
            return await Post<int, Empty>(endpointId, "endpoint/deactivate");
        }

        /// <summary>
        /// This method allows an Alvatia Connect endpoint to cease its use by the Alvatia Connect platform.
        /// </summary>
        /// <param name="endpointId">The identifier of the Alvatia Connect endpoint that is being unregistered.</param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<Empty>> UnregisterEndpoint(ServiceRequest<int> endpointId)
        {
            return await Post<int, Empty>(endpointId, "endpoint/unregister");
        }
        #endregion

        #region TALKBACK

        /// <summary>
        /// This method allows a registered and activated Alvatia Connect endpoint to signal to Alvatia Connect services that it is operational.
        /// The response contains a directive for the endpoint.
        /// </summary>
        /// <param name="endpointId"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<AlvatiaConnectDirective>> SendHeartBeat(ServiceRequest<int> endpointId)
        {
            // Per the summary, the endpoint should be registered and activated before sending
            // heartbeats. The directive in the reply is how the service tells the endpoint what to
            // do next.
            return await Post<int,AlvatiaConnectDirective>(endpointId, "endpoint/heartbeat");
        }

        #endregion

        #region progress and logging

        /// <summary>
        /// This method allows an Alvatia Connect endpoint to log a number of events in one operation.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<Empty>> LogEndpointEvents(ServiceRequest<List<ExternalEventInformation>> request)
        {
            // All events go in a single request, so even an empty list makes a round trip.
            return await Post<List<ExternalEventInformation>, Empty>(request, "endpoint/logevents");
        }
        #endregion

        #region CONFIG

        /// <summary>
        /// This method retrieves query definitions within the current subscription.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<PropertyInfo>> GetQueryDefinitions(ServiceRequest<string> request)
        {
            // The payload is a string and the reply is a single PropertyInfo, despite the plural
            // method name.
            return await Post<string, PropertyInfo>(request, "query/get");
        }

        /// <summary>
        /// This method allows the endpoint to set one or more query defintions within the current subscription.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<bool>> SetQueryDefinitionsForSubscription(ServiceRequest<Request_QueryDefinition> request)
        {
            // The bool payload reports the outcome separately from the response envelope.
            return await Post<Request_QueryDefinition, bool>(request, "query/set");
        }
        #endregion

        #region endpoint users
        /// <summary>
        /// This method allows an endpoint application to request user profile information for a set of users within the current subscription.
        /// </summary>
        /// <param name="forTheseUserIds"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<List<UserProfile>>> GetProfileForSubscriptionUsers(ServiceRequest<List<int>> forTheseUserIds)
        {
            // Subscription user ids are ints here. The Livestream wrapper looks up profiles by
            // local user ids given as strings instead.
            return await Post<List<int>, List<UserProfile>>(forTheseUserIds, "user/profile/get");
        }

        /// <summary>
        /// This method allows an Alvatia Connect endpoint to retrieve a concise roster of users within the current subscription.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<List<UserSummary>>> GetAllAlvatiaConnectUsers(ServiceRequest<Empty> request)
        {
            // This route uses plural "users", unlike "user/profile/get" above. No route string is
            // derived from another, so each must be spelled exactly.
            return await Post<Empty, List<UserSummary>>(request, "users/get");
        }

        /// <summary>
        /// This method retrieves version information for the platform.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<VersionInformation>> GetVersion(ServiceRequest<Empty> request)
        {
            // This route sits directly under the prefix with no resource segment.
            return await Post<Empty, VersionInformation>(request, "getversion");
        }

        public virtual async Task<ServiceResponse<TestBatteryResults>> Test(ServiceRequest<TestBattery> testInfo)
        {
            return await Post<TestBattery, TestBatteryResults>(testInfo, "test");
        }
        #endregion

        #region IMPORT MANAGEMENT
        /// <summary>
        /// This service method allows the Alvatia Connect endpoint to lock and obtain the pending time entries.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<List<TimeEntry>>> LockPendingTimeEntries(ServiceRequest<Request_LockPendingTimeEntries> request)
        {
            // Entries returned here stay locked until they are released through UnlockTimeEntries.
            // A caller that fails partway through should still unlock what it obtained.
            return await Post<Request_LockPendingTimeEntries, List<TimeEntry>>(request, "import/entries/lock");
        }

        /// <summary>
        /// This method obtains the local user ids which correspond to the given subscription user ids.
        /// </summary>
        /// <param name="forTheseUserIds"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<List<NameValuePair>>> GetLocalUserIdsForSubscriptionUsers(ServiceRequest<List<int>> forTheseUserIds)
        {
            // The result is a list of name/value pairs rather than a dictionary, so the type alone
            // does not rule out duplicate or missing ids.
            return await Post<List<int>, List<NameValuePair>>(forTheseUserIds, "users/localuserid/get");
        }

        
        /// <summary>
        /// This service method allows a Alvatia Connect endpoint to release records that had previously been obtained through the LockPendingTimeEntries method.
        /// </summary>
        /// <param name="unlockInformation"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<Empty>> UnlockTimeEntries(ServiceRequest<Request_UnlockTimeEntries> unlockInformation)
        {
            // Only records previously obtained through LockPendingTimeEntries are meant to be
            // released here. Which ones is carried in Request_UnlockTimeEntries.
            return await Post<Request_UnlockTimeEntries, Empty>(unlockInformation, "import/entries/unlock");
        }

        /// <summary>
        /// This service method allows the Alvatia Connect endpoint to count the number of entries that are available to be imported.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<int>> CountPendingTimeEntries(ServiceRequest<Empty> request)
        {
            // The count comes from a separate call, so it can differ from what a later lock
            // returns if entries change in between.
            return await Post<Empty,int>(request, "import/entries/count");
        }

        /// <summary>
        /// This method allows an import module to push pending time entries.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<bool>> PushPendingTimeEntries(ServiceRequest<Empty> request)
        {
            return await Post<Empty, bool>(request, "import/entries/push");
        }
        #endregion

        #region SERVICE ACCOUNT MANAGEMENT
        /// <summary>
        /// This service method allows an authorized Alvatia Connect software component to obtain a service account.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<Response_ServiceAccount>> GetServiceAccount(ServiceRequest<Request_ServiceAccount> deviceId)
        {
            return await Post<Request_ServiceAccount, Response_ServiceAccount>(deviceId, "serviceaccount/get");
        }

        /// <summary>
        /// This service method allows a service to request that its service account be refreshed.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<string>> RefreshServiceAccount(ServiceRequest<Empty> request)
        {
            // Unlike GetServiceAccount, refresh sends no payload and returns only a string.
            return await Post<Empty, string>(request, "serviceaccount/refresh");
        }
        #endregion

        #region AUTOMATIC UPGRADE
        /// <summary>
        /// This service method allows a Alvatia Connect component to determine if a newer version is available.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<bool>> IsUpgradeAvailable(ServiceRequest<string> subscriptionId)
        {
            // The string payload is passed through as given; nothing here checks it.
            return await Post<string, bool>(subscriptionId, "autoupdate/isavailable");
        }

        /// <summary>
        /// This service method prepares a Alvatia Connect component to download a newer version.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<Response_BCUpgrade>> DownloadNewComponent(ServiceRequest<string> subscriptionId)
        {
            // This takes the same string payload type as IsUpgradeAvailable, so one request object
            // can serve both calls in sequence.
            return await Post<string, Response_BCUpgrade>(subscriptionId, "autoupdate/download");
        }
        #endregion
    }
}
