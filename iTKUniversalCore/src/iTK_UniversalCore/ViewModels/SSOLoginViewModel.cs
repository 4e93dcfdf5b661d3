/*
 * Runs the first sign-in screen. The user enters an email address, or continues as a guest. On
 * load it fills the name from the vault and clears cached data. Continuing opens the vault if
 * needed and stores the name with an empty password. It also stores the data-center region looked
 * up for that name, saves local information, and hands off to the next navigation step. The guest
 * path turns on demo mode, signs in with a fixed guest account, and goes to subscription selection
 * like the normal login.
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
    public class SSOLoginViewModel : ViewModelBase
    {
        #region 'Surfaced Commands'
        public AsyncCommand CheckAuthenticationTypeCommand { get; }
        public AsyncCommand LoginAsGuestCommand { get; private set; }
        #endregion

        #region 'Binding Data'
        bool _checkingAuthentication = false;
        public bool CheckingAuthentication
        {
            get => _checkingAuthentication;
            set => SetValue(ref _checkingAuthentication, value);
        }

        string _UserName;
        public string UserName
        {
            get => _UserName;
            set => this.SetValue(ref _UserName, value);
        }
        #endregion

        readonly IAlvatiaWebApiService               _alvatiaWebApiService;
        readonly IApplicationController                 _applicationController;
        readonly IVaultService                          _vaultService;
        readonly ISubscriptionService                   _subscriptionService;
        readonly IDataController                        _dataController;

        public SSOLoginViewModel(ISubscriptionService subscriptionService = null, IVaultService vaultService = null, IAlvatiaWebApiService alvatiaWebApiService = null,
            IApplicationController applicationController = null, IDataController dataController = null) : base("SsoLoginViewModel")
        {
            _subscriptionService       = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _vaultService              = vaultService ?? Factory.Resolve<IVaultService>();
            _alvatiaWebApiService   = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _applicationController     = applicationController ?? Factory.Resolve<IApplicationController>();
            _dataController            = dataController ?? Factory.Resolve<IDataController>();

            CheckAuthenticationTypeCommand = new AsyncCommand(CheckAuthenticationTypeHandler, nameof(CheckAuthenticationTypeCommand), this);
            LoginAsGuestCommand = new AsyncCommand(LoginAsGuestHandler, nameof(LoginAsGuestCommand), this);
        }

        /// <summary>
        /// Cached data is cleared each time this screen loads, before the base class runs its own
        /// load handling.
        /// </summary>
        protected override async Task OnViewLoaded()
        {
            this.UserName = _vaultService.UserName;

            await _dataController.ClearData();

            await base.OnViewLoaded();
        }
        
        private async Task CheckAuthenticationTypeHandler()
        {
            // Guards against a second run while one is still in progress; the flag is reset when
            // the run ends, so the user can continue again (after a blank name, or back from the
            // password screen).
            if (CheckingAuthentication)
            {
                return;
            }

            try
            {
                iTimeKeep.Client.ViewModels.SettingsApp.Current().InDemoMode = false;

                // The flag is set inside the try block, so even the early return for a blank name
                // clears it again in finally.
                CheckingAuthentication = true;

                if (string.IsNullOrWhiteSpace(UserName))
                {
                    await ViewManager.OpenModalView(ModalFactory.Ok("Missing Username", "Please enter your email address and try again."));
                    return;
                }

                // Navigation is reset before anything is stored, so NavigateNext below starts from
                // the beginning of the flow.
                Navigation.ResetNavigation();

                // The vault is opened with the default PIN only when it is closed; an open vault
                // is used as it is.
                if (!_vaultService.IsVaultOpened())
                    _vaultService.OpenVault(_vaultService.DefaultPin);

                // The stored password is cleared so no old password carries over to this user. The
                // region must be looked up from the new name before the local information is
                // saved.
                _vaultService.Password = "";
                _vaultService.UserName = UserName;
                _vaultService.Region = await _alvatiaWebApiService.GetRegionDataCenter(UserName);
                
                _applicationController.SaveLocalInformation(true, true);

                await Navigation.NavigateNext();
            }
            finally
            {
                CheckingAuthentication = false;
            }
        }

        /// <summary>
        /// Unlike the email path, this runs with no re-entry flag. It opens the vault
        /// unconditionally, and it switches demo mode on before any request.
        /// </summary>
        private async Task LoginAsGuestHandler()
        {
            RequestBusyIndicator(true, "Activating Guest Account");

            iTimeKeep.Client.ViewModels.SettingsApp.Current().InDemoMode = true;

            _vaultService.OpenVault(_vaultService.DefaultPin);

            _alvatiaWebApiService.SetCredentials(new AccountCredentials() { UserName = "demouser@demo.example", Password = "DEMO_PASSWORD_PLACEHOLDER" });

            ServiceResponse<List<SubscriptionUserProfile>> subscriptionResult = await _subscriptionService.LoadSubscriptionsAsync();

            TrackCustomEvents.GuestLogin(this.EventTracker, subscriptionResult.Status);

            RequestBusyIndicator(false);

            // On error the popup is shown and the flow stops. On success the subscriptions go to
            // the same selection screen that the normal login uses.
            if (subscriptionResult.Status.IsError())
            {
                await ModalFactory.PopupIfError(subscriptionResult.Status, ViewManager);
                return;
            }

            SelectSubscriptionViewModel viewModel = new SelectSubscriptionViewModel(subscriptionResult.Response, ContinueNavigation);

            await viewModel.NavigateSelectSubscription();
        }

        /// <summary>
        /// The selected subscription is not used; navigation simply moves on.
        /// </summary>
        private async Task ContinueNavigation(SubscriptionUserProfile selectedSubscription)
        {
            await Navigation.NavigateNext();
        }

        #region 'Base Class Overrides'
        protected override Task ProcessQuickLink()
        {
            return Task.FromResult(0);
        }
        #endregion
    }
}
