/*
 * Account and session contract extending iTimeKeepAPI, covering user information, subscriptions,
 * password recovery, and token, login, logout and session checks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iUserManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<UserInformation>> GetUserInformation(ServiceRequest<Empty> request);
        
        Task<ServiceResponse<List<UserAndSubscriptionInfo>>> GetSubscriptions(ServiceRequest<GetSubscriptions_Request> request);

        Task<ServiceResponse<ForgotPassword_Response>> ForgotPassword(ServiceRequest<string> userName);

        /// <summary>
        /// All four take Empty; the token request and login return a string, while logout and
        /// session validation return a bool.
        /// </summary>
        Task<ServiceResponse<string>> RequestAuthenticationToken(ServiceRequest<Empty> request);
        Task<ServiceResponse<string>> Login(ServiceRequest<Empty> request);
        Task<ServiceResponse<bool>> Logout(ServiceRequest<Empty> request);
        Task<ServiceResponse<bool>> ValidateSession(ServiceRequest<Empty> request);
    }
}
