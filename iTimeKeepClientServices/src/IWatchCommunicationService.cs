/*
 * Defines the string keys and message types used with a watch, and a contract for starting a
 * session, sending key-value pairs, receiving messages through OnCommunicationReceived, and
 * deleting user info.
 */
namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// Each constant's value is the same text as its name.
    /// </summary>
    public static class WatchCommunicationKeys
    {
        public const string LOGIN               = "LOGIN";
        public const string LOGOUT              = "LOGOUT";
        public const string WATCH_NEEDS_INFO    = "WATCH_NEEDS_INFO";
        public const string REQUEST_SECRET      = "REQUEST_SECRET";
        public const string SECRET              = "SECRET";
        public const string REQUEST_WATCH_SETTINGS = "REQUEST_WATCH_SETTINGS";
        public const string WATCH_SETTINGS         = "WATCH_SETTINGS";
        public const string TIME_ENTRY             = "TIME_ENTRY";
    }

    public enum WatchCommunicationMessageTypes
    {
        Login,
        Logout,
        RequestUserInfo
    }

    public interface IWatchCommunicationService
    {
        void StartSession();
        void SendInfo(string key, string value);
        event CommunicationReceivedHandler OnCommunicationReceived;
        void DeleteUserInfo();
    }
}
