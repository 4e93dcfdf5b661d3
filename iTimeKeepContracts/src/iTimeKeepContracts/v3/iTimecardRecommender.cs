/*
 * Recommendation contract extending iTimeKeepAPI. A session is started with an Empty payload and
 * ended by a string id, and every other call wraps its payload in RecommendationRequest inside
 * ServiceRequest. Callers can check which matter, timecard or codeset context data is missing, add
 * that data, and record data part origins. They can also fetch, accept or reject suggestions and
 * report context changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3.Recommend;
using iTimeKeepContracts.v3.Recommend.Timecard;

namespace iTimeKeepContracts.v3
{
    public interface iTimecardRecommender : iTimeKeepAPI
    {
        Task<ServiceResponse<SessionInformation>> StartSession(ServiceRequest<Empty> request);
        Task<ServiceResponse<Empty>> EndSession(ServiceRequest<string> sessionId);


        /// <summary>
        /// Each check returns a list of the same element type it was given: strings for matters and
        /// timecards, and SelectionListLocator for codesets.
        /// </summary>
        Task<ServiceResponse<List<string>>> DetermineMissingContextData_Matter(ServiceRequest<RecommendationRequest<List<string>>> matterIds);
        Task<ServiceResponse<List<string>>> DetermineMissingContextData_Timecard(ServiceRequest<RecommendationRequest<List<string>>> timecardIds);
        Task<ServiceResponse<List<SelectionListLocator>>> DetermineMissingContextData_Codesets(ServiceRequest<RecommendationRequest<List<SelectionListLocator>>> codesets);

        Task<ServiceResponse<Empty>> AddContextData_Matter(ServiceRequest<RecommendationRequest<List<MatterContextData>>> matters);
        Task<ServiceResponse<Empty>> AddContextData_Timecard(ServiceRequest<RecommendationRequest<List<TimecardContextData>>> timecards);
        Task<ServiceResponse<Empty>> AddContextData_Codesets(ServiceRequest<RecommendationRequest<List<SelectionListContextData>>> codesets);

        Task<ServiceResponse<Empty>> RecordDataPartOrigin(ServiceRequest<RecommendationRequest<List<DataPartWithOrigin>>> origins);

        Task<ServiceResponse<List<Suggestion>>> GetAllSuggestions(ServiceRequest<RecommendationRequest<GetSuggestions_Request>> request);
        Task<ServiceResponse<AcceptSuggestion_Response>> AcceptSuggestion(ServiceRequest<RecommendationRequest<AcceptSuggestion_Request>> suggestion);
        /// <summary>
        /// Rejection sends the Suggestion itself, whereas acceptance uses AcceptSuggestion_Request
        /// and returns AcceptSuggestion_Response.
        /// </summary>
        Task<ServiceResponse<Empty>> RejectSuggestion(ServiceRequest<RecommendationRequest<Suggestion>> suggestion);

        /// <summary>
        /// Takes the same GetSuggestions_Request as GetAllSuggestions but returns Empty instead of
        /// suggestions.
        /// </summary>
        Task<ServiceResponse<Empty>> ContextChanged(ServiceRequest<RecommendationRequest<GetSuggestions_Request>> request);
    }
}
