// Stands in for the phone's older secure storage (the keychain/keystore store that
// SecureStorageForms migrates from; not available here): an in-memory store that starts empty,
// so there is nothing to migrate. There are no biometrics.
using System.Collections.Concurrent;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class LegacySecureStorage : ISecureStorage
    {
        readonly ConcurrentDictionary<string, string> _values = new ConcurrentDictionary<string, string>();

        public Task<LocallyStoredInformation> LoadInformation() => Task.FromResult<LocallyStoredInformation>(null);
        public Task<bool> StoreInformationAsync(string name, string value) => Task.FromResult(StoreInformation(name, value));
        public Task<string> LoadInformationAsync(string name) => Task.FromResult(LoadInformation(name));

        public bool StoreInformation(string name, string value) { _values[name ?? ""] = value; return true; }

        public string LoadInformation(string name) => _values.TryGetValue(name ?? "", out var value) ? value : null;

        public bool SupportsBiometrics() => false;
        public bool StoreInformationWithBiometrics(string name, string value) => false;
        public Task<string> LoadInformationWithBiometrics(string name) => Task.FromResult<string>(null);
        public bool IsBiometricsEnabled() => false;

        public void ClearLegacyStorage() => _values.Clear();
        public void DropStorage() => _values.Clear();
    }
}
