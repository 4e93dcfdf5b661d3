// Stands in for the phone's device service (not available here): a Linux text device with no
// biometrics, vibration motor, phone line or push service; calling and closing the app are logged.
using System;
using System.Globalization;
using iTimeKeep.Client;
using iTimeKeepContracts.v3;

namespace iTimeKeep.PhoneStandIn
{
    public class DeviceService : IDeviceService
    {
        DeviceContext _context;

        public string DeviceName => Environment.MachineName;
        // A text screen has no pixels; pages are laid out for the common phone size in points.
        public int Width => DeviceContextFactory.ScreenWidth;
        public int Height => DeviceContextFactory.ScreenHeight;
        public DeviceContext DeviceContext => _context ?? (_context = Factory.Resolve<DeviceContext>() ?? DeviceContextFactory.Create());
        public bool IsAndroid => false;
        // Not on IDeviceService; the app's UserPINPage asks it.
        public bool IsiPhoneX() => false;
        public CultureInfo GetDeviceCulture() => CultureService.MachineCulture;
        public iTimeKeepMeta GetAppMetadata() =>
            new iTimeKeepMeta { Version = DeviceContextFactory.AppVersion, Build = DeviceContextFactory.AppBuild };

        // No fingerprint or face sensor: authentication cannot succeed.
        public void TryToAuthenticate(Action onSuccess, Action onError, string msg) => onError?.Invoke();
        // No vibration motor, no push service, and no keychain keys of its own: nothing to do.
        public void Vibrate() { }
        public void RegisterForPushNotifications() { }
        public void CleanSecureStorageKeys() { }

        public void Call(string supportPhone) => PhoneLog.Line("no phone line; would call " + supportPhone);
        public void CloseApp() => PhoneLog.Line("close app requested; the host decides whether to exit");
    }
}
