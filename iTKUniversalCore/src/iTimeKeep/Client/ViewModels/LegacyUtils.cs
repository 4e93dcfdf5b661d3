/*
 * Chooses between a new and a legacy code path in one of two ways. One way falls back to the
 * legacy call when the new call returns null. The other asks IVersionService whether this launch
 * is a first launch for a given build or version. Only the chosen delegate is ever invoked. The
 * parameter order differs: the null-fallback helpers take newCall first, while the version helpers
 * take legacyCall first.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
// ReSharper disable StyleCop.SA1028

namespace iTimeKeep.Client.ViewModels
{
    public static class LegacyUtils
    {
        public static async Task<T> ExecuteAndCallbackInCaseOfNull<T>(Func<Task<T>> newCall, Func<Task<T>> legacyCall)
        {
            var result = await newCall();
            // When T is a non-nullable value type this comparison is always false, so the legacy
            // call never runs.
            if (result == null)
            {
                return await legacyCall();
            }

            return result;
        }

        public static T ExecuteAndCallbackInCaseOfNull<T>(Func<T> newCall, Func<T> legacyCall)
        {
            var result = newCall();
            if (result == null)
            {
                return legacyCall();
            }

            return result;
        }

        public static Task<T> ExecuteLegacyJustFirstTimeForBuild<T>(string build, Func<Task<T>> legacyCall, Func<Task<T>> newCall)
        {
            var version_service = Factory.Resolve<IVersionService>();
            // The legacy call runs only when IsMinimumBuildFirstLaunch reports true for the build.
            // Otherwise the new call runs.
            return !version_service.IsMinimumBuildFirstLaunch(build) ? newCall() : legacyCall();
        }

        public static Task<T> ExecuteLegacyJustFirstTimeForVersion<T>(string version, Func<Task<T>> legacyCall, Func<Task<T>> newCall)
        {
            var version_service = Factory.Resolve<IVersionService>();
            // Same choice as above, but keyed on IsFirstLaunchForVersion for a version string.
            return !version_service.IsFirstLaunchForVersion(version) ? newCall() : legacyCall();
        }

        public static Task<T> ExecuteLegacyFromVersionJustFirstTime<T>(string version, Func<Task<T>> legacyCall, Func<Task<T>> newCall)
        {
            var version_service = Factory.Resolve<IVersionService>();
            // Same choice as above, keyed on IsMinimumVersionFirstLaunch.
            return !version_service.IsMinimumVersionFirstLaunch(version) ? newCall() : legacyCall();
        }

        /// <summary>
        /// Like the task overload, this runs the legacy call on the first launch for the build and
        /// the new call otherwise.
        /// </summary>
        public static void ExecuteLegacyJustFirstTimeForBuild(string build, Action legacyCall, Action newCall)
        {
            var version_service = Factory.Resolve<IVersionService>();
            // Unlike the task overload, the test here is IsFirstLaunchForBuild rather than
            // IsMinimumBuildFirstLaunch.
            if (version_service.IsFirstLaunchForBuild(build))
            {
                legacyCall();
            }
            else
            {
                newCall();
            }
        }

        public static Task<T> ExecuteLegacyForBuildWithPreviousBuildsInstalled<T>(string build, Func<Task<T>> legacyCall, Func<Task<T>> newCall)
        {
            var version_service = Factory.Resolve<IVersionService>();
            // On the app's very first launch the new call runs and no build check is made. On
            // later launches the choice goes to the task overload above, so the legacy call only
            // runs when earlier launches exist.
            return version_service.IsFirstLaunch() ? newCall() : ExecuteLegacyJustFirstTimeForBuild(build, legacyCall, newCall);
        }
    }
}
