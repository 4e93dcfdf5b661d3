/*
 * Acts as a client-side proxy for a timecard recommender service: each method forwards its typed
 * request unchanged to the inherited Post helper, together with a short route string, and returns
 * the typed response Post produces. The routes are relative to the prefix supplied by
 * GetRoutePrefix. The methods keep no state of their own. Every method is virtual, so a subclass
 * can replace any single call without touching the others.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Recommend;
using iTimeKeepContracts.v3.Recommend.Timecard;
using Newtonsoft.Json;


namespace ElvaVik.iTimeKeep.WebServices.v3
{
	public class ServiceWrapper_TimecardRecommender_CloudServices : ServiceProxyBase, iTimeKeepContracts.v3.iTimecardRecommender
	{
		/// <summary>
		/// Both arguments go straight to the base constructor, and noInternet defaults to false, so
		/// callers that pass only a URL get the base class's default connectivity behaviour.
		/// </summary>
		public ServiceWrapper_TimecardRecommender_CloudServices( string baseURL, bool noInternet = false ) : base( baseURL, noInternet )
		{

		}

		protected override string GetRoutePrefix()
		{
			// The trailing slash lets each method's route, such as "session/start", be appended
			// directly, giving "recommender/timecard/v1/session/start".
			return "recommender/timecard/v1/";
		}

		public virtual async Task<ServiceResponse<VersionInformation>> GetVersion( ServiceRequest<Empty> request )
		{
			return await Post<Empty, VersionInformation>( request, "getversion" );
		}

		public virtual async Task<ServiceResponse<TestBatteryResults>> Test(ServiceRequest<TestBattery> testInfo)
		{
		    return await Post<TestBattery, TestBatteryResults>(testInfo, "test");
		}

		public virtual async Task<ServiceResponse<SessionInformation>> StartSession( ServiceRequest<Empty> request )
		{
			return await Post<Empty, SessionInformation>( request, "session/start" );
		}

		/// <summary>
		/// Unlike StartSession, this call takes a plain string payload, and its response carries
		/// only Empty.
		/// </summary>
		public virtual async Task<ServiceResponse<Empty>> EndSession( ServiceRequest<string> request )
		{
			return await Post<string, Empty>( request, "session/end" );
		}

		/// <summary>
		/// The request and response share the element type, so the reply is a list of the same kind
		/// of items the caller sent, here strings.
		/// </summary>
		public virtual async Task<ServiceResponse<List<string>>> DetermineMissingContextData_Matter( ServiceRequest<RecommendationRequest<List<string>>> request )
		{
			return await Post<RecommendationRequest<List<string>>, List<string>>( request, "context/matters/check" );
		}

		public virtual async Task<ServiceResponse<List<string>>> DetermineMissingContextData_Timecard( ServiceRequest<RecommendationRequest<List<string>>> request )
		{
			return await Post<RecommendationRequest<List<string>>, List<string>>( request, "context/timecards/check" );
		}

		public virtual async Task<ServiceResponse<List<SelectionListLocator>>> DetermineMissingContextData_Codesets( ServiceRequest<RecommendationRequest<List<SelectionListLocator>>> request )
		{
			return await Post<RecommendationRequest<List<SelectionListLocator>>, List<SelectionListLocator>>( request, "context/codes/check" );
		}

		/// <summary>
		/// Each of the three add methods posts the same wrapper shape as its check counterpart, but
		/// with full context records instead of keys, and returns Empty.
		/// </summary>
		public virtual async Task<ServiceResponse<Empty>> AddContextData_Matter( ServiceRequest<RecommendationRequest<List<MatterContextData>>> request )
		{
			return await Post<RecommendationRequest<List<MatterContextData>>, Empty>( request, "context/matters/add" );
		}
		public virtual async Task<ServiceResponse<Empty>> AddContextData_Timecard( ServiceRequest<RecommendationRequest<List<TimecardContextData>>> request )
		{
			return await Post<RecommendationRequest<List<TimecardContextData>>, Empty>( request, "context/timecards/add" );
		}
		public virtual async Task<ServiceResponse<Empty>> AddContextData_Codesets( ServiceRequest<RecommendationRequest<List<SelectionListContextData>>> request )
		{
			return await Post<RecommendationRequest<List<SelectionListContextData>>, Empty>( request, "context/codes/add" );
		}

		public virtual async Task<ServiceResponse<List<Suggestion>>> GetAllSuggestions( ServiceRequest<RecommendationRequest<GetSuggestions_Request>> request )
		{
			return await Post<RecommendationRequest<GetSuggestions_Request>, List<Suggestion>>( request, "suggestions/get" );
		}

		public virtual async Task<ServiceResponse<AcceptSuggestion_Response>> AcceptSuggestion( ServiceRequest<RecommendationRequest<AcceptSuggestion_Request>> request )
		{
			return await Post<RecommendationRequest<AcceptSuggestion_Request>, AcceptSuggestion_Response>( request, "suggestions/accept" );
		}

		public virtual async Task<ServiceResponse<Empty>> RejectSuggestion( ServiceRequest<RecommendationRequest<Suggestion>> request )
		{
			return await Post<RecommendationRequest<Suggestion>, Empty>( request, "suggestions/reject" );
		}

		/// <summary>
		/// This sends the same request type as GetAllSuggestions but to a different route, and it
		/// returns Empty instead of a list of suggestions.
		/// </summary>
		public virtual async Task<ServiceResponse<Empty>> ContextChanged( ServiceRequest<RecommendationRequest<GetSuggestions_Request>> request )
		{
			return await Post<RecommendationRequest<GetSuggestions_Request>, Empty>( request, "suggestions/run" );
		}

		public virtual async Task<ServiceResponse<Empty>> RecordDataPartOrigin( ServiceRequest<RecommendationRequest<List<DataPartWithOrigin>>> request )
		{
			// Origins are posted under the context routes rather than the suggestion routes, even
			// though each item is a data part rather than a suggestion.
			return await Post<RecommendationRequest<List<DataPartWithOrigin>>, Empty>( request, "context/data_origin/set" );
		}

	}
}
