/*
 * Declares async calls for tokens, sign-in information, event publisher credentials and opaque
 * cookies, each wrapped in ServiceRequest and ServiceResponse. CreateToken and CreateJWTToken take
 * the same list of claim strings and both return a string. Setting a cookie takes a NameValuePair,
 * and clearing one takes only its name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iAuthorizationManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<string>> CreateToken(ServiceRequest<List<string>> includeTheseClaims);

        Task<ServiceResponse<string>> CreateJWTToken(ServiceRequest<List<string>> includeTheseClaims);

        Task<ServiceResponse<SignInInfo>> GetSignInInformation(ServiceRequest<string> emailAddress);

        Task<ServiceResponse<EventPublisherCredentials>> GetEventPublisherCredentials(ServiceRequest<Empty> request);

        Task<ServiceResponse<Empty>> SetOpaqueCookie(ServiceRequest<NameValuePair> cookieContents);

        Task<ServiceResponse<Empty>> ClearOpaqueCookie(ServiceRequest<string> cookieName);
    }
}
