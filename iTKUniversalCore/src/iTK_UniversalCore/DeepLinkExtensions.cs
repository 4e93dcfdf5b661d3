/*
 * Builds DeepLink values, either by copying fields from a BranchGetResponse's Data or as one fixed
 * link for adding time from a widget. Each call returns a new instance.
 */
using System;
using iTimeKeep.Client.Services;

namespace iTK_UniversalCore
{
    public static class DeepLinkExtensions
    {
        /// <summary>
        /// The referral defaults to the push-notification label unless the caller passes another
        /// source.
        /// </summary>
        public static DeepLink ToDeepLink(this BranchGetResponse branchGetResponse, string referral = "Braze Push Notification")
        {
            return new DeepLink
            {
                Id = branchGetResponse.Data.Id,
                Link = new Uri(branchGetResponse.Data.Url),
                Referral = referral,
                Title = branchGetResponse.Data.MarketingTitle
            };
        }

        public static DeepLink GenerateWidgetAddTimeLink()
        {
            // All four values are constants, so every call yields an equal link with the same Id
            // and URI.
            return new DeepLink
            {
                Id = "639836556878275764",
                Link = new Uri("itimekeep://widget-add-time"),
                Referral = "WidgetAddTime",
                Title = "Add Time from Widget"
            };
        }
    }
}
