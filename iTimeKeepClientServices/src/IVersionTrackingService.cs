namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// Calculated from IVersionTracking, check iTimeKeep share code to
    /// update/sync services for the other plaftorms
    /// </summary>
    public interface IVersionTrackingService
    {
        /// <summary>
        /// These values come from the platform's version tracking, so each platform implementation
        /// must keep them consistent.
        /// </summary>
        bool IsFirstLaunchEver { get; }

        string CurrentBuild { get; }

        string CurrentVersion { get; }

        bool IsFirstLaunchForVersion(string version);

        bool IsFirstLaunchForBuild(string build);

        /// <summary>
        /// Validates if current build has been launched before
        /// </summary>
        /// <returns><c>true</c>, if in build history was existsed, <c>false</c> otherwise.</returns>
        /// <param name="build">Build.</param>
        bool ExistsInBuildHistory(string build);
        /// <summary>
        /// Same meaning as the build check, but applied to the version history.
        /// </summary>
        bool ExistsInVersionHistory(string version);

    }
}
