namespace iTimeKeep.Client
{
    /// <summary>
    /// This is a server abstration to determine the connectivity of the device
    /// </summary>
    public enum ConnectivityType
    {
        /// <summary>
        /// There is a network connection
        /// </summary>
        Connection = 0,

        /// <summary>
        /// There is not a network connection
        /// </summary>
        NoConnection = 1,
        
        /// <summary>
        /// The Connection status is unknown
        /// </summary>
        Unknown = 2
    }
}
