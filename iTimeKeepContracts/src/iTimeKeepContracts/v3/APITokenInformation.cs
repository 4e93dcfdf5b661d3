/*
 * Holds a subscription id and a realm, with its validity window kept as two strings.
 */
namespace iTimeKeepContracts.v3
{
    public class APITokenInformation
    {
        public int SubscriptionId { get; set; }
        public string Realm { get; set; }
        public string ValidFrom { get; set; }
        public string ValidTo { get; set; }
    }

}
