using System;
namespace iTimeKeep.Client.Services
{
    public interface IVersionService
    {
        /// <summary>
        /// Version and build are checked separately, so a new build of the same version still
        /// counts as a first launch for that build.
        /// </summary>
        bool IsFirstLaunchForVersion(string version);
        bool IsFirstLaunch();
        bool IsFirstLaunchForBuild(string build);

        /// <summary>
        /// The action is meant to run only once across all launches of the app.
        /// </summary>
        void DoFirstLaunchEver(Action doAction);

        /// <summary>
        /// Validates if the first launch for this build is also the minimum supported
        /// version/build for the app
        /// </summary>
        /// <returns><c>true</c>, if minimum build first launch was ised, <c>false</c> otherwise.</returns>
        /// <param name="build">Current build.</param>
        bool IsMinimumBuildFirstLaunch(string build);

        /// <summary>
        /// Validates if the first launch for this version is also the minimum supported
        /// version/build for the app
        /// </summary>
        /// <returns><c>true</c>, if minimum build first launch was ised, <c>false</c> otherwise.</returns>
        /// <param name="version">Current version.</param>
        bool IsMinimumVersionFirstLaunch(string version);
    }
}
