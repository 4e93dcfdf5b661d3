/*
 * Sets up the service locator and drives the app's life cycle. RegisterServices maps interfaces,
 * plus a few concrete helper types, to factory lambdas on Factory. The OnStart, OnSleep and
 * OnResume hooks then resolve services back out of that same Factory, so RegisterServices has to
 * run before them for any type it registers. OnStart loads the server location and last used date,
 * starts connectivity listening and wipes stored data on a very first launch. GetInitialViewModel
 * supplies the splash screen. OnSleep and OnResume notify telemetry, then the top view model, then
 * the current user settings, in that order.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using static iTK_UniversalCore.ApplicationModel;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.Services.CategoryColorCode;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Delete;
using iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Duplicate;
using iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Submit;
using iTimeKeep.Client.ViewModels.Services.StartEndTimeEntry;
using iTK_UniversalCore.Controllers;
using iTK_UniversalCore.ViewModels;
using Splat;
using iTimeKeep.Client.ViewModels.Services.Authentication;
using iTK_UniversalCore.Manager;

namespace iTK_UniversalCore
{
    public static class ApplicationStartup
    {
        #region RegisterServices

        /// <summary>
        /// Each entry only stores a lambda, so no service is built while this method runs. A
        /// constructor that resolves another service, as PropertyAccountInfo does, therefore works
        /// wherever that service sits in this list, as long as the resolve happens after this
        /// method returns.
        /// </summary>
        public static void RegisterServices()
        {
            // ILogger here and ITimeKeepLogger further down are both registered with Register and
            // a TimeKeepLogger lambda, so code asking for either interface gets a TimeKeepLogger.
            Factory.Register<ILogger>(() => new TimeKeepLogger());
            Factory.RegisterLazySingleton<IVaultService>(() => new VaultService());
            Factory.RegisterLazySingleton<IUserService>(() => new UserService());
            Factory.RegisterLazySingleton<IEulaService>(() => new EulaService());
            Factory.RegisterLazySingleton<IDeviceRegistrationService>(() => new DeviceRegistrationService());
            Factory.RegisterLazySingleton<IPropertyService>(() => new PropertyService());
            Factory.RegisterLazySingleton<IEventTrackingCache>(() => new EventTrackingCache());
            Factory.RegisterLazySingleton<IAlvatiaWebApiService>(() => new AlvatiaWebApiService());
            Factory.RegisterLazySingleton<IAbbreviationsService>(() => new AbbreviationsService());
            Factory.RegisterLazySingleton<IMatterService>(() => new MatterService());
            Factory.RegisterLazySingleton<ITimekeepingStatsService>(() => new TimekeepingStatsService());
            Factory.Register<ICalendarService>(() => new CalendarService());
            Factory.RegisterLazySingleton<IFilterTimeCardsService>(() => new FilterTimeCardsService());
            Factory.Register<IBranchApiService>(() => new BranchApiService());
            Factory.RegisterLazySingleton<IShortCutsService>(() => new ShortCutsService());
            Factory.RegisterLazySingleton<ISmartTeamService>(() => new SmartTeamService());
            Factory.RegisterLazySingleton<ITimerHistoryService>(() => new TimerHistoryService());
            Factory.RegisterLazySingleton<INavigationService>(() => new NavigationService());
            Factory.RegisterLazySingleton<IDelegationManager>(() => new DelegationManager());
            Factory.RegisterLazySingleton<ISubscriptionService>(() => new SubscriptionService());
            Factory.RegisterLazySingleton<IRefreshTimeCardManager>(() => new RefreshTimeCardManager());
            Factory.RegisterLazySingleton<ISystemNotificationService>(() => new SystemNotificationService());
            Factory.RegisterLazySingleton<IMessageManager>(() => new MessageManager());
            Factory.RegisterLazySingleton<IDeepLinkingManager>(() => new DeepLinkingManager());
            Factory.RegisterLazySingleton<ITimeCardManager>(() => new TimeCardManager());
            Factory.RegisterLazySingleton<ITimeEntriesService>(() => new TimeEntriesService());


            // From this point most entries use Register rather than RegisterLazySingleton,
            // covering the controllers and the per-action services for delete, duplicate, submit
            // and timers, while the block above is mostly lazy singletons.
            Factory.RegisterLazySingleton<ILoadCoordinator>(() => new LoadCoordinator());
            Factory.Register<IDataController>(() => new DataController());
            Factory.Register<ITimerController>(() => new TimerController());
            Factory.Register<ITimersSortService>(() => new TimersSortService());
            Factory.Register<IValidateService>(() => new ValidateService());
            Factory.Register<IDeleteEntryService>(() => new DeleteEntryService());
            Factory.Register<IDuplicateEntryService>(() => new DuplicateEntryService());
            Factory.Register<IEndTimerService>(() => new EndTimerService());
            Factory.Register<IPinTimerEntryService>(() => new PinTimerEntryService());
            Factory.Register<IQuickTimerService>(() => new QuickTimerService());
            Factory.Register<ISubmitDraftService>(() => new SubmitDraftService());
            Factory.Register<IResetTimerService>(() => new ResetTimerService());
            Factory.Register<IBulkDeleteService>(() => new BulkDeleteService());
            Factory.Register<IBulkDuplicateService>(() => new BulkDuplicateService());
            Factory.Register<IBulkSubmitService>(() => new BulkSubmitService());
            Factory.Register<IBulkResetTimersService>(() => new BulkResetTimersService());
            Factory.Register<IStartEndTimeEntryService>(() => new StartEndTimeEntryService());

            Factory.Register<ITimeKeepLogger>(() => new TimeKeepLogger());

            // These two providers, like ServerLocationHelper below, are keyed by their concrete
            // class rather than an interface, so they must be resolved by that class name.
            Factory.RegisterLazySingleton<DefaultMatterProvider>(() => new DefaultMatterProvider());
            Factory.RegisterLazySingleton<DefaultWorkDateProvider>(() => new DefaultWorkDateProvider());

            Factory.Register<IOCGService>(() => new OCGService());

            Factory.Register<IApplicationController>(() => new ApplicationController());

            Factory.RegisterLazySingleton<IConnectivityService>(() => new ConnectivityService());

            Factory.Register<IAuthenticationService>(() => new AuthenticationService());

            Factory.RegisterLazySingleton<ICacheService>(() => new CacheService());
            Factory.RegisterLazySingleton<IRoundingService>(() => new RoundingService());

            // The sync manager is assembled inside its lambda, so the three sync services are
            // created and registered only when ISyncManager is first resolved: time entries first,
            // then shortcuts, then temporary matters. Another sync service must be added before
            // the return to take part.
            Factory.RegisterLazySingleton<ISyncManager>(() =>
            {
                var syncService = new SyncManager();
                syncService.RegisterSyncService(new TimeEntryModelSyncService());
                syncService.RegisterSyncService(new ShortCutsSyncService());
                syncService.RegisterSyncService(new TempMatterSyncService());

                return syncService;
            });


            Factory.RegisterLazySingleton<ServerLocationHelper>(() => new ServerLocationHelper());
            Factory.Register<ITimerService>(() => new TimerService());
            Factory.Register<IDeviceRegistrationManager>(() => new DeviceRegistrationManager());
            Factory.RegisterLazySingleton<ICategoryColorCodeService>(() => new CategoryColorCodeService());
        }

        #endregion RegisterServices

        #region Life Cycle

        /// <summary>
        /// Runs strictly one step after another. Each await completes before the next begins, so
        /// the last used date loads only after the server location, and connectivity listening
        /// starts only after both.
        /// </summary>
        public static async Task OnStart()
        {
            LogHost.Default.Debug("OnStart Started");

            // Built directly with new rather than resolved from Factory, so this instance is
            // separate from any IApplicationController that the registration hands out.
            ApplicationController controller = new ApplicationController();

            await controller.LoadServerLocation();
            await controller.LoadLastUsedDate();

            Factory.Resolve<IConnectivityService>().StartListening();

            // The callback clears all data through IDataController, passing true, and then drops
            // secure storage, which per the inline note holds app settings as well as account
            // data.
            Factory.Resolve<IVersionService>().DoFirstLaunchEver(() =>
            {
                //Delete all data
                Factory.Resolve<IDataController>().ClearAllData(true);

                //Clear settings (Not only account data but app settings)
                Factory.Resolve<ISecureStorage>().DropStorage();
            });

            LogHost.Default.Debug("OnStart Completed");
        }

        /// <summary>
        /// Returns a new SplashViewModel on every call; nothing is resolved or cached.
        /// </summary>
        public static ViewModelBase GetInitialViewModel()
        {
            return new SplashViewModel();
        }

        public static async Task OnSleep()
        {
            LogHost.Default.Debug("OnSleep Started");
            Model.Telemetry.AppSuspended();
            // The top view model's SleepView command is awaited before user settings go to sleep,
            // so the visible screen finishes its own suspend work first; a null TopViewModel would
            // throw here.
            await Factory.Resolve<IViewManager>().TopViewModel().SleepView.ExecuteAsync();
        

            SettingsUser.Current().Sleep();

            LogHost.Default.Debug("OnSleep Completed");
        }

        public static async Task OnResume()
        {
            LogHost.Default.Debug("OnResume Started");

            Model.Telemetry.AppResumed();
            // Mirrors OnSleep: telemetry, then the top view model's ResumeView command, then
            // SettingsUser.Current().Resume(), each completing before the next.
            await Factory.Resolve<IViewManager>().TopViewModel().ResumeView.ExecuteAsync();

            SettingsUser.Current().Resume();

            LogHost.Default.Debug("OnResume Completed");
        }

        #endregion Life Cycle
    }
}
