/*
 * Pairs an application type string with a list of v3 UserAndSubscriptionInfo entries; the
 * constructor supplies an empty string and an empty list, so neither starts null.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;

namespace iTimeKeepContracts.v2
{
    public class UserAndSubscriptionInformation
    {
        public string ApplicationType { get; set; }

        public List<UserAndSubscriptionInfo> Subscriptions { get; set; }

        public UserAndSubscriptionInformation()
        {
            ApplicationType = "";
            Subscriptions = new List<UserAndSubscriptionInfo>();
        }
    }
}
