/*
 * SAML request result: a validity flag, a URL and a message.
 */
namespace iTimeKeepContracts.v3
{
    public class Response_GetSamlAuthnRequest : iTimeKeepBase
    {
        public bool IsValid { get; set; }
        public string Url { get; set; }
        public string Message { get; set; }
    }
}
