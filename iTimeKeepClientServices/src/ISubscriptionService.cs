/*
 * Contract for choosing among the user's subscriptions: LoadSubscriptionsAsync returns profiles
 * wrapped in a ServiceResponse, SelectSubscription accepts one of them, and the remaining members
 * expose subscription details and a REST base URL string.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using System.Threading.Tasks;
namespace iTimeKeep.Client.Services
{
    public interface ISubscriptionService
    {
        void SelectSubscription(SubscriptionUserProfile theSubscription);

        SubscriptionUserProfile CurrentSubscriptionInfo { get; }
        
        bool IsLegacySubscription();
        
        string ItkBaseUrlRest { get; }
        
        /// <summary>
        /// Loads the current user profile and user subscriptions
        /// </summary>
        Task<ServiceResponse<List<SubscriptionUserProfile>>> LoadSubscriptionsAsync();
    }
}
