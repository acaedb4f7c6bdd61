// Stand-in for the host program (FTM.Shared.NetworkManager): tells when the machine's network
// connection comes and goes (from the operating system's network-availability events).
using System;
using System.Net.NetworkInformation;

namespace FTM.Shared.NetworkManager
{
    public class InternetConnectivityWatcher : IDisposable
    {
        private bool _started;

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
            return true;
        }

        public void Stop()
        {
            if (!_started)
                return;
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
            _started = false;
        }

        public void Dispose() => Stop();

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            ConnectionStateChanged?.Invoke(e.IsAvailable);
        }
    }
}
