// Stand-in for the host program (FTM.Shared.NetworkManager): tells when the machine's network
// connection comes and goes (from the operating system's network-availability events).
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace FTM.Shared.NetworkManager
{
    public class InternetConnectivityWatcher : IDisposable
    {
        private static readonly List<InternetConnectivityWatcher> _startedWatchers = new List<InternetConnectivityWatcher>();

        private bool _started;

        /// <summary>Test-only: every started watcher reports what the system would (the connection came or went).</summary>
        public static void Announce(bool isAvailable)
        {
            List<InternetConnectivityWatcher> watchers;
            lock (_startedWatchers)
                watchers = new List<InternetConnectivityWatcher>(_startedWatchers);
            foreach (var watcher in watchers)
                watcher.ConnectionStateChanged?.Invoke(isAvailable);
        }

        /// <summary>Raised with true when the connection comes back, false when it goes.</summary>
        public event Action<bool> ConnectionStateChanged;

        /// <summary>Starts watching; false if the system cannot report network changes.</summary>
        public bool Start()
        {
            if (_started)
                return true;
            try
            {
                NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
            }
            catch (Exception)
            {
                return false;
            }
            _started = true;
            lock (_startedWatchers)
                _startedWatchers.Add(this);
            return true;
        }

        public void Stop()
        {
            if (!_started)
                return;
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
            _started = false;
            lock (_startedWatchers)
                _startedWatchers.Remove(this);
        }

        public void Dispose() => Stop();

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            ConnectionStateChanged?.Invoke(e.IsAvailable);
        }
    }
}
