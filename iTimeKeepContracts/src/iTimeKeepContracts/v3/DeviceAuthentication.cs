/*
 * Request and response contracts for device registration, support tickets and password recovery,
 * each deriving from iTimeKeepBase. Every constructor sets string properties to empty strings and
 * creates the nested objects and lists, so a newly built instance has no null members until a
 * caller assigns one. Registration is split into separate start, complete and renew requests, but
 * the shown code defines no order among them.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class Request_StartDeviceRegistration : iTimeKeepBase
    {
        public string PreferredMethodId { get; set; }

        public DeviceInformation DeviceInfo { get; set; }

        public Request_StartDeviceRegistration()
        {
            PreferredMethodId = "";
            // DeviceInfo starts as a new DeviceInformation rather than null, so callers can set
            // its members directly after construction.
            DeviceInfo = new DeviceInformation();
        }
    }

    public class Request_CompleteDeviceRegistration : iTimeKeepBase
    {
        public string VerificationCode { get; set; }

        public string RegistrationBlob { get; set; }

        public string PreferredCookieType { get; set; }

        public Request_CompleteDeviceRegistration()
        {
            VerificationCode = "";
            RegistrationBlob = "";
            PreferredCookieType = "";
        }
    }

    public class Request_RenewDeviceRegistration : iTimeKeepBase
    {
        public string OldAuthenticationToken { get; set; }

        public Request_RenewDeviceRegistration()
        {
            OldAuthenticationToken = "";
        }
    }


    public class Request_OpenSupportTicket : iTimeKeepBase
    {
        public string UserMessage { get; set; }

        public DeviceContext Device { get; set; }

        public UserProfile User { get; set; }

        public List<NameValuePair> AdditionalInformation { get; set; }

        public Request_OpenSupportTicket()
        {
            this.UserMessage = "";
            this.Device = new DeviceContext();
            this.User = new UserProfile();
            // AdditionalInformation starts as an empty list, so name/value pairs can be added
            // without creating the list first.
            this.AdditionalInformation = new List<NameValuePair>();
        }
    }

    public class Response_OpenSupportTicket : iTimeKeepBase
    {
        public string UserMessage { get; set; }

        public Response_OpenSupportTicket()
        {
            this.UserMessage = "";
        }
    }

    public class Request_ForgotPassword : iTimeKeepBase
    {
        public string Username { get; set; }

        public Request_ForgotPassword()
        {
            this.Username = "";
        }
    }

    public class Response_ForgotPassword : iTimeKeepBase
    {
        public string UserMessage { get; set; }

        public Response_ForgotPassword()
        {
            this.UserMessage = "";
        }
    }
}
