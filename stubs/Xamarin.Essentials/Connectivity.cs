// Stand-in for Xamarin.Essentials.Connectivity: this machine reports Internet until the host
// says otherwise through RaiseConnectivityChanged, which also raises ConnectivityChanged (on the
// caller's thread).
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet,
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        private static volatile NetworkAccess _networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => _networkAccess;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>For the host: sets NetworkAccess and raises ConnectivityChanged with it.</summary>
        public static void RaiseConnectivityChanged(NetworkAccess access)
        {
            _networkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }
}
