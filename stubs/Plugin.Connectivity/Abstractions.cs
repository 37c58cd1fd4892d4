// Stand-in for Plugin.Connectivity.Abstractions of the Xam.Plugin.Connectivity package: the
// interface and event types that the app calls.
using System;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// The device's network state.
    /// </summary>
    public interface IConnectivity : IDisposable
    {
        bool IsConnected { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);
}
