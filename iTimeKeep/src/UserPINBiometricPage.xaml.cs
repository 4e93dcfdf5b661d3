/*
 * Runs the page that responds to a user-verification result by PIN or biometrics. It subscribes to
 * SettingsUser.Current().UserValidationCompleted only while visible, and the handler moves all UI
 * work onto the main thread. On success it passes the PIN to the view model and, on iOS, sends the
 * vault's PIN key to the watch and saves widget account info. A bad PIN asks for biometrics again,
 * while running out of attempts or being refused shows a dialog. The back button never pops the
 * page.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ModalPage]
    [NoTabletModal]
    public partial class UserPINBiometricPage : ContentPageBase<UserPINBiometricViewModel>
    {
        /// <summary>
        /// All four services come from Factory in the constructor, not from constructor parameters.
        /// </summary>
        private readonly IWatchCommunicationService _watchCommunicationService;
        private readonly IWidgetService _widgetService;
        private readonly IVaultService _vaultService;
        private readonly IDeviceService _deviceService;
        public UserPINBiometricPage(UserPINBiometricViewModel vm) :
            base(vm)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _vaultService = Factory.Resolve<IVaultService>();
            _watchCommunicationService = Factory.Resolve<IWatchCommunicationService>();
            _widgetService = Factory.Resolve<IWidgetService>();
            _deviceService = Factory.Resolve<IDeviceService>();
        }

        protected override void OnAppearing()
        {
            // Paired with the unsubscribe in OnDisappearing, so only a visible page reacts to
            // results.
            SettingsUser.Current().UserValidationCompleted += TheUserVerificationManager_UserValidationCompleted;
        }

        protected override void OnDisappearing()
        {
            SettingsUser.Current().UserValidationCompleted -= TheUserVerificationManager_UserValidationCompleted;
        }

        /// <summary>
        /// Returns an already completed task; the queued main-thread work is not awaited. Any
        /// result other than the four listed cases does nothing.
        /// </summary>
        private Task TheUserVerificationManager_UserValidationCompleted(System.String PIN, SettingsUser.VerificationResults verificationResult)
        {
            switch (verificationResult)
            {
                case SettingsUser.VerificationResults.Looks_Good:
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ViewModel.FinishProcessing(PIN);
                    });

                    // Runs as soon as FinishProcessing is queued, so it may happen before that
                    // call finishes.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        _watchCommunicationService.SendInfo("SECRET", _vaultService.GetKey_PIN());
                        _widgetService.SaveAccountInfo();
                    }
                    break;
                case SettingsUser.VerificationResults.Bad_Pin:
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // A bad PIN starts biometric verification again instead of showing an
                        // error.
                        await ViewModel.RequestBiometricVerificationCommand.ExecuteAsync();
                    });
                    break;
                case SettingsUser.VerificationResults.Out_Of_Attempts:
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Clears the busy indicator before the dialog opens; the app restarts only
                        // when OK is tapped.
                        ViewModel.RequestBusyIndicator(false);
                        await ViewModel.ViewManager.OpenModalView(ModalFactory.OkUV(
                        "Verification Failed",
                        "You have exceeded the maximum number of verification attempts.",
                        () => ViewModel.Navigation.RestartApp(true)));
                    });
                    break;
                case SettingsUser.VerificationResults.Not_Allowed:
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        ViewModel.RequestBusyIndicator(false);
                        await ViewModel.ViewManager.OpenModalView(ModalFactory.Ok("Unable to login", "Try entering your Pin manually using the Switch to PIN button"));
                    });
                    break;
            }
            return Task.CompletedTask;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returns true on every platform, so the press is always handled; only Android closes
            // the app.
            if (Device.RuntimePlatform == "Android")
            {
                _deviceService.CloseApp();
            }

            return true;
        }
    }
}
