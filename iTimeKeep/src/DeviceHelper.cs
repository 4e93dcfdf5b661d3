/*
 * Static screen state shared app-wide; ReducedScreenBehavior compares page heights with
 * StartingHeight.
 */
using iTimeKeep;

public static class DeviceHelper
{
    public static Orientation LastKnownDeviceOrientation { get; set; }

    public static bool ScreenHasReduced { get; set; }

    public static double? LastKnownHeight { get; set; }

    public static double? StartingHeight { get; set; }
}
