// Stand-in for the Xamarin.Essentials device APIs (the package's reference build throws on this machine), written from the app's calls: Connectivity, with a current value the host sets (default Internet).
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
        public override string ToString() => $"{nameof(NetworkAccess)}: {NetworkAccess}";
    }

    public static class Connectivity
    {
        static NetworkAccess current = NetworkAccess.Internet;

        /// <summary>The network the phone has. The app only reads it; the host (or a test) sets it, which raises
        /// ConnectivityChanged when the value changes.</summary>
        public static NetworkAccess NetworkAccess
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
            }
        }

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
