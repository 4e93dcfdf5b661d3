/*
 * Name constants for realtime messaging: setting keys, transport channel names, logical channel
 * names and message names. Transport and logical channels share three names with equal string
 * values. UserPrivate exists only as a transport channel, while MyTeam, Keepy, Support, MatterTeam
 * and SingleDevice exist only as logical channels. Each value is compared as an exact string, so
 * renaming one changes the name on the wire.
 */
namespace iTimeKeepContracts.v3.Settings.MessagingSettings
{
    public class WellKnownProperties
    {
        public const string ChannelEncryptionKey_Updates = "ITK.ChannelEncryptionKey_Updates";
        public const string ChannelEncryptionKey_Private = "ITK.ChannelEncryptionKey_Private";
        public const string RealtimeMessagingEnabled = "ITK.RealtimeMessaging.Enabled";
    }

    public class WellKnownTransportChannels
    {
        public const string GlobalUpdates = "GlobalUpdates";
        public const string SubscriptionUpdates = "SubscriptionUpdates";
        public const string UserUpdates = "UserUpdates";
        public const string UserPrivate = "UserPrivate";
    }

    public class WellKnownChannels
    {
        public const string GlobalUpdates = "GlobalUpdates";
        public const string SubscriptionUpdates = "SubscriptionUpdates";
        public const string UserUpdates = "UserUpdates";
        public const string MyTeam = "MyTeam";
        public const string Keepy = "Keepy";
        public const string Support = "Support";
        public const string MatterTeam = "MatterTeam";
        public const string SingleDevice = "SingleDevice";
    }

    public class WellKownMessageNames
    {
        public const string TimeEntryChanged = "TimeEntryChanged";
        public const string TimerChanged = "TimerChanged";
        public const string ChatMessage = "ChatMessage";
        public const string TelemetryRequest = "TelemetryRequest";
    }
}
