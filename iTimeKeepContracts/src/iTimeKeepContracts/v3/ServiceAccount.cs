/*
 * A request names a DeviceId. The response's constructor starts ServiceUserId at zero and Token as
 * an empty string.
 */
using iTimeKeepContracts.v3;

namespace iTimeKeepContracts.v3
{
    public class Request_ServiceAccount : iTimeKeepBase
    {
        public string DeviceId { get; set; }
    }

    public class Response_ServiceAccount : iTimeKeepBase
    {
        public Response_ServiceAccount()
        {
            ServiceUserId = 0;
            Token = string.Empty;
        }

        public int ServiceUserId { get; set; }

        public string Token { get; set; }
    }


}
