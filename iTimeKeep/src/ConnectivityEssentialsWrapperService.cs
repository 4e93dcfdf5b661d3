/*
 * Adapts the Xamarin.Essentials connectivity API to the app's service interface, turning
 * NetworkAccess values into the app's ConnectivityType both for the current state and for change
 * events.
 */
using System;
using Xamarin.Essentials;
using iTimeKeep.Client.Services;
using ConnectivityType = iTimeKeep.Client.ConnectivityType;

namespace iTimeKeep
{
    public class ConnectivityEssentialsWrapperService : IConnectivityEssentialsWrapperService
    {
        public ConnectivityEssentialsWrapperService()
        {
            // Events are forwarded only after an instance has been constructed.
            Connectivity.ConnectivityChanged += ConnectivityOnConnectivityChanged;
        }

        private void ConnectivityOnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The original sender is passed on unchanged; an unmapped access value would throw
            // inside this callback.
            ConnectivityChanged?.Invoke(sender, new ConnectivityTypeChangedEventArgs(ToConnectivityType(e.NetworkAccess)));
        }

        public event EventHandler<ConnectivityTypeChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Maps by access level only: None gives NoConnection, ConstrainedInternet, Local and
        /// Internet give Connection, and Unknown gives Unknown. Any other value throws.
        /// </summary>
        private ConnectivityType ToConnectivityType(Xamarin.Essentials.NetworkAccess e)
        {
            switch (e)
            {
                case Xamarin.Essentials.NetworkAccess.None: return ConnectivityType.NoConnection;
                case Xamarin.Essentials.NetworkAccess.ConstrainedInternet: return ConnectivityType.Connection;
                case Xamarin.Essentials.NetworkAccess.Local: return ConnectivityType.Connection;
                case Xamarin.Essentials.NetworkAccess.Internet: return ConnectivityType.Connection;
                case Xamarin.Essentials.NetworkAccess.Unknown: return ConnectivityType.Unknown;
                default:throw new ArgumentOutOfRangeException(nameof(e), e, null);
            }
        }

        /// <summary>
        /// Mapped on every read, not cached, so it reflects the state at the moment of the call.
        /// </summary>
        public ConnectivityType NetworkAccess => ToConnectivityType(Connectivity.NetworkAccess);
    }
}
