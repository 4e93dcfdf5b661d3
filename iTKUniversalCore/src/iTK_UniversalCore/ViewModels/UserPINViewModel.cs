/*
 * Runs a keypad PIN wizard that either verifies the user or sets or changes the vault PIN. The
 * wizard type picks the first step. Verify types start at CheckPin, while Set and Change start at
 * SelectNewPin and then go to ConfirmNewPin, so this class never asks Change for the old PIN. Key
 * presses build up Keystrokes, and the current step is processed once the length reaches
 * SettingsUser.DIGITS. Every change to Keystrokes refreshes the title, message, dot indicators and
 * CanCancel, which lets a step change show up by resetting Keystrokes. When a new PIN is
 * confirmed, the wizard may offer biometrics and then runs the base class's FinishProcessing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTK_UniversalCore.Controllers;

namespace iTK_UniversalCore.ViewModels
{
    public class UserPINViewModel : UserPinBaseViewModel
    {
        public enum WizardTypes
        {
            Verify,
            TryVerify,
            Set,
            Change
        }
        private enum WizardStep
        {
            CheckPin,
            SelectNewPin,
            ConfirmNewPin
        }

        private readonly IVaultService _vaultService;
        private readonly ISecureStorage _secureStorage;

        public WizardTypes WizardType { get; set; }
        private WizardStep CurrentStep { get; set; }

        /// <summary>
        /// These public fields are inserted into the biometric offer's title and message text, so
        /// setting them changes that wording.
        /// </summary>
        public string TouchIDTechnologyName = "Touch ID";
        public string TouchIDTechnologyDescription = "your fingerprint reader";

        public const string KEY_DELETE = "DELETE";
        private string _keystrokes = "";
        private string NewPINToConfirm = "";

        public UserPINViewModel(WizardTypes wizardType, SettingsUser.UserVerificationSuccessfulContinuationHandler executeThisAfterFinishing = null, IVaultService vaultService = null, ISecureStorage secureStorage = null) 
            : base("UserVerification", executeThisAfterFinishing)
        {
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _secureStorage = secureStorage ?? Factory.Resolve<ISecureStorage>();

            WizardType = wizardType;

            KeyPressedCommand = new AsyncCommand<string>(KeyPressedHandler, "KeyPressedCommand", this, true);
            CancelCommand = new AsyncCommand(CancelHandler, "CancelCommand", this, true);
            SwitchToBiometricsCommand = new AsyncCommand(SwitchToBiometricsHandler, "SwitchToBiometricsCommand", this, true);

            // The switch sets the step for every WizardTypes value. This default applies only to a
            // value outside the enum.
            CurrentStep = WizardStep.CheckPin;
            switch(wizardType)
            {
                case WizardTypes.Verify:
                case WizardTypes.TryVerify:
                    CurrentStep = WizardStep.CheckPin;
                    break;
                case WizardTypes.Change:
                    CurrentStep = WizardStep.SelectNewPin;
                    break;
                case WizardTypes.Set:
                    CurrentStep = WizardStep.SelectNewPin;
                    break;
            }

            Keystrokes = "";
        }

        public AsyncCommand<string> KeyPressedCommand { get; private set; }
        public AsyncCommand CancelCommand { get; private set; }
        public AsyncCommand SwitchToBiometricsCommand { get; private set; }

        protected override Task ProcessQuickLink()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Clears a partly typed PIN when the app sleeps, so it is not still there on return.
        /// </summary>
        protected override async Task OnSleep()
        {
            Keystrokes = "";
            await base.OnSleep();
        }

        protected override async Task ProtectView()
        {
            // A view the user cannot cancel (Verify or Set) stays on screen when protection
            // triggers. A cancellable one removes itself and defers to the base protection.
            if (CanCancel)
            {
                await ViewManager.PopView(this);
                await base.ProtectView();
            }
        }

        public string Keystrokes
        {
            get
            {
                return _keystrokes;
            }
            set
            {
                // An equal value is ignored, which avoids raising five notifications for no
                // change.
                if (value == _keystrokes)
                {
                    return;
                }
                _keystrokes = value;
                OnPropertyChanged("Keystrokes");
                OnPropertyChanged("DigitsTyped");
                OnPropertyChanged("TitleTXT");
                OnPropertyChanged("MesageTXT");
                OnPropertyChanged("CanCancel");
            }
        }

        public string TitleTXT
        {
            get
            {
                if (WizardType == WizardTypes.Verify || WizardType == WizardTypes.TryVerify)
                    return "User Verification";
                if (WizardType == WizardTypes.Change)
                    return "Change PIN";
                if (WizardType == WizardTypes.Set)
                    return "Set PIN";

                return "error";
            }
        }

        public string MesageTXT
        {
            get
            {
                if (WizardType == WizardTypes.Verify || WizardType == WizardTypes.TryVerify)
                    return "Enter your PIN";
                if (WizardType == WizardTypes.Change)
                {
                    if (CurrentStep == WizardStep.SelectNewPin)
                        return "Enter your new PIN";
                    if (CurrentStep == WizardStep.ConfirmNewPin)
                        return "Verify your new PIN";
                }
                if (WizardType == WizardTypes.Set)
                {
                    if (CurrentStep == WizardStep.SelectNewPin)
                        return "Choose your PIN";
                    if (CurrentStep == WizardStep.ConfirmNewPin)
                        return "Verify your PIN";
                }

                return "error";
            }
        }

        /// <summary>
        /// Yields one flag per PIN digit slot, each true if that many keys have been typed. For
        /// example, with DIGITS of 4 and two keys typed, it yields true, true, false, false.
        /// </summary>
        public List<bool> DigitsTyped
        {
            get
            {
                var result = new List<bool>();

                var digitsNumber = Keystrokes.Length;
                for (var i = 0; i < SettingsUser.DIGITS; i++)
                {
                    result.Add(i < digitsNumber);
                }

                return result;
            }
        }
        

        private async Task KeyPressedHandler(string key)
        {
            // Delete on an empty entry is ignored. Otherwise it removes the last character.
            if (key == KEY_DELETE)
            {
                if (Keystrokes.Length > 0)
                {
                    Keystrokes = Keystrokes.Substring(0, Keystrokes.Length - 1);
                }
                return;
            }

            Keystrokes += key;
            // Processing starts only when the length exactly equals DIGITS.
            if (Keystrokes.Length == SettingsUser.DIGITS)
            {
                await ProcessPIN(Keystrokes);
            }
        }

        private async Task ProcessPIN(string PIN)
        {
            switch (CurrentStep)
            {
                case WizardStep.CheckPin:
                    RequestBusyIndicator(true, "Verifying");
                    // The short delay comes after the busy indicator is requested and before
                    // verification starts.
                    await Task.Delay(200);
                    await SettingsUser.Current().VerifyUser(PIN);
                    break;
                case WizardStep.SelectNewPin:
                    NewPINToConfirm = PIN;
                    // The step is changed before Keystrokes is cleared, so the notifications
                    // raised by clearing show the confirm prompt.
                    CurrentStep = WizardStep.ConfirmNewPin;
                    Keystrokes = "";
                    break;
                case WizardStep.ConfirmNewPin:
                    if (PIN == NewPINToConfirm)
                    {
                        var pinSource = _vaultService.PinSource;
                        // A vault still on the default PIN becomes a keypad PIN once the user
                        // chooses their own. Any other source, such as "BIO", is kept.
                        if (pinSource == "DEFAULT") { pinSource = "KEYPAD"; }
                        var controller = new ApplicationController();
                        RequestBusyIndicator(true, "Initializing");
                        controller.SetVaultPIN(PIN, pinSource);
                        RequestBusyIndicator(false, "");   

                        // Reads PinSource from the vault service after SetVaultPIN has run. The
                        // biometric offer appears only for a keypad source on a device that
                        // supports biometrics.
                        if(_vaultService.PinSource == "KEYPAD"  && _secureStorage.SupportsBiometrics())
                        {

                            string msg = "";
                            if(WizardType == WizardTypes.Set)
                            {
                                msg = $"{TouchIDTechnologyName} allows you to use {TouchIDTechnologyDescription} to quickly and securely access iTimekeep.\n\nWould you like to enable {TouchIDTechnologyName}?";
                            } else
                            {
                                msg = $"Your PIN has been successfully changed.\n\nWould you like to enable {TouchIDTechnologyName}?\n{TouchIDTechnologyName} allows you to use {TouchIDTechnologyDescription} to quickly and securely access iTimekeep.";
                            }
                            // Both answers end in FinishProcessing with the new PIN. Yes first
                            // enables biometrics for that PIN.
                            await ViewManager.OpenModalView(ModalFactory.YesNoUV($"Enable {TouchIDTechnologyName}?", msg, async () =>
                            {
                                var c = new ApplicationController();
                                c.SetPINBiometrics(PIN, true);
                                await FinishProcessing(PIN);
                            }, () => FinishProcessing(PIN)));
                        } else
                        {
                            var msg = "";
                            // The Set and Change types always get a success dialog, and
                            // FinishProcessing runs when it is dismissed. Any other type finishes
                            // directly.
                            if (WizardType == WizardTypes.Change)
                                msg = "Your PIN has been successfully changed.";
                            if (WizardType == WizardTypes.Set)
                                msg = "Your PIN has been set.";

                            if(!string.IsNullOrWhiteSpace(msg))
                            {
                                await ViewManager.OpenModalView(ModalFactory.OkUV("Success", msg, () => FinishProcessing(PIN)));
                            } else
                            {
                                await FinishProcessing(PIN);
                            }
                        }
                    }
                    else
                    {
                        await ViewManager.OpenModalView(ModalFactory.OkUV("Error", "PINs did not match. Please try again."));
                        // On a mismatch both the pending PIN and the typed keys are discarded, and
                        // the user starts again from choosing a new PIN.
                        CurrentStep = WizardStep.SelectNewPin;
                        NewPINToConfirm = "";
                        Keystrokes = "";
                    }
                    break;
            }
        }


        /// <summary>
        /// Change starts at SelectNewPin and only moves between SelectNewPin and ConfirmNewPin, so
        /// it can always be cancelled. TryVerify can also be cancelled. Verify and Set cannot be
        /// cancelled.
        /// </summary>
        public bool CanCancel
        {
            get
            {
                if (WizardType == WizardTypes.Change)
                {
                    if (CurrentStep == WizardStep.SelectNewPin)
                        return true;
                    if (CurrentStep == WizardStep.ConfirmNewPin)
                        return true;
                }

                if (WizardType == WizardTypes.TryVerify)
                    return true;

                return false;
            }
        }

        private async Task CancelHandler()
        {
            if(!CanCancel)
            {
                return;
            }

            // Finishes with an empty PIN rather than simply closing, so the continuation still
            // runs.
            await FinishProcessing("");
        }

        private async Task SwitchToBiometricsHandler()
        {
            if(!_secureStorage.SupportsBiometrics())
            {
                return;
            }

            // The biometric view replaces this one, and FinishProcessing is passed as its
            // continuation, so either path ends the same way.
            await ViewManager.ReplaceView(new UserPINBiometricViewModel(FinishProcessing));
        }

        public bool CanVerifyUsingBiometrics
        {
            get
            {
                // The biometric option is offered only while checking an existing PIN, never while
                // choosing or confirming a new one.
                switch(CurrentStep)
                {
                    case WizardStep.CheckPin:
                        return SettingsUser.Current().CanVerifyUsingBiometrics;
                }
                return false;
            }
        }
    }
}
