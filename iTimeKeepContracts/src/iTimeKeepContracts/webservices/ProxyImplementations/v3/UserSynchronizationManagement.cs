/*
 * Wraps the v3 user synchronization web service as a client proxy: each public method passes its
 * typed ServiceRequest and a fixed relative path to the inherited Post helper and returns the
 * ServiceResponse it awaits. The class keeps no state of its own; the constructor hands the base
 * URL and noInternet flag to ServiceProxyBase, and GetRoutePrefix supplies this service's route
 * segment. Paths fall into three groups: user/ for single-user operations, lookup/ for reference
 * lists and collaboration/ for assistant and principal links.
 */
using System;
using System.Collections.Generic;
using ElvaVik.iTimeKeep.WebServices.v3;
using iTimeKeepContracts.v3.UserSynchronization;
using iTimeKeepContracts.v3;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Dynamic;

namespace iTimeKeepContracts.webservices.ProxyImplementations.v3
{
    public class UserSynchronizationManagement : ServiceProxyBase
    {
        /// <summary>
        /// Both arguments pass to the base constructor unchanged; noInternet is false unless a
        /// caller sets it.
        /// </summary>
        public UserSynchronizationManagement(string baseURL, bool noInternet = false) : base(baseURL, noInternet) { }

        /// <summary>
        /// None of the relative paths given to Post below include this prefix, so this override is
        /// where the service's route segment comes from.
        /// </summary>
        protected override string GetRoutePrefix()
        {
            return "services/usersynchronization/v3";
        }

        /// <summary>
        /// In every Post call the first type argument is the request payload type and the second is
        /// the response payload type; here the response carries a UserProfileAndRoles.
        /// </summary>
        public virtual async Task<ServiceResponse<UserProfileAndRoles>> AddUser(ServiceRequest<CreateUserWithProfileAndRoles> request)
        {
            return await Post<CreateUserWithProfileAndRoles, UserProfileAndRoles>(request, "user/add");
        }

        /// <summary>
        /// Empty as the response type means the call returns no data payload, only the
        /// ServiceResponse itself.
        /// </summary>
        public virtual async Task<ServiceResponse<Empty>> SetUserRoles(ServiceRequest<SetUserRoles_Request> request)
        {
            return await Post<SetUserRoles_Request, Empty>(request, "user/setroles");
        }

        /// <summary>
        /// The same LocalProfile type is used for both the request and the response payload.
        /// </summary>
        public virtual async Task<ServiceResponse<LocalProfile>> UpdateUserProfile(ServiceRequest<LocalProfile> request)
        {
            return await Post<LocalProfile, LocalProfile>(request, "user/updateprofile");
        }

        public virtual async Task<ServiceResponse<Empty>> SetLocalUserMapping(ServiceRequest<SetLocalUserMapping_Request> request)
        {
            return await Post<SetLocalUserMapping_Request, Empty>(request, "user/setmapping");
        }

        public virtual async Task<ServiceResponse<UserProfileAndRoles>> GetUserInformation(ServiceRequest<string> request)
        {
            // Reads such as this one also go through Post, as every method in the class does.
            return await Post<string, UserProfileAndRoles>(request, "user/get");
        }

        public virtual async Task<ServiceResponse<Empty>> RevokeUserAccess(ServiceRequest<UserRequest> request)
        {
            return await Post<UserRequest, Empty>(request, "user/revokeaccess");
        }

        public virtual async Task<ServiceResponse<Empty>> UnlockUser(ServiceRequest<UserRequest> request)
        {
            return await Post<UserRequest, Empty>(request, "user/unlock");
        }

        public virtual async Task<ServiceResponse<Empty>> ResetUserPassword(ServiceRequest<string> request)
        {
            // Takes a bare string payload, as GetUserInformation, GetAssistants and GetPrincipals
            // also do.
            return await Post<string, Empty>(request, "user/resetpassword");
        }

        //Get lookups
        public virtual async Task<ServiceResponse<List<string>>> GetListOfUsers(ServiceRequest<Empty> request)
        {
            // Lookup calls send an Empty payload and get a list back.
            return await Post<Empty, List<string>>(request, "lookup/getusers");
        }

        public virtual async Task<ServiceResponse<List<Role>>> GetRoles(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<Role>>(request, "lookup/getroles");
        }

        public virtual async Task<ServiceResponse<List<LookupValue>>> GetTimezones(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<LookupValue>>(request, "lookup/gettimezones");
        }

        public virtual async Task<ServiceResponse<List<LookupValue>>> GetTitles(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<LookupValue>>(request, "lookup/gettitles");
        }

        public virtual async Task<ServiceResponse<List<LookupValue>>> GetPracticeAreas(ServiceRequest<Empty> request)
        {
            return await Post<Empty, List<LookupValue>>(request, "lookup/getpracticeareas");
        }

        public virtual async Task<ServiceResponse<List<LookupValue>>> GetConfiguredLocations(ServiceRequest<Empty> request)
        {
            // The path is getlocations even though the method is named GetConfiguredLocations;
            // keep the path string as the service expects it.
            return await Post<Empty, List<LookupValue>>(request, "lookup/getlocations");
        }

        public virtual async Task<ServiceResponse<List<string>>> GetLockedUsers(ServiceRequest<Empty> request)
        {
            // Unlike the other lookup paths, this one has no get prefix.
            return await Post<Empty, List<string>>(request, "lookup/lockedusers");
        }

        //Assistants / Principal management
        public virtual async Task<ServiceResponse<Empty>> AddAssistant(ServiceRequest<DelegationRequestByEmail> request)
        {
            // AddAssistant and RemoveAssistant share the DelegationRequestByEmail payload and
            // differ only in path.
            return await Post<DelegationRequestByEmail, Empty>(request, "collaboration/addassistant");
        }

        public virtual async Task<ServiceResponse<Empty>> RemoveAssistant(ServiceRequest<DelegationRequestByEmail> request)
        {
            return await Post<DelegationRequestByEmail, Empty>(request, "collaboration/removeassistant");
        }

        public virtual async Task<ServiceResponse<List<string>>> GetAssistants(ServiceRequest<string> request)
        {
            return await Post<string, List<string>>(request, "collaboration/getassistants");
        }

        public virtual async Task<ServiceResponse<List<string>>> GetPrincipals(ServiceRequest<string> request)
        {
            // Mirrors GetAssistants: the same string payload and list-of-strings response, with a
            // different path.
            return await Post<string, List<string>>(request, "collaboration/getprincipals");
        }
    }
}
