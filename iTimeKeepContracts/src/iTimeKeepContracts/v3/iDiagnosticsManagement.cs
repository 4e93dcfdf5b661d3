/*
 * Diagnostics contract that adds one call, which takes a ClientAppInformation payload and returns
 * Empty.
 */
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iDiagnosticsManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<Empty>> LogClientAppAccess(ServiceRequest<ClientAppInformation> info);
    }
}
