/*
 * Summarises one subscription for a user: its name, type and id, plus flags for admin and user
 * admin roles, policy owner and HR roles, site subscription, and whether policy is enabled and
 * configured.
 */
namespace iTimeKeepContracts.v3
{
    public class SubscriptionInfoWithLimitedUserAccess
    {
        public string SubscriptionName { get; set; }

        public string SubscriptionType { get; set; }

        public bool IsSubscriptionAdmin { get; set; }

        public bool IsSubscriptionUserAdmin { get; set; }

        public bool IsPolicyOwner { get; set; }
        public bool IsPolicyHR { get; set; }
        public bool IsSiteSubscription { get; set; }
        public bool IsPolicyEnabled { get; set; }
        public bool IsPolicyConfigured { get; set; }

        public int SubscriptionId { get; set; }
    }
}
