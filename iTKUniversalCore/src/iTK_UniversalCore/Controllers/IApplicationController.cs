/*
 * Declares the application controller contract, which covers sign-in information, locally stored
 * information, the vault PIN, the server environment and location, watch configuration and debug
 * data collection.
 */
using iTimeKeep.Client;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Concurrent;
using iTK_UniversalCore;
using Splat;

namespace iTK_UniversalCore.Controllers
{
    public interface IApplicationController
    {
        System.Threading.Tasks.Task<iTimeKeepContracts.v3.ServiceResponse<iTimeKeepContracts.v3.SignInInfo>> GetSignInInformation();
        System.Threading.Tasks.Task LoadLocallyStoredInformation();
        void SetVaultPIN(string newPIN, string PINSource);
        void SaveConfigurationForWatch(bool resetConfig = false);
        System.Threading.Tasks.Task SetEnvironment(string userName, string environment);
        /// <summary>
        /// Returns debug data as string keys mapped to untyped objects, and the caller passes
        /// includeSecrets on every call.
        /// </summary>
        System.Collections.Generic.Dictionary<string, object> CollectDebugInformation(bool includeSecrets);
        /// <summary>
        /// Both flags default to true, so a call with no arguments asks to save both the vault and
        /// the server location.
        /// </summary>
        void SaveLocalInformation(bool vault = true, bool serverLocation = true);
        void SaveLocallyStoredInformation();
        void SaveServerLocation();
        void SetPINBiometrics(string PIN, bool enableBiometrics);
    }
}
