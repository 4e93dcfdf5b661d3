/*
 * Persists and restores the app's local state in secure storage, and exposes a few account actions
 * and a diagnostic dump. The vault service is the in-memory copy of the account identity, device
 * id and token; it is saved under the "VAULT" key. Server location and the latest known
 * subscription REST URL go under separate keys and live in the web API service and app settings.
 * LoadLocallyStoredInformation turns settings from the older storage format into a vault when no
 * vault can be read. Most save paths return early in demo mode, while the load methods and
 * SaveConfigurationForWatch have no such check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using Client = iTimeKeep.Client;
using ClientServices = iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Code;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;


namespace iTK_UniversalCore.Controllers
{
    // Implements a controller for handling IITimeKeep Application related activities
    public class ApplicationController : IApplicationController
    {
        /// <summary>
        /// Every field is assigned once in the constructor and never replaced. The vault, web API
        /// and secure storage services hold the state that the load and save methods move back and
        /// forth.
        /// </summary>
        readonly ClientServices.IAlvatiaWebApiService _alvatiaWebApiService;
        readonly ClientServices.IVaultService _vaultService;
        readonly ClientServices.IUserService _userService;
        readonly ClientServices.IEulaService _eulaService;
        readonly ClientServices.IDeviceRegistrationService _deviceRegistrationService;
        readonly Client.ViewModels.ISystemNotificationService _systemNotificationService;
        readonly Client.ITimeKeepLogger _logger;
        readonly Client.ViewModels.IPropertyService _property;
        readonly ClientServices.ISubscriptionService _subscriptionService;
        readonly ClientServices.IAbbreviationsService _abbreviationsService;
        readonly Client.ViewModels.IMatterService _matterService;
        readonly ClientServices.ITelemetry _telemetry;
        readonly Client.ViewModels.ITimeCardManager _timeCardManager;
        readonly DeviceContext _deviceContext;
        readonly ServerLocationHelper _serverLocationHelper;
        readonly ClientServices.ISecureStorage _secureStorage;


        /// <summary>
        /// Every dependency is optional, and a null argument is replaced by the instance that
        /// Client.Factory resolves for that type. Callers can pass substitutes for some services
        /// and let the rest come from the factory. Because resolution happens here, the factory
        /// must already have every one of these types registered when the controller is built.
        /// </summary>
        public ApplicationController(DeviceContext deviceContext = null, Client.ViewModels.ITimeCardManager timeCardManager = null,
                                    ClientServices.ITelemetry telemetry = null, Client.ViewModels.IMatterService matterService = null,
                                    ClientServices.IAbbreviationsService abbreviationsService = null, Client.ViewModels.IPropertyService property = null,
                                    Client.ITimeKeepLogger logger = null, Client.ViewModels.ISystemNotificationService systemNotificationService = null,
                                    ClientServices.IDeviceRegistrationService deviceRegistrationService = null, ClientServices.IEulaService eulaService = null,
                                    ClientServices.IUserService userService = null, ClientServices.IVaultService vaultService = null,
                                    ClientServices.IAlvatiaWebApiService alvatiaWebApiService = null, ClientServices.ISubscriptionService subscriptionService = null,
                                    ClientServices.ISecureStorage secureStorage = null, ServerLocationHelper serverLocationHelper = null)
        {
            _serverLocationHelper = serverLocationHelper ?? Client.Factory.Resolve<ServerLocationHelper>();
            _deviceContext = deviceContext ?? Client.Factory.Resolve<DeviceContext>();
            _timeCardManager = timeCardManager ?? Client.Factory.Resolve<Client.ViewModels.ITimeCardManager>();
            _telemetry = telemetry ?? Client.Factory.Resolve<ClientServices.ITelemetry>();
            _matterService = matterService ?? Client.Factory.Resolve<Client.ViewModels.IMatterService>();
            _abbreviationsService = abbreviationsService ?? Client.Factory.Resolve<ClientServices.IAbbreviationsService>();
            _property = property ?? Client.Factory.Resolve<Client.ViewModels.IPropertyService>();
            _logger = logger ?? Client.Factory.Resolve<Client.ITimeKeepLogger>();
            _systemNotificationService = systemNotificationService ?? Client.Factory.Resolve<Client.ViewModels.ISystemNotificationService>();
            _deviceRegistrationService = deviceRegistrationService ?? Client.Factory.Resolve<ClientServices.IDeviceRegistrationService>();
            _eulaService = eulaService ?? Client.Factory.Resolve<ClientServices.IEulaService>();
            _userService = userService ?? Client.Factory.Resolve<ClientServices.IUserService>();
            _vaultService = vaultService ?? Client.Factory.Resolve<ClientServices.IVaultService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Client.Factory.Resolve<ClientServices.IAlvatiaWebApiService>();
            _subscriptionService = subscriptionService ?? Client.Factory.Resolve<ClientServices.ISubscriptionService>();
            _secureStorage = secureStorage ?? Client.Factory.Resolve<ClientServices.ISecureStorage>();
        }

        /// <summary>
        /// Copies settings from the older storage format into the live vault and returns the vault
        /// serialized. The server location id goes to the web API service and the base URL goes to
        /// app settings, not to the vault. That means those two values are applied to live state
        /// here but are not part of the returned string.
        /// </summary>
        string ConvertLocallyStoredInformationToVaultStorage(ClientServices.LocallyStoredInformation currentOldSettings)
        {
            // The vault is opened with its default PIN before any field is written. PinSource
            // "DEFAULT" records that the user has not chosen a PIN yet.
            _vaultService.OpenVault(_vaultService.DefaultPin);
            _vaultService.PinSource = "DEFAULT";
            _vaultService.UserName = currentOldSettings.UserName;
            _vaultService.UserId = currentOldSettings.UserId;
            _vaultService.SubscriptionId = currentOldSettings.SubscriptionId;
            _alvatiaWebApiService.CurrentServerLocationId = currentOldSettings.ServerLocationId;
            Client.ViewModels.SettingsApp.Current().LatestKnownSubscriptionResturl = currentOldSettings.BaseURL;
            _vaultService.DeviceId = currentOldSettings.DeviceId;
            _vaultService.AuthenticationToken = currentOldSettings.AuthenticationToken;

            return _vaultService.Serialize();
        }

        /// <summary>
        /// Changes the vault PIN and persists the vault at once, so the stored copy matches the new
        /// PIN. Only a "BIO" source also writes the PIN into biometric-protected storage. Any other
        /// source leaves whatever was stored there before untouched.
        /// </summary>
        public void SetVaultPIN(string newPin, string pinSource)
        {
            if (Client.ViewModels.SettingsApp.Current().InDemoMode)
            {
                return;
            }

            _vaultService.PinSource = pinSource;
            _vaultService.ChangePin(newPin);
            // This runs after ChangePin so that the serialized vault reflects the new PIN and
            // PinSource.
            SaveLocallyStoredInformation();

            if (pinSource == "BIO")
            {
                _secureStorage.StoreInformationWithBiometrics("PIN", newPin);
            }
        }

        /// <summary>
        /// Switches how the existing PIN is entered without changing the PIN itself. Enabling
        /// stores the PIN under "PIN" with biometrics and marks the source "BIO". Disabling
        /// overwrites that entry with an empty string and marks the source "KEYPAD". Both paths end
        /// by persisting the vault so the new PinSource survives a restart.
        /// </summary>
        public void SetPINBiometrics(string PIN, bool enableBiometrics)
        {
            if (Client.ViewModels.SettingsApp.Current().InDemoMode)
            {
                return;
            }

            if (enableBiometrics)
            {
                _vaultService.PinSource = "BIO";
                _secureStorage.StoreInformationWithBiometrics("PIN", PIN);
            }
            else
            {
                _vaultService.PinSource = "KEYPAD";
                _secureStorage.StoreInformationWithBiometrics("PIN", "");
            }

            SaveLocallyStoredInformation();
        }

        /// <summary>
        /// Serializes the whole vault and writes it under "VAULT". This is the single save path
        /// that the other vault-changing methods here call.
        /// </summary>
        public void SaveLocallyStoredInformation()
        {
            if (Client.ViewModels.SettingsApp.Current().InDemoMode)
            {
                return;
            }

            var serializedInformation = _vaultService.Serialize();
            // Wait() blocks the caller until the write finishes. Any failure surfaces here as an
            // AggregateException rather than being lost.
            _secureStorage.StoreInformationAsync("VAULT", serializedInformation).Wait();
        }

        /// <summary>
        /// Restores the vault from the "VAULT" entry. If Deserialize reports failure, it falls back
        /// to the older settings format: it clears that storage, converts the settings, stores the
        /// result under "VAULT" and loads it. On the next start the first Deserialize then succeeds
        /// and the fallback is skipped. If neither source has data, the vault keeps whatever state
        /// the failed Deserialize left.
        /// </summary>
        public async Task LoadLocallyStoredInformation()
        {
            // Load the vault
            var vaultValue = await _secureStorage.LoadInformationAsync("VAULT");
            ((Splat.ILogger)_logger).Write("LoadLocallyStoredInformation - SecureStorage.LoadInformation(VAULT)", Splat.LogLevel.Debug);
            var result = _vaultService.Deserialize(vaultValue);
            ((Splat.ILogger)_logger).Write(string.Format("LoadLocallyStoredInformation - VaultService.Deserialize({0})", result), Splat.LogLevel.Debug);

            //If we don't have any thing, load the current stuff
            if (!result)
            {
                // Reached only when the stored vault could not be deserialized, for example on the
                // first run after the storage format changed or when nothing is stored yet.
                var currentOldSettings = await _secureStorage.LoadInformation();
                ((Splat.ILogger)_logger).Write("LoadLocallyStoredInformation - SecureStorage.LoadInformation", Splat.LogLevel.Debug);

                if (currentOldSettings != null)
                {
                    // Clear legacy storage
                    _secureStorage.ClearLegacyStorage();
                    ((Splat.ILogger)_logger).Write("LoadLocallyStoredInformation - ClearLegacyStorage(VAULT)", Splat.LogLevel.Debug);

                    // The conversion fills the live vault as a side effect and also returns its
                    // serialization. That string is what gets persisted on the next step.
                    vaultValue = ConvertLocallyStoredInformationToVaultStorage(currentOldSettings);
                    ((Splat.ILogger)_logger).Write("LoadLocallyStoredInformation - ConvertLocallyStoredInformationToVaultStorage", Splat.LogLevel.Debug);

                    await _secureStorage.StoreInformationAsync("VAULT", vaultValue);
                    ((Splat.ILogger)_logger).Write("LoadLocallyStoredInformation - SecureStorage.StoreInformation(VAULT)", Splat.LogLevel.Debug);

                    // Deserializing the stored string again makes the vault state match exactly
                    // what was written to storage.
                    _vaultService.Deserialize(vaultValue);
                    ((Splat.ILogger)_logger).Write("LoadLocallyStoredInformation - _vaultService.Deserialize(VAULT)", Splat.LogLevel.Debug);
                }
            }
        }

        /// <summary>
        /// Copies the stored "LAST_USED_DATE" string into settings as-is, with no parsing. If
        /// nothing was stored, whatever the storage call returns is assigned unchanged.
        /// </summary>
        public async Task LoadLastUsedDate()
        {
            var settings = Client.ViewModels.SettingsApp.Current();
            string strLastDateUsed = null;

            strLastDateUsed = await _secureStorage.LoadInformationAsync("LAST_USED_DATE");

            settings.LastUsedDate = strLastDateUsed;
        }

        /// <summary>
        /// Writes the settings value under the same key that LoadLastUsedDate reads.
        /// </summary>
        public void SaveLastUsedDate()
        {
            if (Client.ViewModels.SettingsApp.Current().InDemoMode)
            {
                return;
            }

            // The returned task is neither awaited nor waited. The method returns before the write
            // completes, and any failure is not seen by the caller.
            _secureStorage.StoreInformationAsync("LAST_USED_DATE", Client.ViewModels.SettingsApp.Current().LastUsedDate);
        }

        /// <summary>
        /// Chooses the active server location and subscription REST URL from storage, subject to
        /// two overrides. When no id is stored, "PRODUCTION" is used and the stored URL is dropped.
        /// When the logger's ForceLocationId is set, the URL is dropped even if that id matches no
        /// known location. Example: stored id "A" with URL "u", forced "B" found in ServerLocations
        /// gives id "B" and URL "". Forced "C" not found gives id "A" and URL "".
        /// </summary>
        public async Task LoadServerLocation()
        {
            //Secure settings
            var serverLocationId = await _secureStorage.LoadInformationAsync("SERVER_LOCATION_ID");
            string LatestKnownSubscriptionRESTURL = await _secureStorage.LoadInformationAsync("ITK_LatestKnownSubscriptionRESTURL");
            var setlocalToDefault = false;

            if (string.IsNullOrWhiteSpace(serverLocationId))
            {
                //We have not config the server location
                serverLocationId = "PRODUCTION";
                setlocalToDefault = true;
            }

            if (!string.IsNullOrWhiteSpace(_logger.ForceLocationId))
            {
                // The match is an exact string comparison against the LocationId values known to
                // the helper.
                var serverLocation = _serverLocationHelper.ServerLocations.FirstOrDefault(l => l.LocationId == _logger.ForceLocationId);
                if (serverLocation != null)
                {
                    serverLocationId = serverLocation.LocationId;
                }

                // This is set whether or not the forced id was found, so a forced value always
                // discards the cached URL.
                setlocalToDefault = true;
            }

            if (setlocalToDefault)
            {
                // We are trying to force a Sever Location, so we must clean the current info
                LatestKnownSubscriptionRESTURL = "";
            }

            // Assgin the values
            _alvatiaWebApiService.CurrentServerLocationId = serverLocationId;
            // The result lives only in memory; SaveServerLocation writes it back under the same
            // two keys.
            Client.ViewModels.SettingsApp.Current().LatestKnownSubscriptionResturl = LatestKnownSubscriptionRESTURL;
        }

        /// <summary>
        /// Persists the current location id and REST URL under the keys LoadServerLocation reads,
        /// so the pair round-trips.
        /// </summary>
        public void SaveServerLocation()
        {
            if (Client.ViewModels.SettingsApp.Current().InDemoMode)
            {
                return;
            }

            // Neither write is awaited, so the method returns before storage is updated.
            _secureStorage.StoreInformationAsync("SERVER_LOCATION_ID", _alvatiaWebApiService.CurrentServerLocationId);
            _secureStorage.StoreInformationAsync("ITK_LatestKnownSubscriptionRESTURL", Client.ViewModels.SettingsApp.Current().LatestKnownSubscriptionResturl);
        }

        /// <summary>
        /// Both flags default to true, so a call with no arguments saves the vault and the server
        /// location. The demo-mode check is repeated inside each callee.
        /// </summary>
        public void SaveLocalInformation(bool vault=true, bool serverLocation=true)
        {
            if (Client.ViewModels.SettingsApp.Current().InDemoMode)
            {
                return;
            }

            if (vault)
            {
                SaveLocallyStoredInformation();
            }

            if (serverLocation)
            {
                SaveServerLocation();
            }
        }

        /// <summary>
        /// Switches to the given environment and persists it immediately. Unlike
        /// SaveServerLocation, both storage writes are awaited. The URL is obtained from the web
        /// API service before CurrentServerLocationId is changed to the new environment, and that
        /// same URL is both stored in settings and written to storage.
        /// </summary>
        public async Task SetEnvironment(string userName, String environment)
        {

            if (Client.ViewModels.SettingsApp.Current().InDemoMode)
            {
                return;
            }

            var locationUrl = _alvatiaWebApiService.GetDomainDataCenterUrl();

            Client.ViewModels.SettingsApp.Current().LatestKnownSubscriptionResturl = locationUrl;
            _alvatiaWebApiService.CurrentServerLocationId = environment;

            await _secureStorage.StoreInformationAsync("SERVER_LOCATION_ID", environment);
            await _secureStorage.StoreInformationAsync("ITK_LatestKnownSubscriptionRESTURL", locationUrl);

            

        }

        /// <summary>
        /// Publishes the signed-in account details to the wearable's secure storage as JSON under
        /// "WATCH_SETTINGS". The payload includes the authentication token. With resetConfig true,
        /// a Watch_Settings with only its default values is written instead, which replaces any
        /// earlier details. The write is synchronous and runs even in demo mode.
        /// </summary>
        public void SaveConfigurationForWatch(bool resetConfig = false)
        {
           Watch_Settings current = new Watch_Settings();

            if (!resetConfig)
            {
                current.UserName = _vaultService.UserName;
                current.SubscriptionId = _vaultService.SubscriptionId;
                current.BaseURL = Client.ViewModels.SettingsApp.Current().LatestKnownSubscriptionResturl;
                current.DeviceId = _vaultService.DeviceId;
                current.AuthenticationToken = _vaultService.AuthenticationToken;
                current.Environment = _alvatiaWebApiService.CurrentServerLocationId;
                current.SignInAuthority = _vaultService.SignInAuthority;
            }

            
            string realCurrent = Newtonsoft.Json.JsonConvert.SerializeObject(current);
            ApplicationModel.Model.WearableSecureStorage.StoreInformation("WATCH_SETTINGS", realCurrent);
        }

        /// <summary>
        /// The server response is returned unchanged in both cases. The password-reset telemetry
        /// event is recorded only when the status is not an error.
        /// </summary>
        public async Task<ServiceResponse<Response_ForgotPassword>> ResetPassword(string userName)
        {

            var results = await _alvatiaWebApiService.ForgotPassword(userName);

            if (Client.iTimeKeepUtils.IsError(results.Status))
            {
                return results;
            }

            Client.ViewModels.TrackCustomEvents.PasswordReset(_telemetry, userName);

            return results;
        }

        /// <summary>
        /// Fetches sign-in details for the user name held in the vault. When that name is missing
        /// or whitespace, a "BAD_LOGIN" error response is built locally and returned without
        /// contacting the server.
        /// </summary>
        public async Task<ServiceResponse<SignInInfo>> GetSignInInformation()
        {

            if (string.IsNullOrWhiteSpace(_vaultService.UserName))
            {
                var xError = Utils.CreateError("BAD_LOGIN", "Missing Account Information", "iTimekeep needs your account information. Please run iTimekeep and make sure your account information is correct.");
                
                // this does not requiere network or server communication
                return Utils.InitializeServiceResponse<SignInInfo>(null, xError);
            }
            // Credentials are set with only the user name before the request, so the call is made
            // as that user without a password or token.
            _alvatiaWebApiService.SetCredentials(new AccountCredentials { UserName = _vaultService.UserName });

            var response = await _alvatiaWebApiService.GetSignInInformation(_vaultService.UserName);

            return response;
        }

        // A model that the application Controller can use
        ApplicationModel AppModel => ApplicationModel.Model;
        // prints out current application state for diagnostic purposes.
        // By default scrubs all sensitive data but can include security relevant information as
        // directed by the caller. For example, the device ID could be used to impersonate the device.
        public Dictionary<string, object> CollectDebugInformation(bool includeSecrets)
        {
            // used to generate debug information about the current running state of the application
            Dictionary<string, object> results = new Dictionary<string, object>();

            // Every key below is a distinct literal. Dictionary.Add throws on a duplicate key, so
            // any new entry needs a unique name.
            results.Add("InDemoMode", Client.ViewModels.SettingsApp.Current().InDemoMode);
            results.Add("CurrentServerLocationId", _alvatiaWebApiService.CurrentServerLocationId);
            // SubscriptionId, UserId and UserName are always included. Only the four entries
            // guarded by includeSecrets are withheld.
            results.Add("SubscriptionId", _vaultService.SubscriptionId);
            results.Add("UserId", _vaultService.UserId);
            results.Add("UserName", _vaultService.UserName);

            // This is the first of four secret entries gated by includeSecrets; the others are
            // AuthenticationToken, OldAuthenticationToken and the full vault dump.
            if (includeSecrets)
                results.Add("DeviceId", _vaultService.DeviceId);

            results.Add("PINSource", _vaultService.PinSource);

            results.Add("IsVaultOpened", _vaultService.IsVaultOpened());

            results.Add("ITK_BaseURL_REST", _subscriptionService.ItkBaseUrlRest);

            results.Add("LatestKnownSubscriptionRESTURL", Client.ViewModels.SettingsApp.Current().LatestKnownSubscriptionResturl);
             
            results.Add("UserVerificationTimeoutInSeconds", _property.UserVerificationTimeoutInSeconds());

            if (includeSecrets)
                results.Add("AuthenticationToken", _vaultService.AuthenticationToken);

            results.Add("UserVerificationExpired", _vaultService.UserVerificationExpired());

            // The LINQ Count() calls here enumerate each sequence that is not already a
            // collection. Large time entry or matter lists are walked in full on every dump.
            results.Add("ValidSSLCertificates.Count", _vaultService.ValidSslCertificates.Count());

            results.Add("CanChangePIN", _userService.CanChangePin);

            results.Add("CanEnableBiometrics", SettingsUser.Current().CanEnableBiometrics);

            results.Add("CanVerifyUsingBiometrics", SettingsUser.Current().CanVerifyUsingBiometrics);

            results.Add("UserPINSetupPending", _userService.UserPinSetupPending);

            if (includeSecrets)
                results.Add("OldAuthenticationToken", _deviceRegistrationService.OldAuthenticationToken);

            results.Add("PendingDeviceRegistration", _deviceRegistrationService.PendingDeviceRegistration());

            results.Add("RequireDeviceRegistration", _deviceRegistrationService.RequireDeviceRegistration);

            results.Add("TryAutoRenewal", _deviceRegistrationService.TryAutoRenewal);

            results.Add("Context.AppBuild", _deviceContext.AppBuild);

            results.Add("Context.AppVersion", _deviceContext.AppVersion);

            results.Add("Context.DeviceModel", _deviceContext.DeviceModel);

            results.Add("Context.DeviceName", _deviceContext.DeviceName);

            results.Add("Context.DeviceType", _deviceContext.DeviceType);

            results.Add("Context.Locale", _deviceContext.Locale);

            results.Add("Context.OSName", _deviceContext.OSName);

            results.Add("Context.OSVersion", _deviceContext.OSVersion);

            results.Add("Context.PlatformName", _deviceContext.PlatformName);

            results.Add("Context.ScreenDensity", _deviceContext.ScreenDensity);

            results.Add("Context.ScreenHeight", _deviceContext.ScreenHeight);

            results.Add("Context.ScreenWidth", _deviceContext.ScreenWidth);

            results.Add("MyTime_FirstDay", Client.ViewModels.SettingsApp.Current().MyTimeFirstDay);

            results.Add("MyTime_LastDay", Client.ViewModels.SettingsApp.Current().MyTimeLastDay);

            results.Add("NeedsTimecardRefresh", AppModel.NeedsTimecardRefresh);

            results.Add("DailyGoal", _userService.DailyWorkHours);

            results.Add("TimeEntries.Count", _timeCardManager.TimeEntries.Count());

            results.Add("Matters.Count", _matterService.Matters.Count());

            results.Add("MatterConstraints.Count", _matterService.MatterConstraints.Count());

            // This calls the suggestion method and counts the result, rather than reading a stored
            // count.
            results.Add("MatterSuggestions.Count", _matterService.GetMatterSuggestions(false).Count());

            results.Add("TopMatterSuggestion", _matterService.PeekTopSuggestion());

            results.Add("MatterSearchSort", _property.MatterSearchSort());

            results.Add("DebugHelper.DebugMode", _logger.DebugMode);

            results.Add("DebugHelper.ForceEULA", _logger.ForceEula);

            results.Add("DebugHelper.ForceSlideShow", _logger.ForceSlideShow);

            results.Add("DebugHelper.ForceSubscriptionPick", _logger.ForceSubscriptionPick);

            results.Add("DebugHelper.ForceTraining", _logger.ForceTraining);

            results.Add("DebugHelper.RethrowExceptions", _logger.RethrowExceptions);

            results.Add("DebugHelper.SimulateNoInternet", _logger.SimulateNoInternet);

            results.Add("TutorialVideoURL", _property.TutorialVideoUrl());

            results.Add("TrainingMessages.Count", Client.ViewModels.SettingsApp.Current().TrainingMessages.Count());

            results.Add("SlideShowTutorialCompleted", _property.SlideShowTutorialCompleted());

            results.Add("SupportPhone", _property.SupportPhone());

            results.Add("AllowBulkDraftSubmit", _property.AllowBulkDraftSubmit());

            results.Add("AllowUserToCreateDraftEntries", _property.AllowUserToCreateDraftEntries());

            results.Add("CurrentTimerId", _timeCardManager.CurrentTimerId);

            results.Add("DefaultNewEntriesToDraft", _property.DefaultNewEntriesToDraft());

            results.Add("DefaultToLastUsedMatter", _property.DefaultToLastUsedMatter());

            results.Add("DefaultToToday", _property.DefaultToToday());

            results.Add("EnableEnvironmentSelection", _property.EnableEnvironmentSelection());

            results.Add("EULA.AcceptedVersion", _eulaService.AcceptedVersion);

            results.Add("EULA.CurrentVersion", _eulaService.CurrentVersion);

            results.Add("EULA.PendingAcceptance", _eulaService.PendingAcceptance());

            // Count here is a property on the abbreviations collection rather than the LINQ
            // extension.
            results.Add("ExpandingAbbreviations.Count", _abbreviationsService.ExpandingAbbreviations.Count);

            results.Add("ForceDraftValidation", _property.ForceDraftValidation());

            results.Add("HasAccountInformation", _userService.HasAccountInformation);

            results.Add("IsLegacySubscription", _subscriptionService.IsLegacySubscription());

            results.Add("LastTimecardRefreshTimeUTC", AppModel.LastTimecardRefreshTimeUTC);

            results.Add("Timescore", AppModel.TheTimescoreRefreshHelper.Timescore);

            results.Add("SystemAllowsTimeEntryDelete", Client.ViewModels.SettingsApp.Current().GlobalInfo.SystemAllowsTimeEntryDelete);

            results.Add("SystemAllowsTimeEntryUpdate", Client.ViewModels.SettingsApp.Current().GlobalInfo.SystemAllowsTimeEntryUpdate);

            // All ten selection labels are read from the same GlobalInfo, one entry each, from 0
            // to 9.
            results.Add("SelectionLabel0", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel0);

            results.Add("SelectionLabel1", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel1);

            results.Add("SelectionLabel2", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel2);

            results.Add("SelectionLabel3", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel3);

            results.Add("SelectionLabel4", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel4);

            results.Add("SelectionLabel5", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel5);

            results.Add("SelectionLabel6", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel6);

            results.Add("SelectionLabel7", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel7);

            results.Add("SelectionLabel8", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel8);

            results.Add("SelectionLabel9", Client.ViewModels.SettingsApp.Current().GlobalInfo.SelectionLabel9);


            results.Add("ErrorNotifications.InErrorStatus", _systemNotificationService.InErrorStatus);

            results.Add("ErrorNotifications.Count", _systemNotificationService.AllNotifications.Count());

            // The subscription info is stored as a serialized string, not as the object itself.
            results.Add("CurrentSubscriptionInfo", ContentHelper.QuickSerialize(_subscriptionService.CurrentSubscriptionInfo, true));

            // Full Dump
            if (includeSecrets)
                results.Add("Vault Contents", _vaultService.Serialize());


            // Values are raw objects, so callers that display or serialize the dictionary must
            // handle nulls and mixed types.
            return results;
        }
    }
}
