// Stand-in for Xamarin.Essentials' Connectivity on the stand-in phone: the host's "network on|off"
// changes the access and raises the event.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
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
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Starts as Internet and changes only through Change; the real property reads the device's
        /// current network state.
        /// </summary>
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        internal static void Reset()
        {
            ConnectivityChanged = null;
            NetworkAccess = NetworkAccess.Internet;
        }

        internal static void Change(NetworkAccess access)
        {
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }
}
