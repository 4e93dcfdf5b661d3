using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Recommend;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElvaVik.iTimeKeep.WebServices.v3;
using iTimeKeepContracts.v3.Recommend.Timecard;
using ElvaVik.iTimeKeep.SDK.v3.iTimeKeep;

namespace ElvaVik.iTimeKeep.SDK.v3.Recommender
{
    /// <summary>
    /// Recommender client for the timecard suggestion service; every public call first ensures the
    /// user is authenticated, then builds a fresh proxy against RecommenderBaseURL, so a failed
    /// login never reaches the network.
    /// </summary>
    public class TimecardRecommenderClient_v1 : iTimeKeepClient
    {
        // These are the servers which this SDK can talk to.  
        // The key is simply a more human-readable representation of place 
        // whereas the value is the actual server URL.
        // NOTE: The PRODUCTION environment must always be first
        public static readonly Dictionary<string, string> RecommenderServerLocations = new Dictionary<string, string> { 
            { "PRODUCTION", "https://api.cloud-service.example/recommender/timecard/v1/" },
            { "STAGING", "https://devapi.service.example/recommender/timecard/v1/" },
            { "DEVELOPMENT", "https://devrecommender.service.example/rest/" },
            { "TEST", "https://devapi.service.example/recommender/timecard/v1/" },

            { "LOCAL (DevA)", "https://devlaptop.example:4443/rest/" },
            { "LOCAL", "https://devlaptop.example:4443/rest/" },
        };


        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        protected string AzureAPIToken { get; set; }

        /// <summary>
        /// Resolved once in the constructor; changing the account's environment afterwards does not
        /// move this client to another server.
        /// </summary>
        protected string RecommenderBaseURL { get; set; }

        // This constructor is the dev-only constructor
        public TimecardRecommenderClient_v1(
            iTimeKeepAccount account
            ) : 
            base(account)
        {
            // RECOMMENDER-SPECIFIC INITIALIZATIONS

            // We compute the server URL based on the passed in environment
            RecommenderBaseURL = GetRecommenderBaseURL(account.Environment);
        }

        // Given an environment/location name, this function identifies the 
        // server URL that it corresponds to.
        protected static string GetRecommenderBaseURL(string forThisLocation)
        {
            // If no location was specified, assume we want to interact with
            // the PRODUCTION environment
            if (string.IsNullOrWhiteSpace(forThisLocation))
            {
                // Blank or whitespace-only names fall back to PRODUCTION, the same as an unknown
                // name below.
                forThisLocation = "PRODUCTION";
            }

            // Look up the specified location - if it's found, return its 
            // corresponding service URL
            string loc = (from l in RecommenderServerLocations
                          where l.Key == forThisLocation
                          select l.Value).FirstOrDefault();
            // Keys are matched with exact, case-sensitive string equality, so "production" or
            // "Local" misses and falls through to PRODUCTION.
            if (loc != null) return loc;


            // The user specified a location that we can't find --> 

            // for now we simply return the PRODUCTION service url
            return (from l in RecommenderServerLocations
                    where l.Key == "PRODUCTION"
                    select l.Value).First();
        }

        /// <summary>
        /// Virtual so a subclass can substitute the proxy; noInternet is passed straight through to
        /// the wrapper so calls can behave as if offline.
        /// </summary>
        protected virtual ServiceWrapper_TimecardRecommender_CloudServices GetRecommenderServiceProxy(
            string baseURL,
            bool noInternet = false
            )
        {
            // A new wrapper is built per call; nothing is cached between calls.
            return new ServiceWrapper_TimecardRecommender_CloudServices(baseURL, noInternet);
        }

        /// <summary>
        /// Wraps the payload with the session id so every session-scoped call sends the same
        /// envelope: RecommendationRequest of T inside a ServiceRequest carrying the call context.
        /// </summary>
        private ServiceRequest<RecommendationRequest<T>> InitializeRecommenderServiceRequest<T>(
            ServiceCallContext callContext,
            string sessionId,
            T request
            )
        {
            // SessionId is passed through unchecked; a null or stale id goes to the service as is.
            var rreq = new RecommendationRequest<T>()
            {
                Request = request,
                SessionId = sessionId
            };

            // The call context carries caller identity and time built just before this call.
            return WebServices.Utils.InitializeServiceRequest(
                callContext,
                rreq
                );            
        }


