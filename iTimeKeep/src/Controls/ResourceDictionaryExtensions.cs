using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Typed lookups in a resource dictionary and its merged dictionaries; a per-platform value
    /// (OnPlatform) gives the current platform's value, a missing key default(T).
    /// </summary>
    public static class ResourceDictionaryExtensions
    {
        public static T Get<T>(this ResourceDictionary resources, string key) =>
            resources != null && resources.TryGetValue(key, out var value)
                ? value is OnPlatform<T> onPlatform ? (T)onPlatform : (T)value
                : default(T);

        /// <summary>A font size resource (declared as a double) in whole points.</summary>
        public static int GetFont(this ResourceDictionary resources, string key) => (int)resources.Get<double>(key);

        /// <summary>The value of a per-platform resource for the platform the app runs on.</summary>
        public static T SelectOnPlatform<T>(this OnPlatform<T> onPlatform) => onPlatform;
    }

    /// <summary>Picks the value for the platform the app runs on.</summary>
    public static class DeviceEx
    {
        public static T OnPlatform<T>(T iOS, T android, T other) =>
            Device.RuntimePlatform == Device.iOS ? iOS : Device.RuntimePlatform == Device.Android ? android : other;
    }
}
