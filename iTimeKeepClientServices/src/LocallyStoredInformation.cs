using iTimeKeepContracts.v3;
using Newtonsoft.Json;

namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// This model holds and encapsulates all serializable security and login information
    /// </summary>
    public class LocallyStoredInformation
    {
        /// <summary>
        /// The user name and password are stored encrypted and are only filled if the user has not logged out
        /// </summary>
        public string UserName = "";
        /// <summary>
        /// The user name and password are stored encrypted and are only filled if the user has not logged out
        /// </summary>
        public string Password = "";
        /// <summary>
        /// True if the user should remain logged in
        /// </summary>
        public bool RememberMe = true;
        /// <summary>
        /// Determines the globe id for the server this client runs on
        /// </summary>
        public string ServerLocationId = "";
        /// <summary>
        /// Determines the base URL the client uses as root for all API calls
        /// </summary>
        public string BaseURL = "";
        /// <summary>
        /// Used in combination with the auth token on new device registration process
        /// </summary>
        public string UserVerificationToken = "";

        /// <summary>
        /// The device ID that was returned originally by the API when registering a new device
        /// </summary>
        public string DeviceId = "";
        /// <summary>
        /// Then device authentication token, this is the main API key
        /// </summary>
        public string AuthenticationToken = "";

        /// <summary>
        /// Missing from stored JSON, these stay 0; the string fields keep their "" initializers
        /// rather than becoming null.
        /// </summary>
        public int UserId;
        public int SubscriptionId;

        /// <summary>
        /// Parameterless constructor used when the model is created by JSON deserialization.
        /// </summary>
        public LocallyStoredInformation()
        {
        }
    }
}
