using Alvoro.DataObjects;
using Alvoro.Helpers;
using GarveRen;
using GarveRen.DataObjects;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Dialog model for the weather screen, which has three tabs (flyability outlook, current
    /// conditions, unit settings) and lets the pilot cycle or switch measurement units on the shown
    /// weather item.
    /// </summary>
    public class WeatherDialogViewModel : BaseWeatherDialogViewModel
    {
        private bool _bottomHeadingIsVisible;
        private string _conditionsColor;
        private bool _isNotDrillDown;
        private bool _subHeadingIsVisible;
        private string _unitsColor;
        private string _flyabilityColor;
        private bool _isWeatherAvailable;
        private bool _isWeatherNotAvailable;
        private string _weatherStatusDescription;
        private bool _isProgressImageVisible;
        private string _bottomHeadingDescription = "";
        private string _imperialButtonColor = "LightGray";
        private string _imperialButtonTextColor = "Black";
        private string _metricButtonColor = "LightGray";
        private string _metricButtonTextColor = "Black";

        /// <summary>
        /// The values are stored in CurrentLayout as ints and compared against it in
        /// SetCurrentLayout, so changing a number changes which tab a stored layout selects.
        /// </summary>
        public enum WeatherDialogLayoutType
        {
            Flyability = 200,
            Conditions = 201,
            Units = 202
        }


        /// <summary>
        /// When isDrillDown is true, pull-to-refresh does nothing and the sub and bottom headings
        /// stay hidden; see RefreshWeather and SetConditionsLayoutVisibility.
        /// </summary>
        public WeatherDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location, string dateDescription, bool isDrillDown) : base(iocContainer, weatherItem, location)
        {
            Title = iocContainer.AppContextManager.AppTitle() + " - WEATHER";

            // Weather counts as available only when the manager's status is exactly 3; any other
            // status shows the not-available state.
            IsWeatherAvailable = iocContainer.WeatherManager.WeatherStatus == 3;
            IsNotDrillDown = !isDrillDown;

            RefreshCommand = new Command(RefreshWeather);

            Location = location;
            LocationDescription = location + " - " + dateDescription;
            // The dialog always opens on the flyability tab.
            CurrentLayout = (int)WeatherDialogLayoutType.Flyability;

            // The timer callback returns true, so it keeps running every second to keep the "last
            // updated" text current. It is never stopped here.
            Device.StartTimer(TimeSpan.FromSeconds(1), ChecksPerSecond);
        }

        public string BottomHeadingDescription
        {
            get => _bottomHeadingDescription;

            set
            {
                if (_bottomHeadingDescription == value)
                    return;
                _bottomHeadingDescription = value;
                NotifyPropertyChanged(nameof(BottomHeadingDescription));
            }
        }

        public string WeatherStatusDescription
        {
            get => _weatherStatusDescription;

            set
            {
                if (_weatherStatusDescription == value)
                    return;
                _weatherStatusDescription = value;
                NotifyPropertyChanged(nameof(WeatherStatusDescription));
            }
        }

        public bool IsProgressImageVisible
        {
            get => _isProgressImageVisible;

            set
            {
                if (_isProgressImageVisible == value)
                    return;
                _isProgressImageVisible = value;
                NotifyPropertyChanged(nameof(IsProgressImageVisible));
            }
        }

        public bool IsWeatherAvailable
        {
            get => _isWeatherAvailable;

            // IsWeatherNotAvailable is updated before the equality check, so it is brought back in
            // line even when the value is unchanged.
            set
            {
                IsWeatherNotAvailable = !value;
                if (_isWeatherAvailable == value)
                    return;
                _isWeatherAvailable = value;
                NotifyPropertyChanged(nameof(IsWeatherAvailable));
            }
        }

        public bool IsWeatherNotAvailable
        {
            get => _isWeatherNotAvailable;

            set
            {
                if (_isWeatherNotAvailable == value)
                    return;
                _isWeatherNotAvailable = value;
                NotifyPropertyChanged(nameof(IsWeatherNotAvailable));
            }
        }

        public bool BottomHeadingIsVisible
        {
            get => _bottomHeadingIsVisible;

            set
            {
                if (_bottomHeadingIsVisible == value)
                    return;
                _bottomHeadingIsVisible = value;
                NotifyPropertyChanged(nameof(BottomHeadingIsVisible));
            }
        }

        public string ConditionsColor
        {
            get => _conditionsColor;

            set
            {
                if (_conditionsColor == value)
                    return;
                _conditionsColor = value;
                NotifyPropertyChanged(nameof(ConditionsColor));
            }
        }

        public string FlyabilityColor
        {
            get => _flyabilityColor;

            set
            {
                if (_flyabilityColor == value)
                    return;
                _flyabilityColor = value;
                NotifyPropertyChanged(nameof(FlyabilityColor));
            }
        }

        public string ImperialButtonColor
        {
            get => _imperialButtonColor;

            set
            {
                if (_imperialButtonColor == value)
                    return;
                _imperialButtonColor = value;
                NotifyPropertyChanged(nameof(ImperialButtonColor));
            }
        }

        public string ImperialButtonTextColor
        {
            get => _imperialButtonTextColor;

            set
            {
                if (_imperialButtonTextColor == value)
                    return;
                _imperialButtonTextColor = value;
                NotifyPropertyChanged(nameof(ImperialButtonTextColor));
            }
        }

        public bool IsNotDrillDown
        {
            get => _isNotDrillDown;

            set
            {
                if (_isNotDrillDown == value)
                    return;
                _isNotDrillDown = value;
                NotifyPropertyChanged(nameof(IsNotDrillDown));
            }
        }

        public string MetricButtonColor
        {
            get => _metricButtonColor;

            set
            {
                if (_metricButtonColor == value)
                    return;
                _metricButtonColor = value;
                NotifyPropertyChanged(nameof(MetricButtonColor));
            }
        }

        public string MetricButtonTextColor
        {
            get => _metricButtonTextColor;

            set
            {
                if (_metricButtonTextColor == value)
                    return;
                _metricButtonTextColor = value;
                NotifyPropertyChanged(nameof(MetricButtonTextColor));
            }
        }

        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// Unlike the other properties, this setter raises the change notification even when the
        /// value has not changed.
        /// </summary>
        public bool SubHeadingIsVisible
        {
            get => _subHeadingIsVisible;
            set
            {
                _subHeadingIsVisible = value;
                NotifyPropertyChanged(nameof(SubHeadingIsVisible));
            }
        }

        public string UnitsColor
        {
            get => _unitsColor;

            set
            {
                if (_unitsColor == value)
                    return;
                _unitsColor = value;
                NotifyPropertyChanged(nameof(UnitsColor));
            }
        }

        /// <summary>
        /// Each tab sets its own colour and headings and clears the other two tabs' colours. The
        /// conditions visibility and the last-updated text are set first, so the Units branch can
        /// then override the heading visibility. The base call runs last, after all the properties
        /// are set.
        /// </summary>
        public override void SetCurrentLayout()
        {
            SetConditionsLayoutVisibility();
            SetLastUpdatedDescription();

            if (CurrentLayout == (int)WeatherDialogLayoutType.Flyability)
            {
                FlyabilityColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                Heading = "FLYABILITY OUTLOOK";
                SubHeading = "Tap for more detail or swipe down to refresh";
                HourlyOptionsVisible = false;
                WeatherNavigationIsVisible = true;
                LocationIsVisible = true;
            }
            else
                FlyabilityColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();

            if (CurrentLayout == (int)WeatherDialogLayoutType.Conditions)
            {
                ConditionsColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                Heading = "CURRENT CONDITIONS";
                SubHeading = "Tap for more detail or swipe down to refresh";
                HourlyOptionsVisible = false;
                WeatherNavigationIsVisible = true;
                LocationIsVisible = true;
            }
            else
                ConditionsColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();

            if (CurrentLayout == (int)WeatherDialogLayoutType.Units)
            {
                UnitsColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                Heading = "UNIT SETTINGS";
                SubHeading = "Tap on a unit below to change it";
                // On the units tab, the bottom heading, hourly options, navigation and location
                // are hidden. The sub heading shows only when the view is not a drill-down.
                SubHeadingIsVisible = IsNotDrillDown;
                BottomHeadingIsVisible = false;
                HourlyOptionsVisible = false;
                WeatherNavigationIsVisible = false;
                LocationIsVisible = false;
            }
            else
                UnitsColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();

            base.SetCurrentLayout();
        }

        /// <summary>
        /// The user is written only when one of the five units differs from the weather item. The
        /// last known weather status is written before the user fields change. The base save always
        /// runs, even when CurrentUser is null.
        /// </summary>
        public override async Task SaveUserSettingsIfNecessary()
        {
            if (CurrentUser != null)
                if (!(CurrentUser.SpeedUnit == WeatherItem.DataPoint.WindSpeedUnit &&
                    CurrentUser.AltitudeUnit == WeatherItem.DataPoint.AltitudeUnit &&
                    CurrentUser.VisibilityUnit == WeatherItem.DataPoint.VisibilityUnit &&
                    CurrentUser.TemperatureUnit == WeatherItem.DataPoint.TemperatureUnit &&
                    CurrentUser.PressureUnit == WeatherItem.DataPoint.PressureUnit))
                {
                    IocContainer.WeatherManager.WriteLastKnownWeatherStatus();

                    CurrentUser.SpeedUnit = WeatherItem.DataPoint.WindSpeedUnit;
                    CurrentUser.AltitudeUnit = WeatherItem.DataPoint.AltitudeUnit;
                    CurrentUser.VisibilityUnit = WeatherItem.DataPoint.VisibilityUnit;
                    CurrentUser.TemperatureUnit = WeatherItem.DataPoint.TemperatureUnit;
                    CurrentUser.PressureUnit = WeatherItem.DataPoint.PressureUnit;
                }
            await base.SaveUserSettingsIfNecessary();
        }

        /// <summary>
        /// Built from the data point's time, so the text ages on each timer tick without fetching
        /// new data.
        /// </summary>
        public void SetLastUpdatedDescription()
        {
            BottomHeadingDescription = DateTimeHelper.LastUpdatedDescription(WeatherItem.DataPoint.Time.DateTime);
        }

        /// <summary>
        /// A button is highlighted only when all five units match its system. Any mix of the two,
        /// such as mph with metres, leaves both buttons grey.
        /// </summary>
        public void SetMetricImperialButtonColor()
        {
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.KilometresPerHour &&
                WeatherItem.DataPoint.AltitudeUnit == (short)WeatherHelper.AltitudeUnits.Metres &&
                WeatherItem.DataPoint.VisibilityUnit == (short)WeatherHelper.VisibilityUnits.Metres &&
                WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Celsius &&
                WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.HectoPascals)
            {
                MetricButtonColor = "DodgerBlue";
                MetricButtonTextColor = "White";
                ImperialButtonColor = "LightGray";
                ImperialButtonTextColor = "Black";
            }
            else
                if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.MilesPerHour &&
                    WeatherItem.DataPoint.AltitudeUnit == (short)WeatherHelper.AltitudeUnits.Feet &&
                    WeatherItem.DataPoint.VisibilityUnit == (short)WeatherHelper.VisibilityUnits.Miles &&
                    WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Fahrenheit &&
                    WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.InchesOfMercury)
            {
                MetricButtonColor = "LightGray";
                MetricButtonTextColor = "Black";
                ImperialButtonColor = "DodgerBlue";
                ImperialButtonTextColor = "White";
            }
            else
            {
                MetricButtonColor = "LightGray";
                MetricButtonTextColor = "Black";
                ImperialButtonColor = "LightGray";
                ImperialButtonTextColor = "Black";
            }
        }

        /// <summary>
        /// The trailing true is passed to each helper setter here and in the toggles. After the
        /// change, the button colours are recomputed so they match the new units.
        /// </summary>
        public void SetUnitsToImperial()
        {
            WeatherHelper.SetUnitSettings(WeatherItem, (short)WeatherHelper.SpeedUnits.MilesPerHour, (short)WeatherHelper.AltitudeUnits.Feet, (short)WeatherHelper.VisibilityUnits.Miles, (short)WeatherHelper.TemperatureUnits.Fahrenheit, (short)WeatherHelper.PressureUnits.InchesOfMercury, true);
            SetMetricImperialButtonColor();
        }

        public void SetUnitsToMetric()
        {
            WeatherHelper.SetUnitSettings(WeatherItem, (short)WeatherHelper.SpeedUnits.KilometresPerHour, (short)WeatherHelper.AltitudeUnits.Metres, (short)WeatherHelper.VisibilityUnits.Metres, (short)WeatherHelper.TemperatureUnits.Celsius, (short)WeatherHelper.PressureUnits.HectoPascals, true);
            SetMetricImperialButtonColor();
        }

        /// <summary>
        /// Each toggle moves to the next unit in a fixed cycle, and Unknown enters the cycle at its
        /// start. A unit that is not listed in the cycle is left as it is. Altitude cycles metres →
        /// feet → metres.
        /// </summary>
        public void ToggleAltitudeUnit()
        {
            if (WeatherItem.DataPoint.AltitudeUnit == (short)WeatherHelper.AltitudeUnits.Unknown)
            {
                WeatherHelper.SetAltitudeUnit(WeatherItem, (short)WeatherHelper.AltitudeUnits.Metres, true);
                return;
            }
            if (WeatherItem.DataPoint.AltitudeUnit == (short)WeatherHelper.AltitudeUnits.Metres)
            {
                WeatherHelper.SetAltitudeUnit(WeatherItem, (short)WeatherHelper.AltitudeUnits.Feet, true);
                return;
            }
            if (WeatherItem.DataPoint.AltitudeUnit == (short)WeatherHelper.AltitudeUnits.Feet)
            {
                WeatherHelper.SetAltitudeUnit(WeatherItem, (short)WeatherHelper.AltitudeUnits.Metres, true);
                return;
            }
        }

        /// <summary>
        /// Pressure cycles inHg → mmHg → mbar → hPa → kPa → PSI → inHg. Unknown starts at inHg.
        /// </summary>
        public void TogglePressureUnit()
        {
            if (WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.Unknown)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)WeatherHelper.PressureUnits.InchesOfMercury, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.InchesOfMercury)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)WeatherHelper.PressureUnits.MillimetresOfMercury, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.MillimetresOfMercury)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)WeatherHelper.PressureUnits.Millibars, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.Millibars)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)WeatherHelper.PressureUnits.HectoPascals, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.HectoPascals)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)WeatherHelper.PressureUnits.Kilopascals, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.Kilopascals)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)WeatherHelper.PressureUnits.PSI, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)WeatherHelper.PressureUnits.PSI)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)WeatherHelper.PressureUnits.InchesOfMercury, true);
                return;
            }
        }

        /// <summary>
        /// Temperature cycles through all nine scales starting at Celsius and wraps back to Celsius
        /// after Rømer.
        /// </summary>
        public void ToggleTemperatureUnit()
        {
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Unknown)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Celsius, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Celsius)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Fahrenheit, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Fahrenheit)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Kelvin, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Kelvin)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Rankine, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Rankine)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Delisle, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Delisle)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Newton, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Newton)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Réaumur, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Réaumur)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Rømer, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)WeatherHelper.TemperatureUnits.Rømer)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)WeatherHelper.TemperatureUnits.Celsius, true);
                return;
            }
        }

        /// <summary>
        /// Visibility cycles metres → yards → miles → km×10 → km×100 → metres.
        /// </summary>
        public void ToggleVisibilityUnit()
        {
            if (WeatherItem.DataPoint.VisibilityUnit == (short)WeatherHelper.VisibilityUnits.Unknown)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)WeatherHelper.VisibilityUnits.Metres, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)WeatherHelper.VisibilityUnits.Metres)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)WeatherHelper.VisibilityUnits.Yards, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)WeatherHelper.VisibilityUnits.Yards)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)WeatherHelper.VisibilityUnits.Miles, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)WeatherHelper.VisibilityUnits.Miles)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)WeatherHelper.VisibilityUnits.KilometresX10, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)WeatherHelper.VisibilityUnits.KilometresX10)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)WeatherHelper.VisibilityUnits.KilometresX100, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)WeatherHelper.VisibilityUnits.KilometresX100)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)WeatherHelper.VisibilityUnits.Metres, true);
                return;
            }
        }

        /// <summary>
        /// Wind speed cycles m/s → cm/s → km/h → mph → knots → ft/s → m/s.
        /// </summary>
        public void ToggleWindSpeedUnit()
        {
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.Unknown)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)WeatherHelper.SpeedUnits.MetresPerSecond, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.MetresPerSecond)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)WeatherHelper.SpeedUnits.CentimetresPerSecond, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.CentimetresPerSecond)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)WeatherHelper.SpeedUnits.KilometresPerHour, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.KilometresPerHour)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)WeatherHelper.SpeedUnits.MilesPerHour, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.MilesPerHour)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)WeatherHelper.SpeedUnits.Knots, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.Knots)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)WeatherHelper.SpeedUnits.FeetPerSecond, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)WeatherHelper.SpeedUnits.FeetPerSecond)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)WeatherHelper.SpeedUnits.MetresPerSecond, true);
                return;
            }
        }

        private bool ChecksPerSecond()
        {
            SetLastUpdatedDescription();
            return true;
        }

        /// <summary>
        /// The method is async void because it is bound to a command, so an exception thrown by the
        /// fetch is not returned to the caller. IsBusy is held for the whole fetch, and a second
        /// refresh that arrives while it is busy returns without fetching.
        /// </summary>
        private async void RefreshWeather()
        {
            if (IsNotDrillDown)
            {
                if (IsBusy)
                {
                    IsBusy = true;
                    IsBusy = false;
                    return;
                }


                IsBusy = true;
                await IocContainer.WeatherManager.FetchWeatherFromServer();
                IsBusy = false;
            }
        }

        /// <summary>
        /// The bottom heading needs both a non-drill-down view and available weather.
        /// </summary>
        private void SetConditionsLayoutVisibility()
        {
            SubHeadingIsVisible = IsNotDrillDown;
            BottomHeadingIsVisible = IsNotDrillDown && IsWeatherAvailable;
        }

        public void SetupFlyability()
        {
            WeatherHelper.SetupFlyability(WeatherItem);
        }
    }
}
