/*
 * Two response classes share a DeviceId. The first adds MethodId and CompleteRegistrationBlob, the
 * second adds an AuthenticationToken, and both constructors start every string as empty rather
 * than null.
 */
namespace iTimeKeepContracts.v3
{
    public class Response_StartDeviceRegistration:iTimeKeepBase
    {
        public Response_StartDeviceRegistration()
        {
            DeviceId = "";
            MethodId = "";
            CompleteRegistrationBlob = "";
        }

        public string DeviceId { get; set; }
        public string MethodId { get; set; }
        public string CompleteRegistrationBlob { get; set; }
    }

    public class Response_CompleteDeviceRegistration : iTimeKeepBase
    {
        public Response_CompleteDeviceRegistration()
        {
            DeviceId = "";
            AuthenticationToken = "";
        }

        public string DeviceId { get; set; }
        public string AuthenticationToken { get; set; }
    }

}
