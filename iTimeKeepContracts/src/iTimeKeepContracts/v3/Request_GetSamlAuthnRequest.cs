/*
 * Asks for a SAML authentication request for a username, passing relay state and an application
 * name. Applications holds the three application codes as constants.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_GetSamlAuthnRequest : iTimeKeepBase
    {
        public string Username { get; set; }
        public string RelayState { get; set; }
        public string ApplicationName { get; set; }

        public class Applications
        {
            public const string iTimekeep = "itk";
            public const string OcgLive = "ocg";
            public const string Thrive = "thrive";
        }
    }
}
