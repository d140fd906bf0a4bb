/*
 * Keeps the current weather for the device's location up to date and saves it between runs. The
 * constructor loads the last saved weather from a file, sets the status from its age and starts a
 * one-second timer. When a user is signed in and the weather is older than 30 minutes, the timer
 * starts a fetch, which waits a minute before retrying after a failed attempt. A fetch needs a GPS
 * lock and a network connection. It calls the server's weather API with the GPS text coordinates,
 * copies the reply into the held weather, rebuilds the extended view for the user and writes the
 * result back to the file.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.Models;
using GarveRen.DataObjects;
using Xamarin.Forms;

namespace GarveRen.Managers
{
    public class WeatherManager : IWeatherManager
    {
        #region Delegates

        public delegate void WeatherStatusChangedEventHandler();

        #endregion

        #region public properties

        /// <summary>
        /// Built on first use rather than at start, when no user may be signed in yet: its units, limits and flags
        /// come from the signed-in user.
        /// </summary>
        public WeatherItemExtended WeatherItemExtended
        {
            get
            {
                if (_weatherItemExtended != null) return _weatherItemExtended;
                _weatherItemExtended = new WeatherItemExtended(CurrentUser);
                // Filled from the weather already held as soon as it is built, so the first read
                // shows the cached forecast and not empty values.
                WeatherHelper.SetExtendedWeatherItem(Weather, _weatherItemExtended, CurrentUser);
                return _weatherItemExtended;
            }
        }

        public short WeatherStatus
        {
            get
            {
                return _weatherStatus;
            }
            private set
            {
                // Returns early on an equal value, so listeners hear only real changes of status.
                if (value == _weatherStatus) return;
                _weatherStatus = value;
                WeatherStatusChanged?.Invoke();
            }
        }

        #endregion

        #region Events

        public event WeatherStatusChangedEventHandler WeatherStatusChanged;

        #endregion

        #region private constants

        /// <summary>
        /// Timer tick is 1 second, a retry after a failure waits 1 minute, and weather older than
        /// 30 minutes counts as stale.
        /// </summary>
        private const int _availabilitySensitivitySeconds = 1;
        private const int _retryIntervalAfterProblemMinutes = 1;
        private const int _updateFrequencyMinutes = 30;

        #endregion

        #region private fields

        private readonly IDatabaseManager _databaseManager;
        private readonly IFileManager _fileManager;
        private readonly IGpsManager _gpsManager;
        private readonly INetworkManager _networkManager;
        private WeatherItem _weather;
        private WeatherItemExtended _weatherItemExtended;
        /// <summary>
        /// Defaults to 0, which is NotAvailable.
        /// </summary>
        private short _weatherStatus;

        #endregion

        #region ctor

        public WeatherManager(IFileManager fileManager, IGpsManager gpsManager, INetworkManager networkManager, IDatabaseManager databaseManager)
        {
            _fileManager = fileManager;
            _gpsManager = gpsManager;
            _networkManager = networkManager;
            _databaseManager = databaseManager;
            // Assigning through the Weather property runs its setter, which sets the starting
            // status from the age of the saved data.
            Weather = _fileManager.ReadLastKnownWeatherStatus() ?? new WeatherItem();
            Device.StartTimer(new TimeSpan(0, 0, _availabilitySensitivitySeconds), CheckWeather);
        }

        #endregion

        #region public methods

        public async Task FetchWeatherFromServer()
        {
            // The GPS lock is checked before the network, so with neither one the status is
            // NoGpsLock.
            if (!_gpsManager.HasLockOn)
            {
                WeatherStatus = (short)WeatherAvailability.NoGpsLock;
                return;
            }
            // The coordinates are read once, before any await, so the request uses one fix even if
            // the GPS moves while the request runs.
            string latitude = _gpsManager.LatitudeText;
            string longitude = _gpsManager.LongitudeText;

            if (!_networkManager.IsNetworkAvailable)
            {
                WeatherStatus = (short)WeatherAvailability.NoConnectivity;
                return;
            }

            // A fetch is already running; this call leaves the status as it is and does nothing.
            if (BusyFetchingWeather)
            {
                return;
            }

            try
            {
                BusyFetchingWeather = true;
                // While the status is FetchingWeather, CheckWeather skips every tick, so the timer
                // does not start a second fetch.
                WeatherStatus = (short)WeatherAvailability.FetchingWeather;
                WeatherItem newWeather = await _databaseManager.FetchClientService()
                    .InvokeApiAsync<WeatherItem>("Weather/GetWeather", HttpMethod.Get, new Dictionary<string, string>
                    {
                        {"latitude",  latitude},
                        {"longitude",  longitude}
                    });
                if (newWeather != null)
                {
                    // Copies the new values into the existing object instead of assigning a new
                    // one. The Weather setter therefore does not run, so the status is set
                    // explicitly below.
                    WeatherHelper.SetWeatherItem(newWeather, Weather);
                    // Reading WeatherItemExtended builds it first if needed, using the current
                    // user.
                    WeatherHelper.SetExtendedWeatherItem(Weather, WeatherItemExtended, CurrentUser);
                    WriteLastKnownWeatherStatus();
                    WeatherStatus = (short)WeatherAvailability.HasWeather;
                }
                else
                {
                    WeatherStatus = (short)WeatherAvailability.NotAvailable;
                    // An empty reply holds off retries for a minute. For example, after a failure
                    // at 10:00, FetchLatestWeather returns early on every tick before 10:01.
                    NextTimeToCheckForWeather = DateTime.Now.AddMinutes(_retryIntervalAfterProblemMinutes);
                }
            }
            catch (Exception)
            {
                // Any exception from the call gets the same one-minute hold-off as an empty reply,
                // but with its own status.
                WeatherStatus = (short)WeatherAvailability.ProblemFetchWeather;
                NextTimeToCheckForWeather = DateTime.Now.AddMinutes(_retryIntervalAfterProblemMinutes);
            }
            finally
            {
                // Cleared in finally so one failed request does not block all later fetches.
                BusyFetchingWeather = false;
            }
        }

        public void WriteLastKnownWeatherStatus()
        {
            _fileManager.WriteLastKnownWeatherStatus(Weather);
        }

        #endregion

        #region private properties

        private bool BusyFetchingWeather { get; set; }

        private LoginUser CurrentUser
        {
            get
            {
                // Read afresh: the stored user is replaced on every save, and a fetch builds the
                // forecast points with the units and limits the user has now.
                return _databaseManager.CurrentUser();
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue, so the first attempt is never held off.
        /// </summary>
        private DateTime NextTimeToCheckForWeather { get; set; }

        private WeatherItem Weather
        {
            get
            {
                return _weather;
            }
            set
            {
                _weather = value;
                // Checked after the field is stored, so a null is kept and the status is left as
                // it was.
                if (Weather == null) return;
                // The status comes from the data's age. Data from 20 minutes ago gives HasWeather;
                // data from 31 minutes ago gives NotAvailable.
                WeatherStatus = (DateTime.Now - Weather.DataPoint.Time.DateTime) is var timeSinceLastWeatherUpdate &&
                                  timeSinceLastWeatherUpdate.TotalMinutes <= _updateFrequencyMinutes
                    ? (short)WeatherAvailability.HasWeather
                    : (short)WeatherAvailability.NotAvailable;
            }
        }

        #endregion

        #region private methods

        private bool CheckWeather()
        {
            // Nothing is fetched until someone is signed in, but true keeps the timer running.
            if (string.IsNullOrEmpty(App.UserEmail))
            {
                return true;
            }
            if (CurrentUser == null)
            {
                return true;
            }
            if (WeatherStatus == (short)WeatherAvailability.FetchingWeather)
            {
                return true;
            }

            // The same age test as the Weather setter. Stale data starts a fetch; fresh data
            // simply confirms HasWeather.
            TimeSpan timeSinceLastWeatherUpdate = DateTime.Now - Weather.DataPoint.Time.DateTime;
            if (timeSinceLastWeatherUpdate.TotalMinutes > _updateFrequencyMinutes)
            {
                FetchLatestWeather();
            }
            else
            {
                WeatherStatus = (short)WeatherAvailability.HasWeather; //no need to check if available or not (connectivity and if we have gps position) since the whole method depends on a valid timestamp, which is only possible if it was downloaded under those conditions.
            }
            return true;
        }

        /// <summary>
        /// Async void, so the timer does not wait for it and ticks carry on while the request runs.
        /// </summary>
        private async void FetchLatestWeather()
        {
            // The hold-off applies only after ProblemFetchWeather or NotAvailable. With
            // NoConnectivity or NoGpsLock, the next tick tries again straight away.
            if (WeatherStatus == (short)WeatherAvailability.ProblemFetchWeather && DateTime.Now < NextTimeToCheckForWeather)
                return;
            if (WeatherStatus == (short)WeatherAvailability.NotAvailable && DateTime.Now < NextTimeToCheckForWeather)
            {
                return;
            }
            await FetchWeatherFromServer();
        }

        /// <summary>
        /// Stored as short in WeatherStatus, so these numbers are the values that listeners compare
        /// against.
        /// </summary>
        public enum WeatherAvailability
        {
            NotAvailable = 0,
            NoConnectivity = 1,
            NoGpsLock = 2,
            HasWeather = 3,
            FetchingWeather = 4,
            ProblemFetchWeather = 5
        }

        #endregion
    }
}
