/*
 * Client calls to the authentication service: each method posts its request to one route name
 * under the prefix from GetRoutePrefix and returns the typed ServiceResponse that
 * ServiceProxyBase's Post gives back. AuthenticateSSO is the only call that adds a request header,
 * a bearer built from SSOAccessToken, so that property has to be set before AuthenticateSSO is
 * called; the other calls ignore it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTimeKeepSDK.v3;

namespace ElvaVik.iTimeKeep.WebServices.v3
{
    /// <summary>
    /// Service wrappers for the sign-in (authentication) service.
    /// </summary>
    public class ServiceWrapper_AuthenticationManagement : ServiceProxyBase, iAuthenticationService
    {
        /// <summary>
        /// The bearer token of a third-party identity provider, sent by AuthenticateSSO.
        /// </summary>
        public string SSOAccessToken { get; set; }

        /// <summary>
        /// Both arguments go to ServiceProxyBase unchanged; the only state this class keeps itself
        /// is SSOAccessToken.
        /// </summary>
        public ServiceWrapper_AuthenticationManagement(string baseURL, bool noInternet = false)
            : base(baseURL, noInternet)
        {
        }

        protected override string GetRoutePrefix()
        {
            // Every route name below is appended to this prefix, and because the prefix ends in a
            // slash, the route names need no leading slash.
            return WellKnownServices.itimekeep + "/v3/" + WellKnownServices.auth + "/";
        }

        public virtual async Task<ServiceResponse<TestBatteryResults>> Test(ServiceRequest<TestBattery> testInfo)
        {
            return await Post<TestBattery, TestBatteryResults>(testInfo, "test");
        }

        public virtual async Task<ServiceResponse<VersionInformation>> GetVersion(ServiceRequest<Empty> request)
        {
            return await Post<Empty, VersionInformation>(request, "getversion");
        }

        public virtual async Task<ServiceResponse<SignInInfo>> GetSignInInformation(ServiceRequest<string> emailAddress)
        {
            return await Post<string, SignInInfo>(emailAddress, "signininformation");
        }

        public virtual async Task<ServiceResponse<string>> Authenticate(ServiceRequest<Empty> request)
        {
            return await Post<Empty, string>(request, "authenticate");
        }

        /// <summary>
        /// Posts like Authenticate, but to authenticatesso, with the provider's bearer header added
        /// to this request alone.
        /// </summary>
        public virtual async Task<ServiceResponse<string>> AuthenticateSSO(ServiceRequest<Empty> request)
        {
            // The provider's token travels as a bearer header; the credentials stay in the call context.
            var headers = new List<NameValuePair> { new NameValuePair { Name = "Authorization", Value = "Bearer " + SSOAccessToken } };
            return await Post<Empty, string>(request, "authenticatesso", headers);
        }

        public virtual async Task<ServiceResponse<Response_ForgotPassword>> ForgotPassword(ServiceRequest<Request_ForgotPassword> request)
        {
            return await Post<Request_ForgotPassword, Response_ForgotPassword>(request, "forgotpassword");
        }

        public virtual async Task<ServiceResponse<string>> GetRegionDataCenter(ServiceRequest<string> emailAddress)
        {
            return await Post<string, string>(emailAddress, "regiondatacenter");
        }

        public virtual async Task<ServiceResponse<Response_GetSamlAuthnRequest>> GetSamlAuthnRequest(ServiceRequest<Request_GetSamlAuthnRequest> request)
        {
            // This route contains a slash, so the request goes to saml/authnrequest below the auth
            // prefix.
            return await Post<Request_GetSamlAuthnRequest, Response_GetSamlAuthnRequest>(request, "saml/authnrequest");
        }
    }
}
