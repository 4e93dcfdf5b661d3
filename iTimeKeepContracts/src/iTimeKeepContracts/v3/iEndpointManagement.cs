/*
 * Endpoint lifecycle contract extending iTimeKeepAPI. Registration takes and returns
 * EndpointRegistrationInformation, while activation, deactivation, unregistering and heartbeats
 * address an endpoint by an int id. It also covers getting and refreshing a service account, query
 * definitions, logging endpoint events, and profile lookup for subscription users.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3.Livestream;

namespace iTimeKeepContracts.v3
{
    public interface iEndpointManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<EndpointRegistrationInformation>> RegisterEndpoint(ServiceRequest<EndpointRegistrationInformation> endpointInfo);

        /// <summary>
        /// RequestActivation returns activation details, while ConfirmActivation returns Empty;
        /// both take the same int endpoint id.
        /// </summary>
        Task<ServiceResponse<EndpointActivationInformation>> RequestActivation(ServiceRequest<int> endpointId);
        Task<ServiceResponse<Empty>> ConfirmActivation(ServiceRequest<int> endpointId);
        Task<ServiceResponse<Empty>> DeactivateEndpoint(ServiceRequest<int> endpointId);

        Task<ServiceResponse<Empty>> UnregisterEndpoint(ServiceRequest<int> endpointId);

        /// <summary>
        /// Each heartbeat returns a directive object rather than Empty.
        /// </summary>
        Task<ServiceResponse<AlvatiaConnectDirective>> SendHeartBeat(ServiceRequest<int> endpointId);


        Task<ServiceResponse<Response_ServiceAccount>> GetServiceAccount(ServiceRequest<Request_ServiceAccount> deviceId);
        Task<ServiceResponse<string>> RefreshServiceAccount(ServiceRequest<Empty> request);


        Task<ServiceResponse<PropertyInfo>> GetQueryDefinitions(ServiceRequest<string> variation);
        Task<ServiceResponse<bool>> SetQueryDefinitionsForSubscription(ServiceRequest<Request_QueryDefinition> request);
        Task<ServiceResponse<Empty>> LogEndpointEvents(ServiceRequest<List<ExternalEventInformation>> events);

        Task<ServiceResponse<List<UserProfile>>> GetProfileForSubscriptionUsers(ServiceRequest<List<int>> forTheseUserIds);
    }
}
