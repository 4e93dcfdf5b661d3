using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// A queued message. The constructor sets every string to empty and every ID to zero.
    /// </summary>
    public class Message : iTimeKeepBase
    {
        /// <summary>
        /// Message's unique identifier.
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// SendtUTC - Date/Time the message was posted to the message queue.
        /// </summary>
        public string SentUTC { get; set; }

        /// <summary>
        /// Channel on which the message was sent.
        /// </summary>
        public string Channel { get; set; }

        /// <summary>
        /// SubscriptionId for the subscription generating the message.
        /// </summary>
        public int SubscriptionId { get; set; }

        /// <summary>
        /// UserId for the user generating the message.
        /// </summary>
        public int SenderId { get; set; }

        /// <summary>
        /// Recipient for the message. Can be a DeviceId or zero or more asterisks.
        /// </summary>
        public string TargetId { get; set; }

        /// <summary>
        /// Originating device for the message. Empty if an internal message.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Kind of message sent: Message, Telemetry, etc.
        /// </summary>
        public string MessageType { get; set; }

        /// <summary>
        /// The message's data.
        /// </summary>
        public string Payload { get; set; }

        public Message()
        {
            MessageId = "";
            SentUTC = "";
            Channel = "";
            SubscriptionId = 0;
            SenderId = 0;
            TargetId = "";
            DeviceId = "";
            MessageType = "";
            Payload = "";
        }
    }

    /// <summary>
    /// The part of a message a user supplies: channel, target and payload.
    /// </summary>
    public class UserMessage : iTimeKeepBase
    {
        public string Channel { get; set; }
        public string TargetId { get; set; }
        public string Payload { get; set; }
        public UserMessage()
        {
            Channel = "";
            TargetId = "";
            Payload = "";
        }
    }

    /// <summary>
    /// Settings for the message transport. The provider defaults to "ably".
    /// </summary>
    public class MessageTransportSettings
    {
        public string Provider { get; set; }
        public string ClientId { get; set; }
        /// <summary>
        /// Left as an untyped object, so its shape depends on the provider; it starts as null.
        /// </summary>
        public object TokenRequest { get; set; }
        public List<MessageTransportChannel> Channels { get; set; }

        public MessageTransportSettings()
        {
            Provider = "ably";
            ClientId = "";
            TokenRequest = null;
            Channels = new List<MessageTransportChannel>();
        }
    }

    /// <summary>
    /// One channel in the transport settings. It is unencrypted by default, with an empty key.
    /// </summary>
    public class MessageTransportChannel
    {
        public string ChannelName { get; set; }
        public string ChannelType { get; set; }
        public int SubscriptionId { get; set; }
        public int UserId { get; set; }
        public bool Encrypted { get; set; }
        public string EncryptionKey { get; set; }

        public MessageTransportChannel()
        {
            ChannelName = "";
            ChannelType = "";
            SubscriptionId = 0;
            UserId = 0;
            Encrypted = false;
            EncryptionKey = "";
        }
    }

    /// <summary>
    /// Payload sent when a timecard changes. ChangeType takes a ChangeTypes value.
    /// </summary>
    public class MessagePayload_TimecardChanged
    {
        /// <summary>
        /// Create, Update, Delete, Submit
        /// </summary>
        public string ChangeType { get; set; }
        public TimeEntry ChangedEntry { get; set; }
    }

    public class MessagePayload_TimerChanged
    {
        public TimerInfo ChangedTimer { get; set; }
    }

    public class MessagePayload_TelemetryRequest
    {
        public string EventName { get; set; }
        /// <summary>
        /// Values are untyped objects, so their JSON shape depends on the sender.
        /// </summary>
        public Dictionary<string, object> Properties { get; set; }
        public bool AddJITStats { get; set; }
    }
}
