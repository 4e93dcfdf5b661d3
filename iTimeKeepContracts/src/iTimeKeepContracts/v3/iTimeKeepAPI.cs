/*
 * Base contract extended by most service interfaces here, giving each of them a Test call with a
 * TestBattery payload and a GetVersion call.
 */
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iTimeKeepAPI
    {
        Task<ServiceResponse<TestBatteryResults>> Test(ServiceRequest<TestBattery> testInfo);

        Task<ServiceResponse<VersionInformation>> GetVersion(ServiceRequest<Empty> request);


    }
}
