/*
 * Subscription contract extending iTimeKeepAPI. It lists a user's subscriptions, looks up
 * subscription users, adds or removes a user, and returns details of the current subscription or
 * of all hosted ones.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iSubscriptionManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<List<UserAndSubscriptionInfo>>> GetUserSubscriptions(ServiceRequest<GetUserSubscriptions_Request> request);

        /// <summary>
        /// The two overloads differ only in payload type: a single username string or a List of int
        /// subscription user ids. The compiler picks one from the ServiceRequest type argument.
        /// </summary>
        Task<ServiceResponse<List<UserInformation>>> GetSubscriptionUserInformation(ServiceRequest<string> forThisUsername);
        Task<ServiceResponse<List<UserInformation>>> GetSubscriptionUserInformation(ServiceRequest<List<int>> forTheseSubscriptionUsers);

        Task<ServiceResponse<Empty>> AddUserToSubscription(ServiceRequest<AddUserToSubscription_Request> userInfo);
        Task<ServiceResponse<Empty>> RemoveUserFromSubscription(ServiceRequest<int> userId);

        Task<ServiceResponse<SubscriptionInformation>> GetSubscriptionInformation(ServiceRequest<Empty> request);
        Task<ServiceResponse<List<SubscriptionInformation>>> GetHostedSubscriptions(ServiceRequest<Empty> request);
    }
}
