/*
 * Provides two sign-out-and-wipe routines that reset the client's services and settings after a
 * user leaves. Both await SSO sign-out first, then reset the load coordinator and vault, blank the
 * registration blob, and clear time entries, matters and filters. They also replace the global
 * info, deselect the subscription, clear notifications, reset default providers and user settings,
 * and reset the web API client. ClearAllData can also restore the default vault PIN, save the
 * watch configuration and clear delegation, and it blanks the vault password. ClearData instead
 * saves locally stored information first, disposes the smart team service and always clears
 * delegation.
 */
using iTimeKeep.Client.Services;
using System;
using System.Threading.Tasks;
using iTK_UniversalCore;
using Splat;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// A VM to handle data that needs to be cleared.
    /// </summary>
    public class DataController: IDataController
	{
        /// <summary>
        /// Each dependency is set once in the constructor; the two clear methods only call into
        /// these services and never replace them.
        /// </summary>
        private readonly ISmartTeamService _smartTeamService;
        private readonly ILoadCoordinator _loadCoordinator;
        private readonly iTK_UniversalCore.Controllers.IApplicationController _applicationController;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IDelegationManager _delegationManager;
        private readonly ISSOService _sSoService;
        private readonly IVaultService _vaultService;
        private readonly IDeviceRegistrationService _deviceRegistrationService;
        private readonly ISystemNotificationService _systemNotificationService;
        private readonly ISubscriptionService _subscriptionService;
        private readonly IMatterService _matterService;
        private readonly ITimeCardManager _timeCardManager;
        private readonly IFilterTimeCardsService _filterTimeCardsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataController"/> class.
        /// </summary>
        public DataController(IFilterTimeCardsService filterTimeCardsService = null, ITimeCardManager timeCardManager = null, ISystemNotificationService systemNotificationService = null, IDeviceRegistrationService deviceRegistrationService = null, IVaultService vaultService = null, IDelegationManager delegationManager = null, ILoadCoordinator loadCoordinator = null, iTK_UniversalCore.Controllers.IApplicationController applicationController = null, IAlvatiaWebApiService alvatiaWebApiService = null, ISSOService sSoService = null, ISubscriptionService subscriptionService = null, IMatterService matterService = null, ISmartTeamService smartTeamService = null)
        {
            // Any argument left null is resolved through Factory, so a caller can pass only the
            // services it wants to substitute.
            _filterTimeCardsService = filterTimeCardsService ?? Factory.Resolve<IFilterTimeCardsService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
			_deviceRegistrationService = deviceRegistrationService ?? Factory.Resolve<IDeviceRegistrationService>();
			_vaultService = vaultService ?? Factory.Resolve<IVaultService>();
			_delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager> ();
            _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
            _applicationController = applicationController ?? Factory.Resolve<iTK_UniversalCore.Controllers.IApplicationController>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
           
            _sSoService = sSoService ?? Factory.Resolve<ISSOService>();

            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _smartTeamService = smartTeamService ?? Factory.Resolve<ISmartTeamService>();
        }

        /// <summary>
        /// Clears any local data and settings
        /// </summary>
        public async Task ClearAllData(bool clearVault)
        {
            // Sign-out is awaited before anything local is reset, so every reset below runs only
            // after SignOut completes; if SignOut throws, nothing else in this method runs.
            await _sSoService.SignOut();
            _loadCoordinator.Reset();

            // The vault is reset whatever clearVault is; when clearVault is true, the PIN is then
            // set from DefaultPin as read after this reset.
            _vaultService.Reset();

            // True selects the fuller wipe, which also restores the default PIN, saves the watch
            // configuration and clears delegation; with false this method does not touch any of
            // those.
            if (clearVault)
            {
                _applicationController.SetVaultPIN(_vaultService.DefaultPin, "DEFAULT");
                _applicationController.SaveConfigurationForWatch(true);

                _delegationManager.Clear ();
            }

            // The password and the registration blob are blanked whether or not clearVault is set.
            _vaultService.Password = "";
            _deviceRegistrationService.CompleteRegistrationBlob = "";

            _timeCardManager.TimeEntries.Clear();
            _matterService.Clear();
            _filterTimeCardsService.ClearAllFilters();
            
            // A new GlobalInformation replaces the app-wide one, so no field of the old object
            // survives.
            SettingsApp.Current().GlobalInfo = new iTimeKeepContracts.v3.GlobalInformation();

            this._subscriptionService.SelectSubscription(null);
            this._systemNotificationService.ClearAllNotifications();
            
            // The null-conditional call skips a provider that Factory does not return; each
            // provider that is returned gets a TimeEntryModel built entirely from nulls.
            Factory.Resolve<DefaultMatterProvider>()?.UpdateDefaultValues(new TimeEntryModel(null, null, null, null, null));
            Factory.Resolve<DefaultWorkDateProvider>()?.UpdateDefaultValues(new TimeEntryModel(null, null, null, null, null));

            // User settings and the web API client are reset last, after every service above has
            // been cleared.
            SettingsUser.Current().Reset();

            _alvatiaWebApiService.ResetItkClient();
        }

        /// <summary>
        /// Takes no flag and never resets the vault PIN or the watch configuration; unlike
        /// ClearAllData it saves locally stored information, disposes the smart team service and
        /// always clears delegation.
        /// </summary>
        public async Task ClearData()
        {
            await _sSoService.SignOut();
            _loadCoordinator.Reset();

            // Runs after sign-out and the load reset but before the vault and the other services
            // are cleared, so it works on state this method has not yet wiped.
            _applicationController.SaveLocallyStoredInformation();

            _vaultService.Reset();
			_deviceRegistrationService.CompleteRegistrationBlob = String.Empty;
			
            _timeCardManager.TimeEntries.Clear();
            _matterService.Clear();
            _filterTimeCardsService.ClearAllFilters();

            SettingsApp.Current().GlobalInfo = new iTimeKeepContracts.v3.GlobalInformation();

            this._subscriptionService.SelectSubscription(null);
            this._systemNotificationService.ClearAllNotifications();
            
            Factory.Resolve<DefaultMatterProvider>()?.UpdateDefaultValues(new TimeEntryModel(null, null, null, null, null));
            Factory.Resolve<DefaultWorkDateProvider>()?.UpdateDefaultValues(new TimeEntryModel(null, null, null, null, null));

            // Disposal happens only here; ClearAllData leaves the smart team service alone.
            _smartTeamService.Dispose();

            SettingsUser.Current().Reset();
            _delegationManager.Clear();
            _alvatiaWebApiService.ResetItkClient();
        }
	}
}
