// Stands in for the phone's link to a paired watch (not available here): no watch is paired; what
// is sent is accepted and the last value per key is kept, and nothing is ever received.
using System.Collections.Concurrent;
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class WatchCommunicationService : IWatchCommunicationService
    {
        public ConcurrentDictionary<string, string> LastSent { get; } = new ConcurrentDictionary<string, string>();

        public event CommunicationReceivedHandler OnCommunicationReceived;

        public void StartSession() { }
        public void SendInfo(string key, string value) => LastSent[key ?? ""] = value;
        public void DeleteUserInfo() => LastSent.Clear();
    }
}
