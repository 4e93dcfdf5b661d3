/*
 * Finishes a SAML sign-in done in a web view. Each time the web view reports its cookies, the
 * handler looks for the authentication-token cookie. It stores that token and a newly generated
 * device ID in the vault, passes the device ID to the web API, and records the registration with
 * the device registration manager. It then pops itself and runs the success callback from the
 * caller. Any exception is logged to telemetry and shown in a dialog; dismissing it clears the
 * token and restarts the app. The back command replaces this view with a new SSO login screen.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Splat;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    public class SamlLoginViewModel : ViewModelBase
    {
        #region 'Surfaced Commands'
        public IAsyncCommand<CookieCollection> RedirectAfterLoginCommand { get; private set; }
        public IAsyncCommand BackToLoginCommand                          { get; private set; }
        #endregion

        #region 'Binding Data'
        string _SamlLoginUrl;
        public string SamlLoginUrl
        {
            get => _SamlLoginUrl;
            set => this.SetValue(ref _SamlLoginUrl, value);
        }
        #endregion

        readonly Func<Task>                     _executeWhenSuccess;
        readonly IDeviceRegistrationManager     _deviceRegistrationManager;
        readonly IAlvatiaWebApiService       _alvatiaWebApiService;
        readonly IVaultService                  _vaultService;

        /// <summary>
        /// Create new SAML Login VM
        /// </summary>
        /// <param name="url">Bare URL without token</param>
        /// <param name="executeWhenSuccess"></param>
        /// <param name="vaultService"></param>
        /// <param name="alvatiaWebApiService"></param>
        /// <param name="deviceRegistrationManager"></param>
        public SamlLoginViewModel(string url, Func<Task> executeWhenSuccess, IVaultService vaultService = null, IAlvatiaWebApiService alvatiaWebApiService = null,
            IDeviceRegistrationManager deviceRegistrationManager = null) : base("SamlLoginView")
        {
            _executeWhenSuccess = executeWhenSuccess;
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _deviceRegistrationManager = deviceRegistrationManager ?? Factory.Resolve<IDeviceRegistrationManager>();

            this.SamlLoginUrl = url;

            RedirectAfterLoginCommand = new AsyncCommand<CookieCollection>(RedirectAfterLoginHandler, nameof(RedirectAfterLoginCommand), this);
            BackToLoginCommand        = new AsyncCommand(BackToLoginHandler, nameof(BackToLoginCommand), this);
        }

        private async Task BackToLoginHandler()
        {
            // ReplaceView swaps this screen for a fresh SSO login screen instead of returning to
            // an earlier one on the stack.
            await ViewManager.ReplaceView(new SSOLoginViewModel());
        }
       
        /// <summary>
        /// Event when WebView finished loading URL, We will check if authenticationToken is fetched
        /// </summary>
        /// <param name="cookies"></param>
        private async Task RedirectAfterLoginHandler(CookieCollection cookies)
        {
            // Null or empty cookie sets are ignored, so the handler does nothing until cookies
            // arrive.
            if (cookies == null) return;
            if (cookies.Count == 0) return;

            try
            {
                RequestBusyIndicator(false);

                // The token cookie is matched by exact, case-sensitive name.
                Cookie cookie = cookies.Cast<Cookie>()
                                       .FirstOrDefault(x => x.Name.Equals("alvatia-authenticationtoken"));
                this.Log().Debug($"Cookie {cookie.Name} received");

                _vaultService.AuthenticationToken = cookie.Value;
                // A new GUID becomes the device ID. It is stored in the vault first, and the same
                // value is then used for the web API and for the registration record.
                _vaultService.DeviceId = Guid.NewGuid().GUIDToString();
                _alvatiaWebApiService.SetDeviceId(_vaultService.DeviceId);

                _deviceRegistrationManager.ProcessSuccessfulRegistration(new Response_CompleteDeviceRegistration()
                {
                    AuthenticationToken = _vaultService.AuthenticationToken,
                    DeviceId            = _vaultService.DeviceId
                });

                // The view is popped before the success callback runs, so the callback works with
                // this screen already gone.
                await ViewManager.PopView(this);

                await _executeWhenSuccess();
            }
            catch (Exception Ex)
            {
                Factory.Resolve<ITelemetry>().TrackException(Ex);
                await ViewManager.OpenModalView(ModalFactory.Ok("Error", "Error authenticating user", async () =>
                {
                    _vaultService.AuthenticationToken = "";

                    await Navigation.RestartApp(true);
                }));
            }
            finally
            {
                RequestBusyIndicator(false);
            }
        }
    }
}
