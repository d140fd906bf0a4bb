/*
 * Holds one user's weather view state: display preferences seeded from a LoginUser, plus the
 * current data point, the daily forecast, per-day hour groups and a flyability item. Every
 * property setter raises PropertyChanged. The three boolean settings raise it only when the value
 * actually changes. The object and collection setters raise it on every assignment, even when the
 * same instance is assigned again. The constructor applies user defaults first and then creates
 * fresh, empty containers.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Alvoro.DataObjects;
using Alvoro.Models;

namespace GarveRen.DataObjects
{
    public class WeatherItemExtended : INotifyPropertyChanged
    {
        private bool _altitudeProfileIsAscending;
        private Collection<WeatherDataPointExtended> _dailyForecast;
        private WeatherDataPointExtended _dataPoint;
        private bool _dayLightHoursOnly;
        private bool _twentyFourHourClock;
        private Collection<WeatherDayHoursExtended> _weatherDayHours;
        private FlyabilityItem _flyability;

        /// <summary>
        /// loginUser must be non-null, because SetUserDefaults reads its properties directly. The
        /// same user is passed on to the data point. No handler can be subscribed yet, so the
        /// notifications raised here reach no listener.
        /// </summary>
        public WeatherItemExtended(LoginUser loginUser)
        {
            SetUserDefaults(loginUser);

            DataPoint = new WeatherDataPointExtended(loginUser);
            DailyForecast = new Collection<WeatherDataPointExtended>();
            WeatherDayHours = new Collection<WeatherDayHoursExtended>();
            Flyability = new FlyabilityItem();
        }

        public bool AltitudeProfileIsAscending
        {
            get { return _altitudeProfileIsAscending; }
            set
            {
                // This equality guard suppresses redundant events. Re-setting true to true raises
                // nothing.
                if (value == _altitudeProfileIsAscending) return;
                _altitudeProfileIsAscending = value;
                NotifyPropertyChanged("AltitudeProfileIsAscending");
            }
        }

        public Collection<WeatherDataPointExtended> DailyForecast
        {
            get { return _dailyForecast; }
            set
            {
                // There is no equality check here, so reassigning the same collection still
                // notifies listeners to re-read it.
                _dailyForecast = value;
                NotifyPropertyChanged("DailyForecast");
            }
        }

        public FlyabilityItem Flyability
        {
            get { return _flyability; }
            set
            {
                _flyability = value;
                NotifyPropertyChanged("Flyability");
            }
        }

        public WeatherDataPointExtended DataPoint
        {
            get { return _dataPoint; }
            set
            {
                _dataPoint = value;
                NotifyPropertyChanged("DataPoint");
            }
        }

        public bool DayLightHoursOnly
        {
            get { return _dayLightHoursOnly; }
            set
            {
                if (value == _dayLightHoursOnly) return;
                _dayLightHoursOnly = value;
                NotifyPropertyChanged("DayLightHoursOnly");
            }
        }

        public bool TwentyFourHourClock
        {
            get { return _twentyFourHourClock; }
            set
            {
                if (value == _twentyFourHourClock) return;
                _twentyFourHourClock = value;
                NotifyPropertyChanged("TwentyFourHourClock");
            }
        }

        public Collection<WeatherDayHoursExtended> WeatherDayHours
        {
            get { return _weatherDayHours; }
            set
            {
                _weatherDayHours = value;
                NotifyPropertyChanged("WeatherDayHours");
            }
        }

        public delegate void WeatherStatusChangedEventHandler();

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
			// With no subscribers this does nothing, and the handler is read only once before it
			// is invoked.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each unset (null) preference falls back independently to daylight-only true,
        /// twenty-four-hour clock false and ascending profile true. For example, a user with
        /// DayLightHoursOnly null and TwentyFourHourClock true gets daylight-only true and a
        /// twenty-four-hour clock.
        /// </summary>
        private void SetUserDefaults(LoginUser loginUser)
        {
            if (loginUser.DayLightHoursOnly.HasValue)
            {
                DayLightHoursOnly = loginUser.DayLightHoursOnly.Value;
            }
            else
            {
                DayLightHoursOnly = true;
            }

            if (loginUser.TwentyFourHourClock.HasValue)
            {
                TwentyFourHourClock = loginUser.TwentyFourHourClock.Value;
            }
            else
            {
                TwentyFourHourClock = false;
            }

            if (loginUser.AltitudeProfileIsAscending.HasValue)
            {
                AltitudeProfileIsAscending = loginUser.AltitudeProfileIsAscending.Value;
            }
            else
            {
                AltitudeProfileIsAscending = true;
            }
        }
    }
}
