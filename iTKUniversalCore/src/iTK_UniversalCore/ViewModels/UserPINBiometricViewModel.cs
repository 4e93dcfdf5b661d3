/*
 * Verifies the user with a PIN read from secure storage behind a biometric prompt, with a switch
 * to manual PIN entry. UserPinBaseViewModel provides FinishProcessing, which runs an overridable
 * hook, pops the view and then calls the optional continuation with the PIN. The biometric view
 * starts the prompt as soon as it loads and passes the stored PIN to
 * SettingsUser.Current().VerifyUser. Switching to PIN replaces this view with a UserPINViewModel
 * in Verify mode whose completion callback is this view's FinishProcessing.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore.ViewModels
{
    public class UserPinBaseViewModel : ViewModelBase
	{
		protected readonly SettingsUser.UserVerificationSuccessfulContinuationHandler _callWhenFinished;
		private readonly ICacheService _cacheService;
		protected UserPinBaseViewModel(string name, SettingsUser.UserVerificationSuccessfulContinuationHandler executeThisAfterFinishing=null, ICacheService cacheService = null) : base(name)
		{
			_callWhenFinished = executeThisAfterFinishing;
			_cacheService = cacheService == null ? Factory.Resolve<ICacheService>() : cacheService;
		}

		protected virtual void ExecuteBeforeProcessing() {}

		/// <summary>
		/// The order is hook, then pop, then continuation; with no continuation the view is just
		/// popped.
		/// </summary>
		public async Task FinishProcessing(string pin)
		{
			ExecuteBeforeProcessing();
			await ViewManager.PopView(this);
			if (_callWhenFinished != null)
				await _callWhenFinished(pin);
		}
	}

    public class UserPINBiometricViewModel : UserPinBaseViewModel
    {
        private readonly ISecureStorage _secureStorage;
        private readonly IVaultService _vaultService;
        #region Constructors
        public UserPINBiometricViewModel(SettingsUser.UserVerificationSuccessfulContinuationHandler executeThisAfterFinishing=null, ISecureStorage secureStorage = null, ITelemetry telemetry = null, IVaultService vaultService = null) : base("UserVerification", executeThisAfterFinishing)
        {
            _secureStorage = secureStorage == null ? Factory.Resolve<ISecureStorage>() : secureStorage;
            _vaultService = vaultService == null ? Factory.Resolve<IVaultService>() : vaultService;
            SwitchToPINCommand = new AsyncCommand(SwitchToPINHandler, "SwitchToPINCommand", this, true);
            RequestBiometricVerificationCommand = new AsyncCommand(RequestBiometricVerificationHandler, "RequestBiometricVerificationCommand", this, true);
        }
        #endregion

        #region Props
        public AsyncCommand SwitchToPINCommand { get; private set; }
        public AsyncCommand RequestBiometricVerificationCommand { get; private set; }
        #endregion

        #region ViewLifeCycle
        protected override async Task OnViewLoaded()
        {
            await RequestBiometricVerificationHandler();
        }
        /// <summary>
        /// Both overrides return an already-completed task, so the base protection and quick link
        /// handling do not run for this view.
        /// </summary>
        protected override Task ProtectView()
        {
            return Task.Delay(0); // Do nothing
        }
        protected override Task ProcessQuickLink()
        {
            return Task.Delay(0); // Do nothing
        }
        #endregion
        #region Content Props
        public String MessageTxt { get { return "User Authentication Required"; } }
        #endregion

        #region Commands Handler
        /// <summary>
        /// The value stored under "PIN" is read behind a biometric prompt and passed straight to
        /// VerifyUser.
        /// </summary>
        private async Task RequestBiometricVerificationHandler()
        {
            string secureStoragePIN = await _secureStorage.LoadInformationWithBiometrics("PIN");
            await SettingsUser.Current().VerifyUser(secureStoragePIN);
        }

		/// <summary>
		/// The vault's auto-close time is set to DateTime.MaxValue, and this runs before the view
		/// is popped in FinishProcessing.
		/// </summary>
		protected override void ExecuteBeforeProcessing()
		{
			_vaultService.AutoCloseVaultOn(DateTime.MaxValue);
		}

		private async Task SwitchToPINHandler()
        {
            // FinishProcessing is passed as the completion handler, so a PIN entered manually goes
            // through the same hook and continuation as this view.
            await ViewManager.ReplaceView( new UserPINViewModel(UserPINViewModel.WizardTypes.Verify, FinishProcessing));
        }
        
        #endregion
    }
}
