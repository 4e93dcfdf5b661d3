/*
 * Stores and reads named strings through Xamarin.Essentials SecureStorage while keeping a legacy
 * ISecureStorage alongside it. Loads try the Essentials store first and pass the legacy load as
 * the second delegate to ExecuteAndCallbackInCaseOfNull. Biometric checks, biometric reads and
 * writes, and DropStorage go straight to the legacy implementation. Clearing wipes both stores.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore;
using Splat;
using Xamarin.Essentials;

namespace iTimeKeep
{
    public class SecureStorageForms : ISecureStorage, IEnableLogger
    {
        /// <summary>
        /// Key under which LoadInformation reads the stored user information record.
        /// </summary>
        private const string LOCALLY_STORE_INFO_KEY = "UserPref";

        private readonly ISecureStorage _legacyImplementation;
        
        public SecureStorageForms(ISecureStorage legacyImplementation)
        {
            _legacyImplementation = legacyImplementation;
        }
        
        /// <summary>
        /// Clears the legacy store first, then removes every entry from the Essentials store.
        /// </summary>
        public void ClearLegacyStorage()
        {
            _legacyImplementation.ClearLegacyStorage();
            Xamarin.Essentials.SecureStorage.RemoveAll();
        }

        public bool IsBiometricsEnabled()
        {
            return _legacyImplementation.IsBiometricsEnabled();
        }

        public void DropStorage() => _legacyImplementation.DropStorage();
        
        public Task<LocallyStoredInformation?> LoadInformation()
        {
            return LegacyUtils.ExecuteAndCallbackInCaseOfNull(() => this.LoadInformationAsync<LocallyStoredInformation>(LOCALLY_STORE_INFO_KEY),
                () => _legacyImplementation.LoadInformation());
        }
        
        public Task<string> LoadInformationAsync(string name)
        {
            return LegacyUtils.ExecuteAndCallbackInCaseOfNull(
                () => Xamarin.Essentials.SecureStorage.GetAsync(name), 
                () => _legacyImplementation.LoadInformationAsync(name));
        }

        /// <summary>
        /// Starts the Essentials write without waiting for it and returns true; failures are handed
        /// to FireAndForgetWithErrors.
        /// </summary>
        public bool StoreInformation(string name, string value)
        {
            Xamarin.Essentials.SecureStorage.SetAsync(name, value).FireAndForgetWithErrors();
            return true;
        }

        /// <summary>
        /// Reads only the Essentials store, with no legacy delegate, and waits for the read to
        /// finish before returning.
        /// </summary>
        public string? LoadInformation(string name)
        {
            var task = Xamarin.Essentials.SecureStorage.GetAsync(name);
            task.Wait();
            return task.Result;
        }
        
        public Task<string> LoadInformationWithBiometrics(string name)
        {
            return _legacyImplementation.LoadInformationWithBiometrics(name);
        }

        /// <summary>
        /// Any exception from the write is logged at debug level and reported as false instead of
        /// being thrown.
        /// </summary>
        public async Task<bool> StoreInformationAsync(string name, string value)
        {
            try
            {
                await Xamarin.Essentials.SecureStorage.SetAsync(name, value);
                return true;
            }
            catch (Exception e)
            {
                this.Log().Debug("Error storing info: " + e.Message);
                return false;
            }
        }

        public bool StoreInformationWithBiometrics(string name, string value)
        {
            return _legacyImplementation.StoreInformationWithBiometrics(name, value);
        }

        public bool SupportsBiometrics()
        {
            return _legacyImplementation.SupportsBiometrics();
        }
    }
}
