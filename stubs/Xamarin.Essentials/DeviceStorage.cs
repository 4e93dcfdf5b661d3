// Stand-in for the Xamarin.Essentials device APIs (the package's reference build throws on this machine), written from the app's calls: the phone's app-private storage, as JSON files in one folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>Where the device keeps its files (secure storage, preferences), set by the host before the app starts.
    /// A second start with the same folder finds what the first stored.</summary>
    public static class DeviceStorage
    {
        public static string Folder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".itimekeep-device");

        internal static readonly object Gate = new object();

        internal static Dictionary<string, string> Load(string file)
        {
            var path = Path.Combine(Folder, file);
            if (!File.Exists(path)) return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                   ?? new Dictionary<string, string>();
        }

        internal static void Save(string file, Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Folder);
            var path = Path.Combine(Folder, file);
            File.WriteAllText(path + ".tmp", JsonConvert.SerializeObject(values, Formatting.Indented));
            if (File.Exists(path)) File.Delete(path);
            File.Move(path + ".tmp", path);
        }
    }
}
