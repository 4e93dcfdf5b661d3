/*
 * Handles user-name and password sign-in. After checking both fields, it turns off demo mode,
 * gives the credentials to the web API service, and saves local and server-location information.
 * It then loads the user's subscriptions and reports the result to the event tracker. Errors go
 * through HandleLoginResponse, which counts bad-login errors and offers a password reset on the
 * third. An empty subscription list is shown as revoked access. Otherwise control passes to the
 * subscription selection screen, whose callback moves navigation on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Splat;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Controllers;

namespace iTK_UniversalCore.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        readonly IAlvatiaWebApiService _alvatiaWebApiService;
        readonly ISubscriptionService _subscriptionService = null;

        #region 'Surfaced Commands'
        // 'MVVM Dectrine' public command
        public AsyncCommand LoginCommand { get; private set; }
        public AsyncCommand ForgotPasswordCommand { get; private set; }
        #endregion

        #region 'Binding Data'
        // UI public properties
        int BAD_LOGIN_counter = 0;
        private string _userName = "";
        public string UserName
        {
            get => _userName;
            set
            {
                if (value != this._userName)
                {
                    this._userName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }
        private string _password = "";
        public string Password
        {
            get => _password;
            set
            {
                if (value != this._password)
                {
                    this._password = value;
                    OnPropertyChanged("Password");
                }
            }
        }
        #endregion

        public LoginViewModel(ISubscriptionService subscriptionService = null, IVaultService vaultService = null
            , IAlvatiaWebApiService alvatiaWebApiService = null) 
            : base("Login")
		{
            _subscriptionService       = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            // The vault service is used only once, to fill in the stored user name, so it is kept
            // as a local.
            var _vaultService           = vaultService ?? Factory.Resolve<IVaultService>();
            _alvatiaWebApiService    = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();

            //Async Commands
            LoginCommand = new AsyncCommand(LoginHandler, nameof(LoginCommand), this);
            ForgotPasswordCommand = new AsyncCommand(ForgotPasswordHandler, nameof(ForgotPasswordCommand), this);
            
            // Login and forgot-password are placed in one CommandMonitor synchronization group.
            CommandMonitor.Synchronize_Single(new List<ICommandSync>()
            {
                LoginCommand,
                ForgotPasswordCommand
            }, 5000);

            // initialize state
            UserName = _vaultService.UserName;
		}

        async Task LoginHandler()
        {
            if (string.IsNullOrWhiteSpace(UserName))
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Missing Username", "Please enter your Username and try again."));
                return;
            }

            if (string.IsNullOrWhiteSpace(Password))
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Missing Password", "Please enter your Password and try again."));
                return;
            }

            RequestBusyIndicator(true, "Checking your Credentials");

            // Clears demo mode so a real sign-in is not treated as a guest session.
            iTimeKeep.Client.ViewModels.SettingsApp.Current().InDemoMode = false;

            // Authenticate & load subscriptions
            _alvatiaWebApiService.SetCredentials(new AccountCredentials() { UserName = UserName, Password = Password });

            ApplicationController applicationController = new ApplicationController();
            applicationController.SaveLocallyStoredInformation();
            applicationController.SaveServerLocation();

            ServiceResponse<List<SubscriptionUserProfile>> subscriptionResult = await _subscriptionService.LoadSubscriptionsAsync();
                        
            TrackCustomEvents.Login(this.EventTracker, subscriptionResult.Status);

            RequestBusyIndicator(false);

            HandleLoginResponse(subscriptionResult.Status);

            if (subscriptionResult.Status.IsError())
                return;

            // A successful response with no subscriptions is treated as revoked access, not as an
            // error.
            if (subscriptionResult.Response.Count == 0)
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Access Denied", "Your iTimekeep subscription access has been revoked. If you have any questions please contact your system administrator."));
                return;
            }

            // ContinueNavigation ignores the chosen subscription and just advances navigation.
            SelectSubscriptionViewModel viewModel = new SelectSubscriptionViewModel(subscriptionResult.Response, ContinueNavigation);

            await viewModel.NavigateSelectSubscription();
        }

        /// <summary>
        /// Returns at once on success. For BAD_LOGIN, the third failure resets the counter and
        /// shows a Yes/No dialog that opens the reset screen with the typed name, instead of the
        /// usual error popup. For example, failures 1 and 2 show the normal error and failure 3
        /// shows the dialog; a fourth failure counts as 1 again. Other error codes always show the
        /// normal popup.
        /// </summary>
        private async void HandleLoginResponse(GenericError loginResponse)
        {
            // No error - let's get out
            if (!loginResponse.IsError())
                return;

            if (loginResponse.ErrorCode == "BAD_LOGIN")
            {
                BAD_LOGIN_counter++;
                if (BAD_LOGIN_counter >= 3)
                {
                    BAD_LOGIN_counter = 0;
                    await ViewManager.OpenModalView(ModalFactory.YesNo("Forgot your password?",
                                                                       "It seems you may have forgotten your password. Would you like to reset it?",
                                                                       async () => { await ViewManager.PushView(new ForgotPasswordViewModel(UserName)); }));
                    return;
                }
            }
                

            // Show message to the user
            await ModalFactory.PopupIfError(loginResponse, ViewManager);
        }

        #region 'Base Class Overrides'
        /// <summary>
        /// Completes immediately and does nothing with quick links on this screen.
        /// </summary>
        protected override Task ProcessQuickLink()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Show forgot password view
        /// </summary>
        private async Task ForgotPasswordHandler()
        {
            // Make sure they don't wander into DemoMode
            iTimeKeep.Client.ViewModels.SettingsApp.Current().InDemoMode = false;

            await ViewManager.PushView(new ForgotPasswordViewModel(UserName));
        }

        private async Task ContinueNavigation(SubscriptionUserProfile selectedSubscription)
        {
            await Navigation.NavigateNext();
        }
        #endregion
    }
}
