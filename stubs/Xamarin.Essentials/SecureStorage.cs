// Stand-in for the Xamarin.Essentials device APIs (the package's reference build throws on this machine), written from the app's calls: SecureStorage, kept in securestorage.json under DeviceStorage.Folder.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        const string File = "securestorage.json";

        /// <summary>The stored value, or null when the key was never set.</summary>
        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            lock (DeviceStorage.Gate)
                return Task.FromResult(DeviceStorage.Load(File).TryGetValue(key, out var value) ? value : null);
        }

        /// <summary>As in Essentials, a null or blank key and a null value throw ArgumentNullException.</summary>
        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (DeviceStorage.Gate)
            {
                var all = DeviceStorage.Load(File);
                all[key] = value;
                DeviceStorage.Save(File, all);
            }
            return Task.CompletedTask;
        }

        public static void RemoveAll()
        {
            lock (DeviceStorage.Gate)
                DeviceStorage.Save(File, new Dictionary<string, string>());
        }
    }
}
