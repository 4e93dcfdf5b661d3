/*
 * SubscriptionInformation describes one subscription with its version, billing system and service
 * URLs, and its constructor fills every member so none starts null. GetUserSubscriptions_Request
 * pairs a username with a GetSubscriptions_Request filter. That filter has no constructor, so its
 * WithThisPermissionOnly starts null and its flag starts false unless a caller sets them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class SubscriptionInformation : iTimeKeepBase
    {
        public int SubscriptionId { get; set; }
        public string SubscriptionName { get; set; }
        public bool IsAvailable { get; set; }

        public VersionInformation Version { get; set; }
        public SystemInformation BillingSystem { get; set; }
        public List<NameValuePair> ServiceURLs { get; set; }
        public bool IsRestricted { get; set; }

        public SubscriptionInformation()
        {
            SubscriptionId = 0;
            SubscriptionName = "";
            IsAvailable = false;
            // Version gets a new VersionInformation, but its BillingSystemAPI and Build members
            // stay unassigned, and its ToString needs both set first.
            Version = new VersionInformation();
            BillingSystem = new SystemInformation();
            ServiceURLs = new List<NameValuePair>();
            IsRestricted = false;
        }
    }

    public class GetSubscriptions_Request
    {
        public bool RestrictedSubscriptionsOnly { get; set; }
        public string WithThisPermissionOnly { get; set; }
    }

    public class GetUserSubscriptions_Request
    {
        public string Username { get; set; }

        public GetSubscriptions_Request Parameters { get; set; }

        public GetUserSubscriptions_Request()
        {
            Username = "";
            Parameters = new GetSubscriptions_Request();
        }
    }
}
