using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3.Livestream;
using Newtonsoft.Json;

namespace ElvaVik.iTimeKeep.WebServices.v3
{
    /// <summary>
    /// A class that encapsulates service calls for the Livestream API.
    /// </summary>
    internal class ServiceWrapper_Livestream : ServiceProxyBase, iLivestream, iTimeKeepAPI
    {
        /// <summary>
        /// Session class for the Livestream API.
        /// </summary>
        /// <param name="baseURL"></param>
        /// <param name="noInternet"></param>
        public ServiceWrapper_Livestream(string baseURL, bool noInternet = false)
            : base(baseURL, noInternet)
        {
        }

        /// <summary>
        /// Request path prefix for the Livestream API.
        /// </summary>
        /// <returns></returns>
        protected override string GetRoutePrefix()
        {
            // Routes here sit under their own prefix, separate from the endpoint-management
            // "itimekeep/v3/bc/" prefix, so a route string from one wrapper cannot be reused in
            // the other.
            return "ls/v3/";
        }

        public virtual async Task<ServiceResponse<TestBatteryResults>> Test(ServiceRequest<TestBattery> testInfo)
        {
            return await Post<TestBattery, TestBatteryResults>(testInfo, "test");
        }

        public virtual async Task<ServiceResponse<VersionInformation>> GetVersion(ServiceRequest<Empty> request)
        {
            return await Post<Empty, VersionInformation>(request, "getversion");
        }

        /// <summary>
        /// A service method for an Alvatia Connect endpoint to publish livestream events.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<string>> PublishEvents(ServiceRequest<List<LivestreamEventBase>> request)
        {
            // The whole batch goes in one request, and the reply is a single string rather than
            // one result per event.
            return await Post<List<LivestreamEventBase>, string>(request, "publish/event");
        }

        /// <summary>
        /// A service method that returns the user profiles for a set of local user ids.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<List<UserProfile>>> GetUserProfileByLocalUserId(ServiceRequest<List<string>> request)
        {
            // Local user ids are strings here, unlike the int subscription user ids used by the
            // endpoint-management wrapper.
            return await Post<List<string>, List<UserProfile>>(request, "profile/get");
        }

        /// <summary>
        /// This service method allows an Alvatia Connect endpoint to retrieve an API token at a given access level (realm).
        /// </summary>
        /// <param name="realm"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<string>> GetAPIToken(ServiceRequest<string> realm)
        {
            // The payload is the realm name, which selects the access level of the returned token.
            return await Post<string, string>(realm, "apitoken/get");
        }

        /// <summary>
        /// This service method allows an Alvatia Connect endpoint to confirm the validity of its API Token.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<APITokenInformation>> ValidateAPIToken(ServiceRequest<Empty> request)
        {
            // The payload is Empty, so the token to validate is not part of it.
            return await Post<Empty,APITokenInformation>(request, "apitoken/validate");
        }

        /// <summary>
        /// This service method allows an Alvatia Connect endpoint to obtain the configuration of Livestream event publishing.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual async Task<ServiceResponse<EventPublishingInformation>> GetEventPublishingInformation(ServiceRequest<Empty> request)
        {
            return await Post<Empty, EventPublishingInformation>(request, "publish/config");
        }
    }
}
