/*
 * Holds a device id, method id and registration blob; the constructor sets all three to empty
 * strings rather than leaving them null.
 */
namespace iTimeKeepContracts.v2
{
    public class StartDeviceRegistrationResponse
    {
        public StartDeviceRegistrationResponse()
        {
            DeviceId = "";
            MethodId = "";
            CompleteRegistrationBlob = "";
        }

        public string DeviceId { get; set; }

        public string MethodId { get; set; }

        public string CompleteRegistrationBlob { get; set; }
    }
}
