// Stand-in for the Xamarin.Essentials device APIs (the package's reference build throws on this machine), written from the app's calls: Connectivity, with a current value the host sets (default Internet).
using System;
using System.Collections.Generic;
using System.Threading;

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
                var args = new ConnectivityChangedEventArgs(value);
                (EventHandler<ConnectivityChangedEventArgs> Handler, SynchronizationContext Context)[] now;
                lock (handlers) now = handlers.ToArray();
                foreach (var (handler, context) in now)
                    if (context == null) handler(null, args); else context.Post(_ => handler(null, args), null);
            }
        }

        // Each handler with the main-thread context it was added on: the change reaches it there, as on a phone.
        static readonly List<(EventHandler<ConnectivityChangedEventArgs> Handler, SynchronizationContext Context)> handlers =
            new List<(EventHandler<ConnectivityChangedEventArgs>, SynchronizationContext)>();

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add { lock (handlers) handlers.Add((value, SynchronizationContext.Current)); }
            remove { lock (handlers) { var i = handlers.FindLastIndex(h => h.Handler == value); if (i >= 0) handlers.RemoveAt(i); } }
        }
    }
}
