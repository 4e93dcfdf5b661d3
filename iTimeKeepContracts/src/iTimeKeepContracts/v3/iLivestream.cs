/*
 * Livestream contract extending iTimeKeepAPI. It publishes a list of events, maps local user ids
 * to profiles, issues a token for a realm string, validates a token with an Empty payload, and
 * returns event publishing information.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3.Livestream;

namespace iTimeKeepContracts.v3
{
    public interface iLivestream : iTimeKeepAPI
    {
        /// <summary>
        /// The list element type is LivestreamEventBase, so one call can carry instances of any
        /// type derived from it.
        /// </summary>
        Task<ServiceResponse<string>> PublishEvents(ServiceRequest<List<LivestreamEventBase>> events);

        Task<ServiceResponse<List<UserProfile>>> GetUserProfileByLocalUserId(ServiceRequest<List<string>> forTheseLocalUserIds);

        Task<ServiceResponse<string>> GetAPIToken(ServiceRequest<string> realm);
        Task<ServiceResponse<APITokenInformation>> ValidateAPIToken(ServiceRequest<Empty> request);

        Task<ServiceResponse<EventPublishingInformation>> GetEventPublishingInformation(ServiceRequest<Empty> request);
    }
}
