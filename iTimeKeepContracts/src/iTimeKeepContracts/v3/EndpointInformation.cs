/*
 * Three data classes describe an endpoint: its registration, the answer on whether it may
 * activate, and one directive aimed at it by EndpointId. Each constructor gives every property a
 * non-null starting value. Ids start at zero, text at the empty string and flags at false, and
 * nested members get fresh SystemInformation or GenericError objects. A newly built instance
 * therefore has no null members until a setter assigns one.
 */
namespace iTimeKeepContracts.v3
{
    public class EndpointRegistrationInformation : iTimeKeepBase
    {
        public EndpointRegistrationInformation()
        {
            EndpointId = 0;
            UniqueClientId = "";
            ComputerName = "";
            SystemInfo = new SystemInformation();
            ApplicationType = "";
        }

        public int EndpointId { get; set; }

        public string UniqueClientId { get; set; }
        public string ComputerName { get; set; }
        public SystemInformation SystemInfo { get; set; }
        public string ApplicationType { get; set; }
    }

    public class EndpointActivationInformation : iTimeKeepBase
    {
        public EndpointActivationInformation()
        {
            CanActivate = false;
            DisplayName = "";
            IssuerName = "";
            IssuerSecret = "";
            ServiceBusUrl = "";
            PublicRegistration = false;
            // DeniedActivationReason starts as an empty error object rather than null, and it
            // stays one even when CanActivate is later set true.
            DeniedActivationReason = new GenericError();
        }
        public bool CanActivate { get; set; }
        public string DisplayName { get; set; }
        public string IssuerName { get; set; }
        public string IssuerSecret { get; set; }
        public string ServiceBusUrl { get; set; }
        public bool PublicRegistration { get; set; }
        public GenericError DeniedActivationReason { get; set; }
    }

    /// <summary>
    /// An instruction sent to one endpoint. DirectiveType takes a AlvatiaConnectDirectives value.
    /// </summary>
    public class AlvatiaConnectDirective : iTimeKeepBase
    {
        public AlvatiaConnectDirective ()
        {
            EndpointId = 0;
            DirectiveType = "";
            DirectiveValue = "";
        }
        public int EndpointId { get; set; }
        /// <summary>
        /// Nothing in this class checks DirectiveType against the allowed constants. Its default,
        /// the empty string, matches none of them.
        /// </summary>
        public string DirectiveType { get; set; }
        public string DirectiveValue { get; set; }
    }
}
