// Stand-in for the Xam.Plugin.Media package (not served by NuGet here), written from the app's calls.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>The device's camera and photo gallery.</summary>
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();
    }
}
