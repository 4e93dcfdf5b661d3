namespace iTimeKeepContracts.v3
{
    public class EventPublisherCredentials : iTimeKeepBase
    {
        public EventPublisherCredentials()
        {
            // Each field starts empty rather than null, so an unfilled credential still serializes
            // cleanly.
            BaseURL = "";
            EventHubName = "";
            PublisherId = "";
            AuthorizationToken = "";
            ValidUntilUTC = "";
        }

        public string BaseURL { get; set; }
        public string EventHubName { get; set; }
        public string PublisherId { get; set; }             // Allows the gateway to identify the publisher.  It is used to construct the {sender} in the URL
        public string AuthorizationToken { get; set; }
        /// <summary>
        /// Once this time has passed, fetch new credentials before publishing again.
        /// </summary>
        public string ValidUntilUTC { get; set; }           // When the above token is valid until
    }
}
