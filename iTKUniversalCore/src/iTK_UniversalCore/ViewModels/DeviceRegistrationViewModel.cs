/*
 * Drives a device activation wizard whose current step decides both what the view shows and what
 * runs. The constructor picks the starting step from the registration service flags: auto-renewal,
 * then code entry or method selection when registration is required, otherwise silent
 * registration. On load the view model makes sure a device id exists, then runs the auto-renew or
 * silent flow without user input; the method-selection and code-entry steps instead wait for
 * RegisterPressedCommand. The CompleteRegistrationBlob returned when a code is requested is kept
 * in the registration service and sent back with the code. All successful paths end in
 * ProcessSuccessfulRegistration, which stores the new token, re-authenticates, persists, raises
 * RegistrationCompleted and navigates on.
 */
using iTimeKeep;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Controllers;
using System;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class DeviceRegistrationViewModel : ViewModelBase
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IVaultService _vaultService;
        private readonly IDeviceRegistrationService _deviceRegistrationService;
        private readonly DeviceContext _deviceContext;
        private readonly IApplicationController _applicationController;
        private string _verificationCode;
        private WizardStep _currentStep;

        public event EventHandler RegistrationCompleted;

        public DeviceRegistrationViewModel(
            IApplicationController applicationController = null,
            DeviceContext deviceContext = null,
            IDeviceRegistrationService deviceRegistrationService = null,
            IVaultService vaultService = null,
            IAlvatiaWebApiService alvatiaWebApiService = null)
        : base("DeviceRegistration")
        {
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
            _deviceContext = deviceContext ?? Factory.Resolve<DeviceContext>();
            _deviceRegistrationService = deviceRegistrationService ?? Factory.Resolve<IDeviceRegistrationService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            RegisterPressedCommand = new AsyncCommand(RegisterPressedHandler, "RegistrationCommand", this, false);

            // Order matters: auto-renewal wins over a required registration, and when neither flag
            // is set the wizard falls back to silent registration.
            if (_deviceRegistrationService.TryAutoRenewal)
            {
                CurrentStep = WizardStep.AutoRenew;
            }
            else if (_deviceRegistrationService.RequireDeviceRegistration)
            {
                // Resuming at code entry skips requesting a new code, so the next press submits
                // the code with whatever CompleteRegistrationBlob the service already holds.
                if (_deviceRegistrationService.PendingVerificationOnly)
                {
                    CurrentStep = WizardStep.VerifyCode;
                }
                else
                {
                    CurrentStep = WizardStep.SelectMethod;
                }
            }
            else
            {
                CurrentStep = WizardStep.Silent;
            }

            VerificationErrorCount = 0;
        }

        public AsyncCommand RegisterPressedCommand { get; private set; }

        /// <summary>
        /// CurrentStep raises its own change through SetValue, but the text, flag and code
        /// properties derived from it need explicit notification; call this after any step change
        /// the view must reflect.
        /// </summary>
        private void NotifyPropertiesChanged()
        {
            OnPropertyChanged(nameof(TitleTXT));
            OnPropertyChanged(nameof(MesageTXT));
            OnPropertyChanged(nameof(VerificationCode));
            OnPropertyChanged(nameof(CanEnterVerificationCode));
            OnPropertyChanged(nameof(IsBackEnabled));
        }

        public string DeviceName => _deviceContext.DeviceName;
        public string TitleTXT => "Device Activation";

        /// <summary>
        /// VerifyCode has no case of its own and falls to the default message.
        /// </summary>
        public string MesageTXT
        {
            get
            {
                switch (CurrentStep)
                {
                    case WizardStep.AutoRenew:
                    case WizardStep.Silent:
                        return "Please wait while we try to activate this device.";

                    case WizardStep.SelectMethod:
                        return $"You are attempting to access iTimekeep from an unrecognized device. In order to activate this device you will need to obtain a verification code";

                    default:
                        return "Now check your phone or email for a verification code. When you receive the code, enter it below.";
                }
            }
        }
        public bool CanEnterVerificationCode => CurrentStep == WizardStep.VerifyCode;

        public string VerificationCode
        {
            get { return _verificationCode; }
            set { SetValue(ref _verificationCode, value); }
        }

        public WizardStep CurrentStep
        {
            get { return _currentStep; }
            set { SetValue(ref _currentStep, value); }
        }

        protected async override System.Threading.Tasks.Task OnViewLoaded()
        {
            RequestBusyIndicator(false);

            // The device id is generated once, persisted, and only then handed to the web API
            // service, so every later DeviceInformation and request carries the same id.
            if (string.IsNullOrWhiteSpace(_vaultService.DeviceId))
            {
                _vaultService.DeviceId = iTimeKeepUtils.GUIDToString(Guid.NewGuid());
                _applicationController.SaveLocallyStoredInformation();
                _alvatiaWebApiService.SetDeviceId(_vaultService.DeviceId);
            }

            // Only AutoRenew and Silent start work on load; SelectMethod and VerifyCode wait for
            // the user to press the register command.
            switch (CurrentStep)
            {
                case WizardStep.AutoRenew:
                    await AutoRenewDeviceRegistration();
                    break;

                case WizardStep.Silent:
                    await SilentDeviceRegistration();
                    break;
            }
        }

        /// <summary>
        /// Back is only honoured at code entry: it returns to method selection and clears the blob,
        /// so a fresh code has to be requested; the typed VerificationCode is left as it was.
        /// </summary>
        protected override System.Threading.Tasks.Task BackHandler()
        {
            if (IsBackEnabled)
            {
                CurrentStep = WizardStep.SelectMethod;
                _deviceRegistrationService.CompleteRegistrationBlob = string.Empty;
                NotifyPropertiesChanged();
            }

            return Task.CompletedTask;
        }

        protected override Task ProcessQuickLink()
        {
            return Task.FromResult(0);
        }

        public bool IsBackEnabled => CurrentStep == WizardStep.VerifyCode;

        #region Command handlers

        /// <summary>
        /// From SelectMethod a code is always requested by email; from any other step the current
        /// VerificationCode is submitted.
        /// </summary>
        private async Task RegisterPressedHandler()
        {
            if (CurrentStep == WizardStep.SelectMethod)
            {
                await StartDeviceRegistration("Email");
            }
            else
            {
                await CompleteDeviceRegistration(VerificationCode);
            }
        }

        #endregion Command handlers

        #region Business Logic

        private DeviceInformation CollectDeviceInformation()
        {
            var info = new DeviceInformation
            {
                DeviceId = _vaultService.DeviceId,
                DeviceName = _deviceContext.DeviceName,
                DeviceType = _deviceContext.PlatformName,
                AppName = "iTimeKeep",
                AppVersion = _deviceContext.AppVersion
            };

            return info;
        }

        /// <summary>
        /// On an error status a popup is shown and the wizard stays at SelectMethod; on success the
        /// returned blob is stored and the wizard moves to code entry.
        /// </summary>
        private async Task StartDeviceRegistration(string preferredMethodId)
        {
            RequestBusyIndicator(true, "Requesting a Verification Code");
            var request = new Request_StartDeviceRegistration()
            {
                PreferredMethodId = preferredMethodId,
                DeviceInfo = CollectDeviceInformation()
            };

            var response = await _alvatiaWebApiService.StartDeviceRegistration(request);

            RequestBusyIndicator(false);

            if (response.Status.IsError())
            {
                await response.Status.PopupIfError(ViewManager);
                return;
            }

            _deviceRegistrationService.CompleteRegistrationBlob = response.Response.CompleteRegistrationBlob;
            CurrentStep = WizardStep.VerifyCode;
            NotifyPropertiesChanged();
        }

        /// <summary>
        /// Counts failed code submissions for the life of this instance, starting at zero from the
        /// constructor.
        /// </summary>
        private int VerificationErrorCount { get; set; }

        private async Task CompleteDeviceRegistration(string verificationCode)
        {
            // A blank or whitespace-only code is rejected locally with a modal, and no request is
            // sent.
            if (string.IsNullOrWhiteSpace(verificationCode))
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Missing Verification Code", "Please enter the verification code and try again."));
                return;
            }

            RequestBusyIndicator(true, "Registering Device");
            var request = new Request_CompleteDeviceRegistration()
            {
                VerificationCode = verificationCode,
                RegistrationBlob = _deviceRegistrationService.CompleteRegistrationBlob
            };

            var response = await _alvatiaWebApiService.CompleteDeviceRegistration(request);

            RequestBusyIndicator(false);

            // The okAction given for an error status counts failures: after the first and second
            // failure it clears the entered code so the user can retry, and on the third it
            // restarts the app. Example: count 1 clears, 2 clears, 3 calls RestartApp(true).
            await Open_ModalPopupIfError(response.Status, okAction: async () =>
            {
                VerificationErrorCount++;
                if (VerificationErrorCount < 3)
                {
                    VerificationCode = "";
                    NotifyPropertiesChanged();
                    return;
                }

                await Navigation.RestartApp(true);
            });

            if (!response.Status.IsError())
            {
                await ProcessSuccessfulRegistration(response.Response);
            }
        }

        /// <summary>
        /// Renewal sends only the old authentication token; no verification code or user input is
        /// involved.
        /// </summary>
        private async Task AutoRenewDeviceRegistration()
        {
            RequestBusyIndicator(true, "Attempting to Register this Device");

            var requestDeviceInfo = CollectDeviceInformation();
            var request = new Request_RenewDeviceRegistration
            {
                OldAuthenticationToken = _deviceRegistrationService.OldAuthenticationToken
            };

            var response = await _alvatiaWebApiService.RenewDeviceRegistration(request);

            RequestBusyIndicator(false);

            // NOT_AUTHORIZED is checked before the generic error test: instead of a popup, the
            // stored token is cleared and persisted and the wizard falls back to manual method
            // selection. Any other error shows a popup and leaves the wizard at AutoRenew with
            // nothing further run.
            if (response.Status.ErrorCode == "NOT_AUTHORIZED")
            {
                _vaultService.AuthenticationToken = "";
                _applicationController.SaveLocallyStoredInformation();
                CurrentStep = WizardStep.SelectMethod;
                NotifyPropertiesChanged();
                return;
            }

            if (response.Status.IsError())
            {
                await response.Status.PopupIfError(ViewManager);
                return;
            }

            // The registration service is told that renewal finished before the shared success
            // handling runs.
            _deviceRegistrationService.RenewalCompleted();
            await ProcessSuccessfulRegistration(response.Response);
        }

        /// <summary>
        /// The order of steps matters: the password and blob are cleared and the new token stored
        /// before credentials are built from the vault, so the credentials carry an empty password
        /// plus the new token. Authentication then runs before the state is persisted, the watch
        /// configuration is saved, the event is raised and navigation moves on.
        /// </summary>
        private async Task ProcessSuccessfulRegistration(Response_CompleteDeviceRegistration resistrationResults)
        {
            _vaultService.Password = "";
            _deviceRegistrationService.CompleteRegistrationBlob = "";
            _vaultService.AuthenticationToken = resistrationResults.AuthenticationToken;

            TrackCustomEvents.DeviceRegistered(EventTracker);

            _alvatiaWebApiService.SetCredentials(new AccountCredentials()
            {
                UserName = _vaultService.UserName,
                Password = _vaultService.Password,
                AuthenticationToken = _vaultService.AuthenticationToken
            });

            await _alvatiaWebApiService.AuthenticateUser();
            _applicationController.SaveLocallyStoredInformation();
            _applicationController.SaveConfigurationForWatch(false);

            // The event is raised with null arguments, so handlers must not read them.
            RegistrationCompleted?.Invoke(this, null);

            await Navigation.NavigateNext(false);
        }

        /// <summary>
        /// Runs the two-call flow with no user input, using "Silent" both as the method and as the
        /// verification code.
        /// </summary>
        private async Task SilentDeviceRegistration()
        {
            RequestBusyIndicator(true, "Registering Device");

            var request = new Request_StartDeviceRegistration()
            {
                PreferredMethodId = "Silent",
                DeviceInfo = CollectDeviceInformation()
            };

            var response = await _alvatiaWebApiService.StartDeviceRegistration(request);
            // status always holds the last call made: the start response if it failed, otherwise
            // the complete response.
            var status = response.Status;

            if (!response.Status.IsError())
            {
                var request2 = new Request_CompleteDeviceRegistration()
                {
                    VerificationCode = "Silent",
                    RegistrationBlob = response.Response.CompleteRegistrationBlob
                };

                var response2 = await _alvatiaWebApiService.CompleteDeviceRegistration(request2);
                status = response2.Status;

                if (!status.IsError())
                {
                    // On success the method returns here, before the busy indicator is cleared
                    // below.
                    await ProcessSuccessfulRegistration(response2.Response);
                    return;
                }
            }

            RequestBusyIndicator(false);

            // Any failure, from either call, shows its popup and drops the wizard to manual method
            // selection.
            if (status.IsError())
            {
                await status.PopupIfError(ViewManager);
                CurrentStep = WizardStep.SelectMethod;
                NotifyPropertiesChanged();
            }
        }

        #endregion Business Logic
    }
}
