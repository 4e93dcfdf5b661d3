/*
 * Builds the application: the constructor registers services, loads the theme and shows the
 * initial view model's page inside a NavigationPage. Lifecycle overrides then pass start, resume
 * and sleep to ApplicationStartup, with some steps only on Android. On start, a suspended
 * navigation restarts the app. On sleep, the flyout and dialogs are closed first unless the top
 * view model is in an exempt list. On Android, a popped modal also makes the page beneath it run
 * its load handler again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sharpnado.MaterialFrame;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using System;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep
{
    public partial class App : Application
    {
        public static readonly Type[] PagesWithoutBack = new Type[]
        {
            typeof(SSOLoginPage),
            typeof(FilterTimecardsPage),
            typeof(UserPINPage),
            typeof(UserPINBiometricPage),
            typeof(EULAPage),
            typeof(DeviceRegistrationPage),
            typeof(MyTimePage)
        };

        public App()
        {
            Factory.RegisterLazySingleton<IConnectivityEssentialsWrapperService>(() => new ConnectivityEssentialsWrapperService());
            ApplicationStartup.RegisterServices();
            VersionTracking.Track();
            InitFormsServices();
            InitializeComponent();
            Initializer.Initialize(false, false);
            // Passes the managed id of the thread running this constructor.
            ThreadHelper.Initialize(System.Environment.CurrentManagedThreadId);

            // Resolves IThemeService, which InitFormsServices registered a few lines earlier.
            LoadTheme();

            ApplicationStartup.OnStart();
            // The first page comes from ApplicationStartup after OnStart has run, wrapped in a
            // NavigationPage so it has a navigation stack.
            NavigationPage mainPage = new NavigationPage(ApplicationStartup.GetInitialViewModel().CreatePageFromViewModel());
            Application.Current.MainPage = mainPage;
            ModalPopped += App_ModalPopped;
        }

        private void App_ModalPopped(object sender, ModalPoppedEventArgs e)
        {
            if (Device.RuntimePlatform != Device.Android)
                return;

            var currentPage = NavHelper.GetFormsNavigation().NavigationStack.LastOrDefault();

            // Only pages derived from ContentPageBase are reloaded, and View_Loaded gets a null
            // event argument.
            if (currentPage is ContentPageBase contentPage)
                contentPage.View_Loaded(contentPage, null);
        }

        /// <summary>
        /// When the top view model is one of these types, all of OnSleepEvent's work is skipped.
        /// Types are matched exactly through GetType, so a subclass of a listed view model is not
        /// exempt.
        /// </summary>
        static readonly List<Type> ViewModelsWithoutProtectiveView = new List<Type>()
        {
            typeof(SSOLoginViewModel),
            typeof(LoginViewModel),
            typeof(UserPINViewModel),
            typeof(UserPINBiometricViewModel),
            typeof(DeviceRegistrationViewModel),
            typeof(ForgotPasswordViewModel),
            typeof(SelectSubscriptionViewModel),
            typeof(SplashViewModel),
            typeof(ProtectiveViewModel)
        };

        protected override async void OnStart()
        {
            base.OnStart();
            if(Device.RuntimePlatform == Device.Android)
            {
                INavigationService navService = Factory.Resolve<INavigationService>();
                if (navService.IsNavigationSuspended)
                    await navService.RestartApp(false);
            }
        }

        protected override async void OnResume()
        {
            await ApplicationStartup.OnResume();
        }

        protected override async void OnSleep()
        {
            // Other platforms do nothing here; OnSleepEvent is public and static, so it can also
            // be called without this override.
            if(Device.RuntimePlatform == Device.Android)
                await OnSleepEvent();
        }

        public static async Task OnSleepEvent()
        {
            // Null when the view manager returns no stack or an empty one, in which case nothing
            // below runs.
            var currentViewModel = Factory.Resolve<IViewManager>().GetNavigationStack()?.LastOrDefault();

            if (currentViewModel != null && !ViewModelsWithoutProtectiveView.Contains(currentViewModel.GetType()))
            {
                MasterDetailPage masterDetail = NavHelper.GetHomePage();
                if (masterDetail != null && masterDetail.IsPresented)
                    masterDetail.IsPresented = false;

                var crossDialog = Factory.Resolve<ICrossDialog>();
                
                await crossDialog.HideProgressIndicator();
                crossDialog.DismissActionSheet();

                // The progress indicator and action sheet are cleared before
                // ApplicationStartup.OnSleep runs.
                await ApplicationStartup.OnSleep();
            }
        }
        
        void InitFormsServices()
        {
            Factory.Register<ISystemTimer>(() => new SystemTimer());
            Factory.Register<IDeviceFamilyOrientationService>(() => new DeviceFamilyOrientationService(null));
            Factory.Register<IMessengerService>(() => new MessengerService());
            Factory.RegisterLazySingleton<IDesignService>(() => new DesignService(null));
            Factory.Register<ICrossDialog>(() => new FormsCrossDialog());
            Factory.RegisterLazySingleton<IThemeService>(() => new ThemeService(null, null, null, null));
            Factory.Register<IMediaService>(() => new MediaService(null));

            // The HTTP logger is handed to the web services' client factory here, and again with a
            // fresh adapter at the end of this method.
            var httpLogger = new TelemetryHTTPLoggerAdapter(null);
            ElvaVik.iTimeKeep.WebServices.HttpClientFactory.SetHTTPLogger(httpLogger);
            Factory.Register<IVersionTrackingService>(() => new VersionTrackingService());
            Factory.RegisterLazySingleton<IVersionService>(() => new VersionService(null));
            Factory.Register<IConnectivityEssentialsWrapperService>(() => new ConnectivityEssentialsWrapperService());
            ElvaVik.iTimeKeep.WebServices.HttpClientFactory.SetHTTPLogger(new TelemetryHTTPLoggerAdapter(null));
        }

        void LoadTheme() => Factory.Resolve<IThemeService>().LoadInitialTheme();
    }
}
