/*
 * Settings for a watch client: user and subscription identity, base URL, device id, authentication
 * token, environment and sign-in authority.
 */
namespace iTimeKeep.Client
{
    public class Watch_Settings
    {
        public string UserName { get; set; }
        public int SubscriptionId { get; set; }
        public string BaseURL { get; set; }
        public string DeviceId { get; set; }
        public string AuthenticationToken { get; set; }

        public string Environment { get; set; }
        
        public string SignInAuthority { get; set; }
    }
}