        //--------------------------------------------------------------------------------
        // Session
        //--------------------------------------------------------------------------------
        public async Task<ServiceResponse<SessionInformation>> StartSession()
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // On an authentication error the method returns without calling the service, with a
            // null payload and the authentication status.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // The cast gives the generic helper its type; the payload is null whenever
                // authentication failed.
                return WebServices.Utils.InitializeServiceResponse(
                    (SessionInformation)null,
                    userAuthErr);
            }



            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.StartSession(
                WebServices.Utils.InitializeServiceRequest(
                    callContext,
                    new Empty()));
        }

        /// <summary>
        /// Unlike the other session calls, the session id here is the whole request body rather
        /// than wrapped in a RecommendationRequest.
        /// </summary>
        public async Task<ServiceResponse<Empty>> EndSession(string sessionId)
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // Same authentication gate as StartSession: no service call happens on failure.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Empty payload is null on failure, so callers must check the status before using
                // it.
                return WebServices.Utils.InitializeServiceResponse(
                    (Empty)null,
                    userAuthErr);
            }


            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.EndSession(
                WebServices.Utils.InitializeServiceRequest(
                    callContext,
                    sessionId
                    )
                );
        }

        //--------------------------------------------------------------------------------
        // Context Data
        //--------------------------------------------------------------------------------
        public async Task<ServiceResponse<List<string>>> DetermineMissingContextData_Matter(
            string sessionId, 
            List<string> matterIds
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // Stops before any network call if the user cannot be authenticated.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Null list on failure, not an empty list; callers must not treat a null as
                // "nothing missing".
                return WebServices.Utils.InitializeServiceResponse(
                    (List<string>)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.DetermineMissingContextData_Matter(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    matterIds));
        }

        /// <summary>
        /// Returns the subset of the given timecard ids the service still lacks context for, so
        /// only those need AddContextData_Timecard.
        /// </summary>
        public async Task<ServiceResponse<List<string>>> DetermineMissingContextData_Timecard(
            string sessionId,
            List<string> timecardIds
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // Authentication failure short-circuits with a null list.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Null rather than empty list signals the failure path.
                return WebServices.Utils.InitializeServiceResponse(
                    (List<string>)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.DetermineMissingContextData_Timecard(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    timecardIds));
        }

        /// <summary>
        /// Codesets are identified by SelectionListLocator objects rather than string ids, so the
        /// returned missing items are locators too.
        /// </summary>
        public async Task<ServiceResponse<List<SelectionListLocator>>> DetermineMissingContextData_Codesets(
            string sessionId,
            List<SelectionListLocator> codesets
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // Authentication failure short-circuits with a null list.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Null list here means the call never reached the service.
                return WebServices.Utils.InitializeServiceResponse(
                    (List<SelectionListLocator>)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.DetermineMissingContextData_Codesets(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    codesets));
        }

        /// <summary>
        /// Uploads matter context to the session; typically paired with
        /// DetermineMissingContextData_Matter so only missing entries are sent.
        /// </summary>
        public async Task<ServiceResponse<Empty>> AddContextData_Matter(
            string sessionId,
            List<MatterContextData> matters
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // No upload is attempted when authentication fails.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Returns the authentication status with a null Empty payload.
                return WebServices.Utils.InitializeServiceResponse(
                    (Empty)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.AddContextData_Matter(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    matters));
        }

        /// <summary>
        /// Uploads timecard context for the session, matching ids reported by
        /// DetermineMissingContextData_Timecard.
        /// </summary>
        public async Task<ServiceResponse<Empty>> AddContextData_Timecard(
            string sessionId,
            List<TimecardContextData> timecards
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // No upload is attempted when authentication fails.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Returns the authentication status with a null Empty payload.
                return WebServices.Utils.InitializeServiceResponse(
                    (Empty)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.AddContextData_Timecard(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    timecards));
        }

        /// <summary>
        /// Uploads codeset contents for the session.
        /// </summary>
        public async Task<ServiceResponse<Empty>> AddContextData_Codesets(
            string sessionId,
            List<SelectionListContextData> codesets
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // No upload is attempted when authentication fails.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Returns the authentication status with a null Empty payload.
                return WebServices.Utils.InitializeServiceResponse(
                    (Empty)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.AddContextData_Codesets(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    codesets));
        }

        /// <summary>
        /// Sends where each data part came from, scoped to the session.
        /// </summary>
        public async Task<ServiceResponse<Empty>> RecordDataPartOrigin(
            string sessionId,
            List<DataPartWithOrigin> origins
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // Nothing is recorded when authentication fails.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Returns the authentication status with a null Empty payload.
                return WebServices.Utils.InitializeServiceResponse(
                    (Empty)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.RecordDataPartOrigin(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    origins));
        }

        //--------------------------------------------------------------------------------
        // Suggestions
        //--------------------------------------------------------------------------------
        public async Task<ServiceResponse<List<Suggestion>>> GetAllSuggestions(
            string sessionId,
            GetSuggestions_Request request
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // Authentication failure returns a null suggestion list, distinct from an empty list
            // from the service.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Null payload here means no suggestions were requested at all.
                return WebServices.Utils.InitializeServiceResponse(
                    (List<Suggestion>)null,
                    userAuthErr);
            }


            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.GetAllSuggestions(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    request));
        }

        /// <summary>
        /// Accepting returns a response object, unlike RejectSuggestion which returns Empty.
        /// </summary>
        public async Task<ServiceResponse<AcceptSuggestion_Response>> AcceptSuggestion(
            string sessionId,
            AcceptSuggestion_Request suggestion
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // Nothing is accepted when authentication fails.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Null response on the authentication-failure path.
                return WebServices.Utils.InitializeServiceResponse(
                    (AcceptSuggestion_Response)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.AcceptSuggestion(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    suggestion));
        }

        /// <summary>
        /// Rejection sends the whole Suggestion, not just an identifier.
        /// </summary>
        public async Task<ServiceResponse<Empty>> RejectSuggestion(
            string sessionId,
            Suggestion suggestion
            )
        {
            // Make sure that the firm authentication has occurred.
            var userAuthErr = await Account.EnsureUserAuthenticated();
            // Nothing is rejected when authentication fails.
            if (WebServices.Utils.IsError(userAuthErr))
            {
                // Returns the authentication status with a null Empty payload.
                return WebServices.Utils.InitializeServiceResponse(
                    (Empty)null,
                    userAuthErr);
            }

            // Get the proxy to make the call
            var proxy = GetRecommenderServiceProxy(RecommenderBaseURL, SimulateNoInternet);

            // Prepare the service call
            var callContext = CreateServiceCallContext(true);

            // Call the service method
            return await proxy.RejectSuggestion(
                InitializeRecommenderServiceRequest(
                    callContext,
                    sessionId,
                    suggestion));
        }
    }
}
