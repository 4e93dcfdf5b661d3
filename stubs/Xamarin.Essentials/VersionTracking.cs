// Stand-in for the Xamarin.Essentials device APIs (the package's reference build throws on this machine), written from the app's calls: VersionTracking, with the version and build history kept in preferences.json under DeviceStorage.Folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        const string File = "preferences.json", VersionsKey = "VersionTracking.Versions", BuildsKey = "VersionTracking.Builds";

        /// <summary>The running app's version and build, as the phone's package would report them; set by the host
        /// (default: the entry assembly's version, e.g. "1.0.0", and its revision as the build).</summary>
        public static string AppVersion { get; set; } = EntryVersion().ToString(3);
        public static string AppBuild { get; set; } = EntryVersion().Revision.ToString();

        static List<string> versions, builds;
        static bool firstEver, firstForVersion, firstForBuild;

        /// <summary>Reads the history and adds the current version and build (as Essentials does at the app's start).
        /// The members below call it on first use, as Essentials' static constructor does.</summary>
        public static void Track()
        {
            lock (DeviceStorage.Gate)
            {
                if (versions != null) return;
                var prefs = DeviceStorage.Load(File);
                var v = Split(prefs, VersionsKey);
                var b = Split(prefs, BuildsKey);
                firstEver = v.Count == 0 && b.Count == 0;
                firstForVersion = !v.Contains(AppVersion);
                firstForBuild = !b.Contains(AppBuild);
                if (firstForVersion) v.Add(AppVersion);
                if (firstForBuild) b.Add(AppBuild);
                prefs[VersionsKey] = string.Join("|", v);
                prefs[BuildsKey] = string.Join("|", b);
                DeviceStorage.Save(File, prefs);
                versions = v;
                builds = b;
            }
        }

        public static bool IsFirstLaunchEver { get { Track(); return firstEver; } }
        public static string CurrentVersion => AppVersion;
        public static string CurrentBuild => AppBuild;
        public static IEnumerable<string> VersionHistory { get { Track(); return versions.ToArray(); } }
        public static IEnumerable<string> BuildHistory { get { Track(); return builds.ToArray(); } }
        public static bool IsFirstLaunchForVersion(string version) { Track(); return version == AppVersion && firstForVersion; }
        public static bool IsFirstLaunchForBuild(string build) { Track(); return build == AppBuild && firstForBuild; }

        static List<string> Split(Dictionary<string, string> prefs, string key) =>
            prefs.TryGetValue(key, out var s) && !string.IsNullOrEmpty(s) ? s.Split('|').ToList() : new List<string>();

        static Version EntryVersion() => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);
    }
}
