/*
 * Contract for device facts and actions: name, screen size, platform checks, app metadata,
 * vibration, calls, push registration, key cleanup, culture and closing the app.
 */
using iTimeKeep.Client;
using System;
using System.Globalization;
using iTimeKeepContracts.v3;

namespace iTimeKeep
{
  public interface IDeviceService
  {
    string DeviceName { get; }
    int Width { get; }
    int Height { get; }
    DeviceContext DeviceContext { get; }
    /// <summary>
    /// Reports the outcome through the onSuccess or onError callbacks instead of a return value.
    /// </summary>
    void TryToAuthenticate(Action onSuccess, Action onError, string msg);
    void Vibrate();
    iTimeKeepMeta GetAppMetadata();
    void Call(string supportPhone);
    void RegisterForPushNotifications();
    void CleanSecureStorageKeys();

    System.Globalization.CultureInfo GetDeviceCulture();

    void CloseApp();

    bool IsAndroid { get; }

    bool IsiPhoneX();
  }
}
