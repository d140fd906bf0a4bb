/*
 * Wraps the cross-platform geolocator and turns its readings into coordinates, text versions of
 * them and two change events. The constructor sets the wanted accuracy, starts a first position
 * fetch and starts a timer that fires every second. On each tick the timer fetches a new position
 * when there is no fix yet or the last fix is more than five minutes old. It then sets
 * availability from the locator's enabled and available flags. Each successful fetch goes through
 * SetNewLocation, which updates the numbers, their text, the combined text and the lock flag, and
 * then raises GpsPositionChanged.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Alvoro.Interfaces;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;

namespace GarveRen.Managers
{
    public class GpsManager : IGpsManager
    {
        #region Delegates

        public delegate void GpsAvailabilityChangedEventHandler();

        public delegate void GpsPositionChangedEventHandler();

        #endregion

        #region Events

        public event GpsAvailabilityChangedEventHandler GpsAvailabilityChanged;

        public event GpsPositionChangedEventHandler GpsPositionChanged;

        #endregion

        #region public properties

        public double Altitude { get; private set; }

        /// <summary>
        /// The setter also sets IsAvailable, so reporting a lock can raise GpsAvailabilityChanged.
        /// The next one-second check can set IsAvailable again from the locator's flags on its own.
        /// </summary>
        public bool HasLockOn
        {
            get
            {
                return _hasLockOn;
            }
            private set
            {
                IsAvailable = value;
                _hasLockOn = value;
            }
        }

        public bool IsAvailable
        {
            get
            {
                return _isAvailable;
            }
            private set
            {
                // Returning early on an equal value means the event fires only when the value
                // changes. Ticks that keep confirming true raise nothing.
                if (value == _isAvailable) return;
                _isAvailable = value;
                GpsAvailabilityChanged?.Invoke();
            }
        }

        public double Latitude
        {
            get
            {
                return _latitude;
            }
            private set
            {
                _latitude = value;
                // Seven decimals under the invariant culture. For example, 51.5 gives "51.5000000"
                // and -33.92486851 gives "-33.9248685".
                string latitudeString = _latitude.ToString("N7", CultureInfo.InvariantCulture);
                latitudeString = latitudeString.Replace(',', '.');
                LatitudeText = latitudeString;
            }
        }

        public string LatitudeLongitudeText { get; private set; }

        public string LatitudeText
        {
            get
            {
                return _latitudeText;
            }
            private set
            {
                _latitudeText = value;
                // The combined text is rebuilt whenever either half changes. On the first fix,
                // Latitude is set before Longitude, so for a moment this is "51.5000000, " (a null
                // half joins as empty). Setting Longitude then completes it.
                LatitudeLongitudeText = LatitudeText + ", " + LongitudeText;
            }
        }

        public double Longitude
        {
            get
            {
                return _longitude;
            }
            private set
            {
                _longitude = value;
                string longitudeString = _longitude.ToString("N7", CultureInfo.InvariantCulture);
                longitudeString = longitudeString.Replace(',', '.');
                LongitudeText = longitudeString;
            }
        }

        public string LongitudeText
        {
            get
            {
                return _longitudeText;
            }
            private set
            {
                _longitudeText = value;
                LatitudeLongitudeText = LatitudeText + ", " + LongitudeText;
            }
        }

        #endregion

        #region private fields

        /// <summary>
        /// Timer tick is 1 second, requested accuracy is 10 metres, and a fix is refreshed once it
        /// is older than 5 minutes.
        /// </summary>
        private const int _availabilitySensitivitySeconds = 1;
        private const int _desiredAccuracyMetres = 10;
        private const int _gpsRefreshRateInMinutes = 5;
        private Position _currentPosition;
        /// <summary>
        /// Guards against overlapping fetches. The constructor and every timer tick can ask for a
        /// position while one is still being awaited.
        /// </summary>
        private bool _gettingCurrentPosition = false;
        private bool _hasLockOn;
        private bool _isAvailable = false;
        private bool _isCheckingAvailability = false;
        /// <summary>
        /// Stays null until the first successful fix. Until then every tick asks for a position,
        /// and the guard above turns calls that overlap into no-ops.
        /// </summary>
        private DateTime? _lastGpsFixTimeStamp;
        private double _latitude;
        private string _latitudeText;
        private readonly IGeolocator _locator;
        private double _longitude;
        private string _longitudeText;

        #endregion

        #region constructors

        public GpsManager()
        {
            // Uses the plugin's shared geolocator instance for the current platform.
            _locator = CrossGeolocator.Current;
            _locator.DesiredAccuracy = _desiredAccuracyMetres;
            // A constructor cannot await, so the fetch is started and left to finish later. The
            // coordinates are unset until it completes.
            FetchCurrentPosition();
            // Device.StartTimer repeats while its callback returns true. CheckGpsAvailability
            // returns true on every path, so the check runs for as long as the app does.
            Device.StartTimer(new TimeSpan(0, 0, _availabilitySensitivitySeconds), CheckGpsAvailability);
        }

        #endregion

        #region public methods

        public void StopListening()
        {
            // The returned task is not awaited, so this method returns before listening has
            // stopped.
            _locator.StopListeningAsync();
        }

        #endregion

        #region private methods

        private bool CheckGpsAvailability()
        {
            // No fix has been obtained yet, so it tries on every tick.
            if (_lastGpsFixTimeStamp == null)
            {
                FetchCurrentPosition();
            }
            else
            {
                // Binds the time elapsed since the last fix. For example, with a fix at 10:00, a
                // tick at 10:05:01 gives 5.02 minutes, which is more than 5, so it fetches again;
                // a tick at exactly 10:05:00 does not.
                if (DateTime.Now - _lastGpsFixTimeStamp.Value is var timeSinceLastFix && timeSinceLastFix.TotalMinutes > _gpsRefreshRateInMinutes)
                {
                    FetchCurrentPosition();
                }
            }
            try
            {
                // If an earlier check is still marked as running, the tick is skipped but true is
                // still returned, so the timer keeps running.
                if (_isCheckingAvailability)
                {
                    return true;
                }

                try
                {
                    _isCheckingAvailability = true;
                    // Geolocation counts as available only when it is both enabled and available;
                    // if either flag is false, it is reported as unavailable.
                    if (!_locator.IsGeolocationEnabled || !_locator.IsGeolocationAvailable)
                    {
                        IsAvailable = false;
                    }
                    else
                    {
                        IsAvailable = true;
                    }
                }
                finally
                {
                    _isCheckingAvailability = false;
                }
            }
            catch
            {
                // ignored
            }
            return true;
        }

        /// <summary>
        /// Async void, so callers cannot await it. GetCurrentPosition catches its own exceptions,
        /// so none escape from here.
        /// </summary>
        private async void FetchCurrentPosition()
        {
            await GetCurrentPosition();
        }

        private async Task GetCurrentPosition()
        {
            if (_gettingCurrentPosition)
            {
                return;
            }

            try
            {
                _gettingCurrentPosition = true;
                if (_locator.IsGeolocationAvailable && _locator.IsGeolocationEnabled)
                {
                    // Waits up to 20 seconds for a position.
                    _currentPosition = await _locator.GetPositionAsync(new TimeSpan?(TimeSpan.FromSeconds(20)), null, false);
                    SetNewLocation(_currentPosition);
                    // The time stamp is set only after a successful read. After a failure it keeps
                    // its old value, so the next attempt happens on the next tick (if there was
                    // never a fix) or once the old fix is five minutes old.
                    _lastGpsFixTimeStamp = DateTime.Now;
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Cleared in finally so a failed fetch does not block all later fetches.
                _gettingCurrentPosition = false;
            }
        }

        private void SetNewLocation(Position newPosition)
        {
            // Latitude is set before Longitude, which is why the combined text is briefly
            // half-built, as explained at the LatitudeText setter.
            Latitude = newPosition.Latitude;
            Longitude = newPosition.Longitude;
            Altitude = newPosition.Altitude;
            // Both text values were just produced from numbers by the setters above, so they are
            // non-empty here and a lock is reported.
            HasLockOn = (!string.IsNullOrEmpty(LatitudeText) && !string.IsNullOrEmpty(LongitudeText));
            // Raised only after all fields have been updated, so handlers see one consistent
            // position.
            GpsPositionChanged?.Invoke();
        }

        #endregion
    }
}
