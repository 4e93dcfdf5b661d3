using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// Every time we log in, there's a chance that we need to request a new authentication token
    /// for the signed in user, which will require us to again request approval from the user.
    /// (The user approves a device, not an account.)This approval process could, potentially,
    /// happen on the fly the moment the user attempts to create a time entry if, for example, the user
    /// logs in at 9 AM and we obtain a new authentication token to associate with the device and user,
    /// which has an 8 hour expiry, the user's token may very well expire before the end of the day.
    /// If the user then tries to create a time entry at 5 PM we would be stuck. The user would be prompted
    /// to verify again, and while the request is pending they would not be able to track time or clock.
    /// Worse yet, if this were to happen offline we would be left in an endless state of having to request
    /// authentication verification every time the authentication token expires.
    ///
    /// To address this potential UX issue we implemented a seamless renewal of the authentication token so that the
    /// UI doesn't get blocked and the user doesn't have to verify more than once. Here's how the process works:
    ///
    /// 1.The user logs in or verifies access with email + password
    /// 2.If we determine that the user requires a new authentication token, we register the "Pending State" to
    ///   be restored after login
    /// 3.We backup the current authentication token (internal model only) and clean the token on the vault as well
    /// 4.We login the user normally, launching the spinner view so the user can't interact
    /// 5.As soon as we get into the "Verification" stage, our login view model will recognize that the user already
    ///    has a current authentication token in memory and will send it to the web api
    /// 6.The web api will attempt to validate the current authentication token and, if successful, will grant the user
    ///    access into the app. This is true whether the user has a verified email with us or not
    /// 7.After the login is completed, we restore what was in the backup file into the vault service.
    /// At this point the device is ready for use
    /// </summary>
    public class DeviceRegistrationService : IDeviceRegistrationService
    {
        readonly IVaultService _vaultService;

        public DeviceRegistrationService(IVaultService vaultService = null)
        {
            // Falls back to the Factory registration when no vault is passed in.
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            // Starts with no renewal pending and an empty blob, so PendingVerificationOnly is
            // false until a blob is set.
            TryAutoRenewal = false;
            CompleteRegistrationBlob = "";
        }

        public bool PendingDeviceRegistration()
        {
            // Registration is pending when either the device id or the token is null, empty or
            // whitespace; both must be present for this to return false.
            if (string.IsNullOrWhiteSpace(_vaultService.DeviceId))
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(_vaultService.AuthenticationToken))
            {
                return true;
            }

            return false;
        }

        public bool RequireDeviceRegistration
        {
            get;
            set;
        }


        /// <summary>
        /// See the description at the top of this file
        /// </summary>
        public string OldAuthenticationToken
        {
            get; set;
        }

        /// <summary>
        /// See the description at the top of this file
        /// </summary>
        public void PrepareToAutoRenewDeviceRegistration()
        {
            // Order matters: the token is copied to OldAuthenticationToken before the vault is
            // cleared, otherwise the token sent for validation during verification would be lost.
            OldAuthenticationToken = _vaultService.AuthenticationToken;
            // With the vault token blank, PendingDeviceRegistration returns true, so login goes
            // through the verification stage.
            _vaultService.AuthenticationToken = "";
            TryAutoRenewal = true;
        }

        /// <summary>
        /// See the description at the top of this file
        /// </summary>
        public void RenewalCompleted()
        {
            // Resets only the in-memory renewal state; this method does not write to the vault.
            OldAuthenticationToken = "";
            TryAutoRenewal = false;
        }

        /// <summary>
        /// See the description at the top of this file
        /// </summary>
        public bool TryAutoRenewal { get; set; }


        public string CompleteRegistrationBlob { get; set; }
        /// <summary>
        /// True whenever the blob holds any non-whitespace text.
        /// </summary>
        public bool PendingVerificationOnly => !string.IsNullOrWhiteSpace(CompleteRegistrationBlob);
    }
}
