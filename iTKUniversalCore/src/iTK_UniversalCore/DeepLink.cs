/*
 * Holds one incoming deep link: its identifier, display title, target URI and referral source.
 */
using JetBrains.Annotations;
using System;

namespace iTK_UniversalCore
{
    public class DeepLink
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public Uri Link { get; set; }
        public string Referral { get; set; }
    }
}
