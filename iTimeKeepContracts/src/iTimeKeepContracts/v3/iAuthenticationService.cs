/*
 * Declares async sign-in calls. Sign-in information and the region data center are looked up from
 * an email string, and plain or SSO authentication takes an Empty payload and returns a string. It
 * also covers password reset and SAML request retrieval. Extending iTimeKeepAPI, it binds
 * implementers to that interface too.
 */
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iAuthenticationService : iTimeKeepAPI
    {
        Task<ServiceResponse<SignInInfo>> GetSignInInformation(ServiceRequest<string> emailAddress);

        Task<ServiceResponse<string>> Authenticate(ServiceRequest<Empty> request);

        Task<ServiceResponse<string>> AuthenticateSSO(ServiceRequest<Empty> request);

        Task<ServiceResponse<Response_ForgotPassword>> ForgotPassword(ServiceRequest<Request_ForgotPassword> request);

        Task<ServiceResponse<string>> GetRegionDataCenter(ServiceRequest<string> emailAddress);

        Task<ServiceResponse<Response_GetSamlAuthnRequest>> GetSamlAuthnRequest(ServiceRequest<Request_GetSamlAuthnRequest> request);
    }
}
