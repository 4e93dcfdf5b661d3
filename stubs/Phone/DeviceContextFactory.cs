// Stands in for the phone's device context (not available here): this machine's values.
using System;
using System.Globalization;
using System.Reflection;
using iTimeKeepContracts.v3;

namespace iTimeKeep.PhoneStandIn
{
    public static class DeviceContextFactory
    {
        internal const int ScreenWidth = 375, ScreenHeight = 667;
        static readonly Version EntryVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);
        // Same as the Xamarin.Essentials stand-in's VersionTracking.
        internal static string AppVersion => EntryVersion.ToString(3);
        internal static string AppBuild => Math.Max(0, EntryVersion.Revision).ToString();

        public static DeviceContext Create() => new DeviceContext
        {
            PlatformName = "Linux",
            AppVersion = AppVersion,
            AppBuild = AppBuild,
            DeviceType = "Linux",
            DeviceModel = "Linux text device",
            DeviceName = Environment.MachineName,
            OSName = "Linux",
            OSVersion = Environment.OSVersion.Version.ToString(),
            Locale = CultureService.MachineCulture.Name,
            ScreenWidth = ScreenWidth.ToString(CultureInfo.InvariantCulture),
            ScreenHeight = ScreenHeight.ToString(CultureInfo.InvariantCulture),
            ScreenDensity = "1",
        };
    }
}
