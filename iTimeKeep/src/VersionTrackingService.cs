/*
 * Passes Xamarin.Essentials version tracking through the app's IVersionTrackingService interface,
 * so other code can depend on the interface instead.
 */
using System.Linq;
using Xamarin.Essentials;
using iTimeKeep.Client.Services;

namespace iTimeKeep
{
    public class VersionTrackingService : IVersionTrackingService
    {
        public bool IsFirstLaunchEver => VersionTracking.IsFirstLaunchEver;
        public string CurrentBuild => VersionTracking.CurrentBuild;
        public string CurrentVersion => VersionTracking.CurrentVersion;

        public bool IsFirstLaunchForVersion(string version)
        {
            return VersionTracking.IsFirstLaunchForVersion(version);
        }

        public bool IsFirstLaunchForBuild(string build)
        {
            return VersionTracking.IsFirstLaunchForBuild(build);
        }

        public bool ExistsInBuildHistory(string build)
        {
            // string.Equals compares ordinally and case-sensitively against every recorded build;
            // a null build never matches.
            return VersionTracking.BuildHistory.Any(x => x.Equals(build));
        }

        public bool ExistsInVersionHistory(string version)
        {
            return VersionTracking.VersionHistory.Any(x => x.Equals(version));
        }
    }
}
