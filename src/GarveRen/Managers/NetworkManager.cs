/*
 * Polls the platform connectivity service every second and publishes the result as
 * IsNetworkAvailable. NetworkAvailabilityChanged is raised only when the value flips. The service
 * is looked up once, on first use, through the Xamarin dependency service. NetworkAvailability()
 * asks the service directly instead of returning the polled value.
 */
using System;
using Alvoro.Interfaces;
using Xamarin.Forms;

namespace GarveRen.Managers
{
    public class NetworkManager : INetworkManager
    {
        #region Delegates

        public delegate void NetworkAvailabilityChangedEventHandler();

        #endregion

        #region Events

        public event NetworkAvailabilityChangedEventHandler NetworkAvailabilityChanged;

        #endregion

        #region public properties

        public bool IsNetworkAvailable
        {
            get
            {
                return _isNetworkAvailable;
            }
            private set
            {
                // Returns early on an equal value, so ticks that keep confirming the same state
                // raise no event.
                if (value == _isNetworkAvailable)
                    return;
                _isNetworkAvailable = value;
                NetworkAvailabilityChanged?.Invoke();
            }
        }

        #endregion

        #region private constants

        private const int _availabilitySensitivitySeconds = 1;

        #endregion

        #region private fields

        private IConnectivityManager _connectivityManager;
        /// <summary>
        /// Starts as true, so no event fires at start-up unless the first poll finds the device
        /// offline.
        /// </summary>
        private bool _isNetworkAvailable = true;

        #endregion

        #region ctor

        public NetworkManager()
        {
            // The callback returns true, so the timer keeps running every second.
            Device.StartTimer(new TimeSpan(0, 0, _availabilitySensitivitySeconds), CheckNetworkAvailability);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Queries the service on every call, so the result can differ from IsNetworkAvailable,
        /// which only changes on the next tick.
        /// </summary>
        public bool NetworkAvailability()
        {
            return ConnectivityManager.IsOnline();
        }

        #endregion

        #region private properties

        private IConnectivityManager ConnectivityManager
        {
            get
            {
                // Resolved the first time it is used and cached after that.
                return _connectivityManager ?? (_connectivityManager = DependencyService.Get<IConnectivityManager>());
            }
        }

        private bool IsCheckingAvailability { get; set; }

        #endregion

        #region private methods

        private bool CheckNetworkAvailability()
        {
            // Skips a tick while an earlier check is still marked as running, but keeps the timer
            // alive.
            if (IsCheckingAvailability)
            {
                return true;
            }

            try
            {
                IsCheckingAvailability = true;
                try
                {
                    IsNetworkAvailable = ConnectivityManager.IsOnline();
                }
                catch
                {
                    // Any failure while querying the service counts as offline, so the app stops
                    // relying on the network instead of keeping a stale true.
                    IsNetworkAvailable = false;
                }
            }
            finally
            {
                IsCheckingAvailability = false;
            }

            return true;
        }

        #endregion
    }
}
