/*
 * Holds a filter for listing the users of one subscription by product number and permission, and
 * the matching result with the subscription's id, name and UserSummary list. Product is an int
 * that lines up with WellKnownProperties.Products, where 0 is NotApplicable. Zero is also the
 * default this constructor sets.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class Request_GetSubscriptionUsers
    {
        public Request_GetSubscriptionUsers()
        {
            SubscriptionId = 0;
            Product = 0;
            Permission = "";
        }
        public int SubscriptionId { get; set; }
        public int Product { get; set; }
        public string Permission { get; set; }
    }

    public class Response_GetSubscriptionUsers : iTimeKeepBase
    {
        public Response_GetSubscriptionUsers()
        {
            SubscriptionId = 0;
            SubscriptionName = "";
            Users = new List<UserSummary>();
        }

        public int SubscriptionId { get; set; }
        public string SubscriptionName { get; set; }
        public List<UserSummary> Users { get; set; }
    }
}
