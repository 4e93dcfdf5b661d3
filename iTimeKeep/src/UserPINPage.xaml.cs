/*
 * A PIN entry page that passes the view model's keystroke count to two content views (normal and
 * reduced) and reacts to the validation result raised by the current SettingsUser. The constructor
 * resolves services through Factory and subscribes to UserValidationCompleted and the view model's
 * PropertyChanged. View_Closing removes both subscriptions. A successful result finishes
 * processing in the view model, and on iOS it also hands data to the biometric storage, watch and
 * widget services. A failure clears the entry and animates the digits, and too many attempts
 * restarts the app and shows a dialog.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore.ViewModels;
using iTK_UniversalCore;


namespace iTimeKeep
{
	[ModalPage]
	[NoTabletModal]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserPINPage : ContentPageBase<UserPINViewModel>, Splat.IEnableLogger
	{
		/// <summary>
		/// These services are resolved once in the constructor and used by the validation handler
		/// and the overrides.
		/// </summary>
		private readonly ICrossDialog _crossDialog;
		private readonly IWatchCommunicationService _watchCommunicationService;
		private readonly IWidgetService _widgetService;
		private readonly IVaultService _vaultService;
		private readonly IDeviceService _deviceService;
		private readonly ISecureStorage _secureStorage;

		public UserPINPage(UserPINViewModel vm) : base(vm)
		{
			_vaultService = Factory.Resolve<IVaultService>();
			_crossDialog = Factory.Resolve<ICrossDialog>();
			_watchCommunicationService = Factory.Resolve<IWatchCommunicationService>();
			_widgetService = Factory.Resolve<IWidgetService>();
			_deviceService = Factory.Resolve<IDeviceService>();
			_secureStorage = Factory.Resolve<ISecureStorage>();

			InitializeComponent();

			// View_Closing removes this subscription; without that, SettingsUser would keep a
			// reference to this page and call the handler after the page closes.
			SettingsUser.Current().UserValidationCompleted += TheUserVerificationManager_UserValidationCompleted;

			NavigationPage.SetHasNavigationBar(this, false);

			// Let the view know so it can highlight the right target PIN dot, if animation has just started.
			PageContentNormal.DigitPressed(0);
			PageContentReduced.DigitPressed(0);

			// Each change to Keystrokes updates the PIN dots; ViewModel_PropertyChanged ignores
			// every other property.
			ViewModel.PropertyChanged += ViewModel_PropertyChanged;

			// On iPhone X the biometric wording is replaced with face wording; on other devices
			// the view model keeps its own values.
			if (_deviceService.IsiPhoneX())
			{
				// For Face ID on iPhone X
				ViewModel.TouchIDTechnologyName = "Face ID";
				ViewModel.TouchIDTechnologyDescription = "face recognition";
			}
		}

		#region Overrides

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_crossDialog.HideProgressIndicator();
		}

		/// <summary>
		/// Returning true always consumes the back press, so it never pops this page. On Android
		/// the app closes instead, and on other platforms the press does nothing.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (Device.RuntimePlatform == Device.Android)
			{
				_deviceService.CloseApp();
			}

			return true;
		}

		#endregion

		#region From ContentPageBase

		public override void View_Closing(object sender, EventArgs e)
		{
			base.View_Closing(sender, e);

			SettingsUser.Current().UserValidationCompleted -= TheUserVerificationManager_UserValidationCompleted;

			ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// UI work is posted to the main thread because this handler may run on whichever thread
		/// raises the event.
		/// </summary>
		private async Task TheUserVerificationManager_UserValidationCompleted(string PIN, SettingsUser.VerificationResults verificationResult)
		{
			switch (verificationResult)
			{
				case SettingsUser.VerificationResults.Successful:
					{
						// The lambda is queued but not awaited, so the iOS steps below can run
						// before FinishProcessing completes.
						Device.BeginInvokeOnMainThread(async () =>
						{
							await ViewModel.FinishProcessing(PIN);

							await _crossDialog.HideProgressIndicator();
						});

						if (Device.RuntimePlatform == Device.iOS)
						{
							// The PIN goes into biometric storage only when biometrics are
							// enabled; the watch and widget calls below run regardless.
							if (_secureStorage.IsBiometricsEnabled())
							{
								_secureStorage.StoreInformationWithBiometrics("PIN", PIN);
							}
							
							_watchCommunicationService.SendInfo("SECRET", _vaultService.GetKey_PIN());

							_widgetService.SaveAccountInfo();
						}

						break;
					}

				case SettingsUser.VerificationResults.Failure:
					{
						this.Log().Debug("PIN failed");

						Device.BeginInvokeOnMainThread(() =>
                        {
							// Clearing Keystrokes raises PropertyChanged, which sends a length of
							// 0 to both views and resets the dots.
							ViewModel.Keystrokes = "";
							ViewModel.RequestBusyIndicator(false);
							Factory.Resolve<IDeviceService>().Vibrate();
                        });

						// Animate the PIN digits when we fail
						await AnimateDigits();
						break;
					}

				case SettingsUser.VerificationResults.MaxAttemptsReached:
					{
						this.Log().Debug("Logging out the user for trying the pin too many times");

						Device.BeginInvokeOnMainThread(async () =>
                        {
							ViewModel.RequestBusyIndicator(false);

							// The app restarts before the modal opens, so the dialog appears after
							// the restart.
							await ViewModel.Navigation.RestartApp(true);
							await ViewModel.ViewManager.OpenModalView(
								ModalFactory.OkUV(caption: "Verification Failed",
									body: "You have exceeded the maximum number of verification attempts."));
						});

						break;
					}
			}
		}

		/// <summary>
		/// The two views animate one after the other, and the failure handler waits for both to
		/// finish.
		/// </summary>
		private async Task AnimateDigits()
		{
			await PageContentNormal.ScaleDigitsTyped();
			await PageContentReduced.ScaleDigitsTyped();
		}

		// Is triggered whenever any property of the ViewModel has been changed.
		private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// For example, typing a third digit makes Length 3, so both views highlight dot 3.
			if (e.PropertyName == nameof(ViewModel.Keystrokes))
			{
				this.Log().Debug($"Number of digits pressed: {ViewModel.Keystrokes.Length}");

				// Let the view know so it can highlight the right target PIN dot, if animation has just started
				PageContentNormal.DigitPressed(ViewModel.Keystrokes.Length);
				PageContentReduced.DigitPressed(ViewModel.Keystrokes.Length);
			}
		}
		#endregion
	}
}
