/*
 * Carries a device id and authentication token; the constructor sets both to empty strings, so
 * neither starts null.
 */
namespace iTimeKeepContracts.v2
{
    public class CompleteDeviceRegistrationResponse
    {
        public CompleteDeviceRegistrationResponse()
        {
            DeviceId = "";
            AuthenticationToken = "";
        }

        public string DeviceId { get; set; }

        public string AuthenticationToken { get; set; }
    }
}
