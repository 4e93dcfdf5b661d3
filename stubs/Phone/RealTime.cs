// Stands in for the phone's real-time messaging client (not available here): there is no message
// transport, so subscriptions are only kept in memory and no message ever arrives.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using iTK_UniversalCore;
using iTimeKeepContracts.v3;

namespace iTimeKeep.PhoneStandIn
{
    public class RealTime : IRealTime
    {
        public ConcurrentDictionary<string, Func<Message, Task>> Subscriptions { get; } = new ConcurrentDictionary<string, Func<Message, Task>>();

        public Task Initialize(Func<Task<object>> authorizationCallback, string clientId) => Task.CompletedTask;

        public void Subscribe(MessageTransportChannel channelInfo, Func<Message, Task> MessageHandler) =>
            Subscriptions[channelInfo?.ChannelName ?? ""] = MessageHandler;

        public void Unsubscribe(string channelName) => Subscriptions.TryRemove(channelName ?? "", out _);
    }
}
