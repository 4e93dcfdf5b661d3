/*
 * Shows the license agreement and records its acceptance. When the view loads, it asks the load
 * coordinator for the EULA text only if that text isn't loaded yet, showing a busy indicator while
 * it waits. If the load fails, it pops up the error and leaves AgreementText empty. Accepting
 * copies the service's current version into AcceptedVersion, sends that version and a UTC
 * acceptance time to the server as properties, logs the event and navigates to the next view.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using System.Threading.Tasks;
using iTimeKeep.Client.ViewModels.Extensions;

namespace iTK_UniversalCore.ViewModels
{
    public class EULAViewModel : ViewModelBase
    {
        private readonly ILoadCoordinator _loadCoordinator;
        private readonly IEulaService _eulaService;
        private readonly IPropertyService _property;
        private string _agreementText = string.Empty;

        public EULAViewModel(IPropertyService property = null,
                             IEulaService eulaService = null,
                             ILoadCoordinator loadCoordinator = null) : base("EULA")
        {
            _property = property ?? iTimeKeep.Client.Factory.Resolve<IPropertyService>();
            _eulaService = eulaService ?? iTimeKeep.Client.Factory.Resolve<IEulaService>();
            AcceptCommand = new AsyncCommand(AcceptHandler, "AcceptEULACommand", this);
            RejectCommand = new AsyncCommand(RejectHandler, "RejectEULACommand", this);

            DisplayOnly = false;
            _loadCoordinator = loadCoordinator ?? iTimeKeep.Client.Factory.Resolve<ILoadCoordinator>();
        }

        public AsyncCommand AcceptCommand { get; private set; }
        public AsyncCommand RejectCommand { get; private set; }

        /// <summary>
        /// This screen does no quick-link processing; it returns an already-completed task.
        /// </summary>
        protected override Task ProcessQuickLink()
        {
            return Task.FromResult(0);
        }

        public string AgreementText
        {
            get => _agreementText;
            set
            {
                // The notification is raised only when the text actually changes.
                if (value != _agreementText)
                {
                    _agreementText = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool DisplayOnly { get; set; }

        protected override async Task OnViewLoaded()
        {
            if (!_loadCoordinator.IsLoaded(LoadCoordinator.LoadType.EULAText))
            {
                RequestBusyIndicator(true, "Loading License Agreement");
                var response = await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.EULAText, false);
                // Hidden before the response is checked, so the indicator is cleared on both
                // success and error.
                RequestBusyIndicator(false);
                if (response.IsError())
                {
                    await ModalFactory.PopupIfError(response, ViewManager);
                    return;
                }
            }

            // Reached when the text was already loaded or the load succeeded.
            AgreementText = _eulaService.AgreementText.ToHtmlFormat();
        }

        public async Task AcceptHandler()
        {
            // Set first because both property keys below use AcceptedVersion. For example, version
            // 3 is stored under iTK.EULA.AcceptedVersion, and its time under
            // iTK.EULA.AcceptedOn.3.
            _eulaService.AcceptedVersion = _eulaService.CurrentVersion;
            _property.SetAndSendToServer("iTK.EULA.AcceptedVersion", _eulaService.AcceptedVersion);
            _property.SetAndSendToServer("iTK.EULA.AcceptedOn." + _eulaService.AcceptedVersion, System.DateTime.UtcNow.FormatUTCDateTime());
            EventTracker.LicenseAgreementAccepted();
            await Navigation.NavigateNext(false);
        }

        public Task RejectHandler()
        {
            return Task.CompletedTask;
        }
    }
}
