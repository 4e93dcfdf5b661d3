/*
 * Turns platform connectivity events into app-wide messages. Once StartListening has run, each
 * ConnectivityChanged event from the wrapped connectivity source is re-sent through the messenger
 * as a ConnectivityMessage under the token "ConnectivityChanged". The _listening flag is the only
 * mutable state and keeps the handler subscribed at most once, so StartListening and StopListening
 * can be called repeatedly in any order. HasInternet reads the current status directly and works
 * whether or not listening is on.
 */
using System;

namespace iTimeKeep.Client.Services
{
    public class ConnectivityService : IConnectivityService
    {
        readonly IMessengerService _messengerService;
        readonly IConnectivityEssentialsWrapperService _connectivityEssentials;

        private bool _listening;

        #region Constructors

        /// <summary>
        /// Each null argument is resolved from Factory instead, so callers may pass their own
        /// implementations or nothing at all.
        /// </summary>
        public ConnectivityService(IMessengerService messengerService = null, IConnectivityEssentialsWrapperService connectivityEssentialsWrapperService = null)
        {
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _connectivityEssentials = connectivityEssentialsWrapperService ?? Factory.Resolve<IConnectivityEssentialsWrapperService>();
        }

        #endregion

        public bool isListening => _listening;

        public bool HasInternet()
        {
            return _connectivityEssentials.NetworkAccess == ConnectivityType.Connection;
        }

        public void StartListening()
        {
            if (!_listening)
            {
                _listening = true;
                _connectivityEssentials.ConnectivityChanged += ConnectivityEssentialsOnConnectivityChanged;
            }

        }

        public void StopListening()
        {
            if (_listening)
            {
                _listening = false;
                _connectivityEssentials.ConnectivityChanged -= ConnectivityEssentialsOnConnectivityChanged;
            }
        }

        private void ConnectivityEssentialsOnConnectivityChanged(object sender, ConnectivityTypeChangedEventArgs e)
        {
            _messengerService.Send(new ConnectivityMessage(e.Connectivity), "ConnectivityChanged");
        }
    }

    public class ConnectivityTypeChangedEventArgs : EventArgs
    {
        public ConnectivityType Connectivity { get; }

        public ConnectivityTypeChangedEventArgs(ConnectivityType connexion)
        {
            Connectivity = connexion;
        }
    }
}
