/*
 * Decides whether the app can resume straight into its content or must first show a PIN check, and
 * then takes itself off the view stack once access is settled. On resume it reads the vault
 * service: a vault using the default PIN is opened silently, while a closed vault or expired user
 * verification pushes a keypad or biometric PIN view. That PIN view gets DismissProtection as its
 * continuation. Dismissal saves the watch configuration, pops this view, refreshes the top view
 * and resumes navigation, then re-runs the next page's appearing logic for deep links.
 */
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Services;
using iTK_UniversalCore.Controllers;

namespace iTK_UniversalCore.ViewModels
{
    public class ProtectiveViewModel : ViewModelBase
    {
        private readonly IAddTimeWidgetService _addTimeWidgetService;
        private readonly IApplicationController _applicationController;
        private readonly iTimeKeep.IDeviceService _deviceService;
        private readonly IVaultService _vaultService;
        private readonly ISecureStorage _secureStorage;

        /// <summary>
        /// Each service argument is optional, and any that is null is resolved from Factory.
        /// </summary>
        public ProtectiveViewModel(IVaultService vaultService = null, ISecureStorage secureStorage = null, iTimeKeep.IDeviceService deviceService = null, IAddTimeWidgetService addTimeWidgetService = null, IApplicationController applicationController = null)
             :base("Protection")
        {
            _deviceService = deviceService ?? Factory.Resolve<iTimeKeep.IDeviceService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _secureStorage = secureStorage ?? Factory.Resolve<ISecureStorage>();
            _addTimeWidgetService = addTimeWidgetService ?? Factory.Resolve<IAddTimeWidgetService>();
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();

        }
        static ProtectiveViewModel instance;
        /// <summary>
        /// Created on first access with factory-resolved services, and the same object is returned
        /// on every later access.
        /// </summary>
        public static ProtectiveViewModel Instance
        {
            get
            {
                instance = instance ?? new ProtectiveViewModel();
                return instance;
            }
        }
       
        /// <summary>
        /// Overridden to do nothing, so showing the protection screen does not itself start another
        /// protection pass.
        /// </summary>
        protected override Task ProtectView()
        {
            return Task.CompletedTask;
        }

        protected override Task ProcessQuickLink()
        {
            return Task.CompletedTask;
        }

        protected override async Task OnResume()
        {
            // A vault still on the default PIN needs no user input, so it is opened with that PIN
            // and the screen is dismissed at once.
            if (_vaultService.PinSource == "DEFAULT")
            {
                _vaultService.OpenVault(_vaultService.DefaultPin);
                await DismissProtection("");
                return;
            }

            // Show PIN Screen
            if (!_vaultService.IsVaultOpened() || _vaultService.UserVerificationExpired())
            {
                // This guard stops a second PIN view from being stacked when the app resumes while
                // one is already on top.
                if (!UserPinAlreadyDisplayed())
                {
                    ViewModelBase vm = null;
                    // The biometric view is used only when the stored PIN source is "BIO" and the
                    // device reports biometric support. Any other case falls back to the keypad
                    // verify wizard.
                    if (_vaultService.PinSource == "BIO" && _secureStorage.SupportsBiometrics())
                    {
                        vm = new UserPINBiometricViewModel(DismissProtection);
                    } else
                    {
                        vm = new UserPINViewModel(UserPINViewModel.WizardTypes.Verify, DismissProtection);
                    }

                    // Returns without dismissing. The PIN view calls DismissProtection after it
                    // succeeds.
                    await ViewManager.PushView(vm);
                    return;
                }
            }

            //  Vault is Open or user has closed the vault
            _vaultService.AutoCloseVaultOn(System.DateTime.MaxValue);
            // Reached when the vault is open and verification is still valid, or when a PIN view
            // is already on top. Auto-close has just been pushed out to DateTime.MaxValue.
            await DismissProtection("");
        }

        /// <summary>
        /// The pin argument is ignored. The parameter exists so the method can serve as the PIN
        /// views' continuation handler.
        /// </summary>
        private async Task DismissProtection(string pin)
        {
            _applicationController.SaveConfigurationForWatch(false);

            // This view must be popped before UpdateTopView and ResumeNavigation run, so that they
            // act on the page underneath.
            await ViewManager.PopView(this);
            await ViewManager.UpdateTopView();
            await Navigation.ResumeNavigation();
            await ExecuteMyTimePageOnAppearingInCaseOfDeepLinking();
        }

        /// <summary>
        /// Runs the next page's appearing logic again after protection closes. This is for a link
        /// that opened the app and was not handled by the add-time widget service.
        /// </summary>
        private async Task ExecuteMyTimePageOnAppearingInCaseOfDeepLinking()
        {
            var nextVM = ViewManager.GetLastViewModelInStackNavigation();

            if (nextVM == null)
            {
                return;
            }

            // When the widget service handles the launch, the page is not re-run. Otherwise a
            // re-run happens only when SettingsApp holds a Link and the device is not Android.
            if (!_addTimeWidgetService.ProcessAddTimeWidget(null))
            {
                if (SettingsApp.Current().Link != null && !_deviceService.IsAndroid)
                {
                    await nextVM.ExecuteAlwaysOnAppearing();
                }
            }
        }

        /// <summary>
        /// Compares exact types, so a subclass of either PIN view would not count as already
        /// displayed.
        /// </summary>
        private bool UserPinAlreadyDisplayed()
        {
            return ViewManager.TopViewModel().GetType() == typeof(UserPINViewModel)
                || ViewManager.TopViewModel().GetType() == typeof(UserPINBiometricViewModel);
        }
    }
}
