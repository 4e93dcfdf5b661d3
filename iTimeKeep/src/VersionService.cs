/*
 * Answers launch-related questions (first launch ever, first launch of a build or version, or a
 * minimum build or version) by asking an IVersionTrackingService. Build strings are converted per
 * platform through BuildVersions and DeviceEx, and version checks are true only on iOS.
 * IsFirstLaunchForBuild remembers the last build it checked, so the same instance answers true at
 * most once in a row for the same build.
 */
using System;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class VersionService : IVersionService
    {
        /// <summary>
        /// Holds the last converted build checked by IsFirstLaunchForBuild, so repeated checks for
        /// the same build return false.
        /// </summary>
        private string _lastBuildExecuted = string.Empty;
        readonly IVersionTrackingService _versionTrackingService;

        public VersionService(IVersionTrackingService versionTrackingService = null)
        {
            _versionTrackingService = versionTrackingService ?? Factory.Resolve<IVersionTrackingService>();
        }

        public bool IsFirstLaunch()
        {
            return _versionTrackingService.IsFirstLaunchEver;
        }

        /// <summary>
        /// Check bundle version for platform
        /// </summary>
        /// <param name="build">Bundle checking parameter</param>
        /// <returns></returns>
        public bool IsFirstLaunchForBuild(string build)
        {
            // DeviceEx.OnPlatform chooses between the raw build, its Android form and default,
            // depending on the runtime platform.
            var buildString = GetBuildByPlatform(build);
            bool isFirstLaunch = !string.IsNullOrEmpty(buildString)
                && _versionTrackingService.IsFirstLaunchForBuild(buildString)
                && !_lastBuildExecuted.Equals(buildString);
            // The build is recorded whatever the result, so a second call with the same build
            // returns false.
            _lastBuildExecuted = buildString;
            return isFirstLaunch;

        }

        public void DoFirstLaunchEver(Action doAction)
        {
            if (_versionTrackingService.IsFirstLaunchEver)
            {
                doAction();
            }
        }

        /// <summary>
        /// Returns true on the first launch of this build, and false if the build was already run.
        /// Otherwise it compares numbers, for example requested 150 against current 160, which
        /// gives true. The first check also updates the remembered build.
        /// </summary>
        public bool IsMinimumBuildFirstLaunch(string build)
        {
            if (IsFirstLaunchForBuild(build))
            {
                return true;
            }

            var buildParameter = GetBuildByPlatform(build);
            if (_versionTrackingService.ExistsInBuildHistory(buildParameter))
            {
                return false;
            }

            var minimumBuildForFirstLaunch = GetNumericValueForBuild(buildParameter);
            var currentBuild = GetNumericValueForBuild(_versionTrackingService.CurrentBuild);
            return currentBuild >= minimumBuildForFirstLaunch;
        }

        public bool IsMinimumVersionFirstLaunch(string version)
        {
            if (IsFirstLaunchForVersion(version))
            {
                return true;
            }

            if (_versionTrackingService.ExistsInVersionHistory(version))
            {
                return false;
            }

            var minimumVersionForFirstLaunch = GetNumericValueForVersion(version);
            var currentVersion = GetNumericValueForVersion(_versionTrackingService.CurrentVersion);

            // The current version must be strictly newer and must itself be on its first launch.
            return currentVersion > minimumVersionForFirstLaunch
                && IsFirstLaunchForVersion(_versionTrackingService.CurrentVersion);
        }

        public bool IsFirstLaunchForVersion(string version)
        {
            return !string.IsNullOrEmpty(version)
                && Device.RuntimePlatform == Device.iOS
                && _versionTrackingService.IsFirstLaunchForVersion(version);
        }

        private int GetNumericValueForBuild(string build)
        {
            // A build that does not parse as an integer counts as 0.
            return int.TryParse(BuildVersions.ToAndroidBuild(build), out var value)
                ? value
                : 0;
        }

        /// <summary>
        /// The dots are removed before parsing, and the result is scaled by the number of parts.
        /// For example, "2.1.5" becomes 215 × 10 = 2150 and "2.1" becomes 21 × 100 = 2100. Text
        /// that does not parse gives 0.
        /// </summary>
        private int GetNumericValueForVersion(string version)
        {
            var versionSplit = version.Split(".".ToCharArray());
            if (!int.TryParse(version.Replace(".", ""), out var value))
            {
                return 0;
            }

            return versionSplit.Length > 2
                ? value * 10 //Added a 0 if version has 3 points x.xx.xx = value * 10;
                : value * 100;//Added two zeros for version with x.x
        }

        private string GetBuildByPlatform(string build)
        {
            return DeviceEx.OnPlatform<string>(build, BuildVersions.ToAndroidBuild(build), default);
        }
    }
}
