// Stands in for the phone's storage shared with the watch and widgets (not available here): kept in memory.
using System.Collections.Concurrent;
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class WearableSecureStorage : IWearableSecureStorage
    {
        readonly ConcurrentDictionary<string, string> _values = new ConcurrentDictionary<string, string>();

        public bool StoreInformation(string name, string value) { _values[name ?? ""] = value; return true; }

        public string LoadInformation(string name) => _values.TryGetValue(name ?? "", out var value) ? value : null;
    }
}
