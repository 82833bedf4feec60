// Stand-in for Plugin.Connectivity (not on NuGet): reports whether this machine has a network.
using System;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public class ConnectivityImplementation
    {
        bool? connected;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// The machine's network state until something (a test) sets it; setting it raises
        /// ConnectivityChanged as the device does when the network comes or goes.
        /// </summary>
        public bool IsConnected
        {
            get => connected ?? NetworkInterface.GetIsNetworkAvailable();
            set
            {
                connected = value;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = value });
            }
        }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Abstractions.ConnectivityImplementation Current { get; } = new Abstractions.ConnectivityImplementation();
    }
}
