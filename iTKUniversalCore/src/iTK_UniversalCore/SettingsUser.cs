/*
 * Keeps the process-wide PIN verification state for the signed-in user, reached through Current.
 * VerifyUser checks a PIN against the vault, loading locally stored data first when the vault is
 * closed. It counts consecutive failures, stores the confirmed PIN on success and raises
 * UserValidationCompleted before returning the result. Sleep and Resume track whether the app is
 * in the background, and Sleep schedules the vault to close after the configured timeout. Reset
 * clears this state and sets the timeout property to -1, which makes CanEnableBiometrics false.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore.Controllers;
using Splat;

namespace iTK_UniversalCore
{
    public class SettingsUser : IEnableLogger
    {
        public delegate Task UserVerificationEventHandler(string PIN, VerificationResults verificationResult);

        public event UserVerificationEventHandler UserValidationCompleted;

        public delegate Task UserVerificationSuccessfulContinuationHandler(string PIN);

        /// <summary>
        /// Several names share one value, for example Looks_Good and Successful both equal OK, so
        /// comparing any alias to its base value is true.
        /// </summary>
        public enum VerificationResults { OK = 1, FAILED = 2, TOO_MANY_FAILS = 3, PIN_LOST = 4, Successful = OK, Looks_Good = OK, Failure = FAILED, Bad_Pin = FAILED, MaxAttemptsReached = TOO_MANY_FAILS, Out_Of_Attempts = TOO_MANY_FAILS, Not_Allowed = PIN_LOST, };

        public const int DIGITS = 4;
        /// <summary>
        /// The fifth consecutive failed PIN returns TOO_MANY_FAILS instead of FAILED.
        /// </summary>
        private const int MAX_VERIFICATION_ATTEMPTS = 5;

        private readonly IVaultService _vaultService;
        private readonly IPropertyService _property;
        private readonly IApplicationController _applicationController;
        private readonly ISecureStorage _secureStorage;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Single shared instance created lazily by Current.
        /// </summary>
        private static SettingsUser _user;

        int failedVerificationAttempts;
        /// <summary>
        /// Set to the current UTC time on each successful verification. Starts at MinValue.
        /// </summary>
        DateTime lastVerificationUTC;
        /// <summary>
        /// MaxValue means the app is not asleep. Sleep sets it to the current UTC time and Resume
        /// puts MaxValue back.
        /// </summary>
        DateTime lastSleepTimeUTC;

        /// <summary>
        /// Private so instances come only from Current, which passes all nulls so every service is
        /// resolved from Factory.
        /// </summary>
        private SettingsUser(IPropertyService property = null, IVaultService vaultService = null, IApplicationController applicationController = null, ISecureStorage secureStorage = null, INavigationService navigationService = null)
        {
            _property = property ?? Factory.Resolve<IPropertyService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
            _secureStorage = secureStorage ?? Factory.Resolve<ISecureStorage>();
            _navigationService = navigationService ?? Factory.Resolve<INavigationService>();

            lastVerificationUTC = DateTime.MinValue;
            lastSleepTimeUTC = DateTime.MaxValue;
            failedVerificationAttempts = 0;
            ComesFromSleep = true;
        }

        public static SettingsUser Current()
        {
            return _user ?? (_user = new SettingsUser(null, null, null, null, null));
        }

        /// <summary>
        /// The handlers run in full before VerifyUser returns. With several subscribers, the
        /// awaited Task is the one returned by the last handler.
        /// </summary>
        private async Task RaiseUserValidationCompleted(string PIN, VerificationResults verificationResult)
        {
            if (UserValidationCompleted != null)
                await UserValidationCompleted(PIN, verificationResult);
        }

        /// <summary>
        /// Sets the stored timeout to -1, which keeps CanEnableBiometrics false until the timeout
        /// is set again.
        /// </summary>
        public void Reset()
        {
            lastVerificationUTC = DateTime.MinValue;
            lastSleepTimeUTC = DateTime.MaxValue;
            _property.Set<int>("ITK.ITK_UserVerificationTimeoutInSeconds", -1);
            failedVerificationAttempts = 0;
            ComesFromSleep = true;
            ConfirmedPin = string.Empty;
        }

        public bool CanEnableBiometrics
        {
            get
            {

                // A PIN source of "DEFAULT", a negative timeout or a device without biometric
                // support each rule biometrics out.
                if (_vaultService.PinSource == "DEFAULT") return false;
                if (_property.UserVerificationTimeoutInSeconds() < 0) return false;
                if (!_secureStorage.SupportsBiometrics()) return false;
                return true;
            }
        }

        public bool CanVerifyUsingBiometrics
        {
            get
            {
                return _secureStorage.IsBiometricsEnabled() && _secureStorage.SupportsBiometrics();
            }
        }

        bool ComesFromSleep { get; set; }

        /// <summary>
        /// Schedules the vault to close once the timeout has passed. With a 300-second timeout it
        /// closes five minutes after Sleep, and a timeout of -1 puts the close time one second in
        /// the past.
        /// </summary>
        public void Sleep()
        {
            lastSleepTimeUTC = DateTime.UtcNow;
            ComesFromSleep = true;
            ConfirmedPin = string.Empty;
            
            _vaultService.AutoCloseVaultOn(DateTime.UtcNow.AddSeconds(_property.UserVerificationTimeoutInSeconds()));
        }

        public void Resume()
        {
            lastSleepTimeUTC = DateTime.MaxValue;
            ComesFromSleep = false;

            var defaultPin = _vaultService.PinSource;
        }

        /// <summary>
        /// A null or empty PIN returns PIN_LOST at once, without changing the failure count.
        /// </summary>
        public async Task<VerificationResults> VerifyUser(string PIN)
        {
            var answer = VerificationResults.FAILED;
            var nextAction = VerificationResults.OK;

            if (string.IsNullOrEmpty(PIN))
            {
                await RaiseUserValidationCompleted(PIN, VerificationResults.PIN_LOST);
                return VerificationResults.PIN_LOST;
            }

            this.Log().Debug("VerifyUser(PIN=****)");

            bool isPinValid = false;

            // The vault is loaded first so that IsPinValid has data to check against.
            if (!_vaultService.IsVaultOpened())
            {
                await _applicationController.LoadLocallyStoredInformation();
                this.Log().Debug($"VerifyUser - LoadLocallyStoredInformation");
            }

            isPinValid = _vaultService.IsPinValid(PIN);
            this.Log().Debug($"VerifyUser - IsPinValid({isPinValid})");
            if (isPinValid)
            {
                this.Log().Debug($"VerifyUser - RaiseUserValidationCompleted({VerificationResults.OK})");
              
                nextAction = VerificationResults.OK;
                lastVerificationUTC = DateTime.UtcNow;
                await _applicationController.LoadLocallyStoredInformation();
                // A correct PIN resets the count, so failures must be consecutive to reach the
                // limit.
                failedVerificationAttempts = 0;
                ConfirmedPin = PIN;

                await RaiseUserValidationCompleted(PIN, nextAction);
                answer =  VerificationResults.OK;
            }
            else
            {
                failedVerificationAttempts++;

                // The count is not reset here, so the sixth and later wrong PINs also give
                // TOO_MANY_FAILS until a success or Reset.
                if (failedVerificationAttempts >= MAX_VERIFICATION_ATTEMPTS)
                {
                    ConfirmedPin = string.Empty;
                    await RaiseUserValidationCompleted(PIN, VerificationResults.TOO_MANY_FAILS);
                    answer =  VerificationResults.TOO_MANY_FAILS;
                }
                else
                {
                    ConfirmedPin = string.Empty;
                    await RaiseUserValidationCompleted(PIN, VerificationResults.FAILED);
                    answer =  VerificationResults.FAILED;
                }
            }
            
            return answer;
        }

        /// <summary>
        /// Holds the PIN after a successful check. It is emptied by a failed check, Sleep and
        /// Reset, and stays null until one of these runs.
        /// </summary>
        public string ConfirmedPin { get; set; }
    }
}
