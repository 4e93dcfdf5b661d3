/*
 * Declares three async calls, each taking a BillingSystemServiceRequest and returning a Task of
 * ServiceResponse. Changed property names arrive as a list of strings, and a created token comes
 * back as a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iAlvatiaConnectEndpointControl
    {
        Task<ServiceResponse<bool>> PropertyChangedNotification(BillingSystemServiceRequest<List<string>> changedProperties);

        Task<ServiceResponse<string>> CreateToken(BillingSystemServiceRequest<Empty> request);

        Task<ServiceResponse<bool>> DisableEndpoint(BillingSystemServiceRequest<Empty> request);

    }
}
