/*
 * Signs the user in to the web API: it loads credentials from the vault, or a fixed demo account
 * in demo mode, picks a bearer token source by sign-in authority, then validates online or,
 * offline, requires a stored token. A successful online check sets alreadyAuthenticated so later
 * calls on the same instance return at once. Every failure, including the checks inside the try
 * block, reaches the caller as one ItkAuthenticationException with the generic description
 * "Authentication failed".
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using Splat;

namespace iTimeKeep.Client.ViewModels.Services.Authentication
{
    public class AuthenticationService : IAuthenticationService, IEnableLogger
    {
        private readonly ISytezaSsoService _sytezaSsoService;
        private readonly IConnectivityService _connectivityService;
        private readonly ISSOService _ssoService;
        private readonly IVaultService _vaultService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        /// <summary>
        /// Set only after a successful online validation; an offline pass with a stored token
        /// leaves it false, so the next call runs the whole sequence again.
        /// </summary>
        private bool alreadyAuthenticated;

        public AuthenticationService(IAlvatiaWebApiService alvatiaWebApiService = null, IVaultService vaultService = null, ISSOService ssoService = null, IConnectivityService connectivityService = null, ISytezaSsoService sytezaSsoService = null)
        {
            _ssoService = ssoService ?? Factory.Resolve<ISSOService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _connectivityService = connectivityService ?? Factory.Resolve<IConnectivityService>();
            _sytezaSsoService = sytezaSsoService ?? Factory.Resolve<ISytezaSsoService>();
        }

        public async Task AuthenticateUser()
        {
            if (alreadyAuthenticated)
            {
                return;
            }

            // A null vault password becomes an empty string; the user name and token are passed as
            // stored.
            var accountCredentials = new AccountCredentials
            {
                UserName = _vaultService.UserName,
                Password = _vaultService.Password ?? "",
                AuthenticationToken = _vaultService.AuthenticationToken
            };

            // Demo mode discards the vault values and uses a fixed demo account with no
            // authentication token.
            if (SettingsApp.Current().InDemoMode)
            {
                accountCredentials = new AccountCredentials
                {
                    UserName = "demouser@demo.example",
                    Password = "DEMO_PASSWORD_PLACEHOLDER",
                };
            }

            // Credentials are set on the web API service before the authentication call below uses
            // them.
            _alvatiaWebApiService.SetCredentials(accountCredentials);

            // Only these two authority values set BearerTokenProvider; any other value leaves
            // whatever provider was already there. Each provider is a delegate, so a fresh token
            // is requested whenever it is invoked.
            switch (_vaultService.SignInAuthority)
            {
                case "AzureAD":
                    _alvatiaWebApiService.BearerTokenProvider = async () => await _ssoService.GetFreshAccessToken(false);
                    break;
                case "Syteza Identity":
                    _alvatiaWebApiService.BearerTokenProvider = async () => await _sytezaSsoService.GetFreshAccessToken(false, _vaultService.UserName);
                    break;
            }

            try
            {
                if (!_connectivityService.HasInternet())
                {
                    //If device without internet try to use the AuthenticationToken in the vault
                    if (_vaultService.AuthenticationToken.IsNullOrEmpty())
                    {
                        //AuthenticationToken is empty, trow an exception because the app can?t work offline
                        throw new ItkAuthenticationException(new GenericError { ErrorCode = "Error", ErrorDescription = "Missing user credentials in offline execution" });
                    }
                }
                else
                {
                    //If the device has connectivity call ValidateUser
                    var authenticationError = await _alvatiaWebApiService.AuthenticateUser();

                    // An error result, as judged by IsErrorAndTrackInsecureConnection, becomes an
                    // exception that the catch below replaces.
                    if (authenticationError.IsErrorAndTrackInsecureConnection())
                    {
                        throw new ItkAuthenticationException(authenticationError);
                    }

                    alreadyAuthenticated = true;
                }
            }
            catch (Exception ex)
            {
                // Both exceptions thrown in this try land here too: the original message goes only
                // to the debug log and the caller gets the generic error.
                this.Log().Debug(ex.Message);
                alreadyAuthenticated = false;
                throw new ItkAuthenticationException(new GenericError
                {
                    ErrorCode = "Error", ErrorDescription = "Authentication failed"
                });
            }
        }
    }
}
