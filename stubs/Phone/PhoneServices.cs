// Stands in for the phone's platform project start-up (not available here): registers the
// phone-side services above with the app's Factory, as the iOS/Android project would.
using iTimeKeep.Charts;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTK_UniversalCore;
using iTimeKeepContracts.v3;

namespace iTimeKeep.PhoneStandIn
{
    public static class PhoneServices
    {
        // LegacySecureStorage is not registered: it is handed to SecureStorageForms (the app's ISecureStorage).
        public static void RegisterAll()
        {
            Factory.RegisterLazySingleton<IRootDetectionService>(() => new RootDetectionService());
            Factory.RegisterLazySingleton<ITrackingPermissionService>(() => new TrackingPermissionService());
            Factory.RegisterLazySingleton<ICultureService>(() => new CultureService());
            Factory.RegisterLazySingleton<IDeviceService>(() => new DeviceService());
            Factory.RegisterLazySingleton<IWebService>(() => new WebService());
            Factory.RegisterLazySingleton<IRemoteNotifications>(() => new RemoteNotifications());
            Factory.RegisterLazySingleton<IRealTime>(() => new RealTime());
            Factory.RegisterLazySingleton<IWatchCommunicationService>(() => new WatchCommunicationService());
            Factory.RegisterLazySingleton<IWidgetService>(() => new WidgetService());
            Factory.RegisterLazySingleton<IWearableSecureStorage>(() => new WearableSecureStorage());
            Factory.RegisterLazySingleton<IAppBoy>(() => new AppBoy());
            Factory.RegisterLazySingleton<ISkiaService>(() => new SkiaService());
            Factory.RegisterLazySingleton<ISSOService>(() => new SsoService());
            Factory.RegisterLazySingleton<ISytezaSsoService>(() => new SytezaSsoService());
            Factory.RegisterLazySingleton<DeviceContext>(DeviceContextFactory.Create);
        }
    }
}
