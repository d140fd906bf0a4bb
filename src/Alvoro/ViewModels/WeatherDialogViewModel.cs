/*
 * Drives the weather dialog's three tabs (flyability outlook, current conditions and unit
 * settings) by switching headings, visibility flags and tab colours from the integer CurrentLayout
 * in SetCurrentLayout. On the units tab, the toggle methods step each measurement of the shown
 * weather item through a fixed cycle of units via WeatherHelper. SetUnitsToMetric and
 * SetUnitsToImperial set all five units at once and recolour the two preset buttons. When the
 * dialog saves, the item's units are compared with the stored user's and copied onto that user if
 * any differ. A one-second timer keeps the last-updated text fresh until ReleaseUnmanagedResources
 * raises the disposed flag, and swipe-to-refresh fetches new weather only outside drill-down mode.
 */
using Alvoro.DataObjects;
using Alvoro.Enumerations;
using Alvoro.Helpers;
using GarveRen;
using GarveRen.DataObjects;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Most bindable properties below share one pattern: return when the value is unchanged,
    /// otherwise store it and raise NotifyPropertyChanged. IsWeatherAvailable also updates its
    /// complement, and SubHeadingIsVisible skips the equality check.
    /// </summary>
    public class WeatherDialogViewModel : BaseWeatherDialogViewModel
    {
        private bool _bottomHeadingIsVisible;
        private string _conditionsColor;
        /// <summary>
        /// Set only by ReleaseUnmanagedResources and read only by the timer callback, which stops
        /// the timer once it sees true.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Holds the inverse of the constructor's isDrillDown argument; it gates RefreshWeather and
        /// the sub-heading and bottom-heading visibility.
        /// </summary>
        private bool _isNotDrillDown;
        private bool _subHeadingIsVisible;
        private string _unitsColor;
        private string _flyabilityColor;
        private bool _isWeatherAvailable;
        private bool _isWeatherNotAvailable;
        private string _weatherStatusDescription;
        private bool _isProgressImageVisible;
        /// <summary>
        /// Starts empty rather than null. SetLastUpdatedDescription replaces it on each layout
        /// change and on each timer tick.
        /// </summary>
        private string _bottomHeadingDescription = "";
        /// <summary>
        /// The four preset-button colours start in the unselected state, grey with black text,
        /// until SetMetricImperialButtonColor decides which preset, if either, to highlight.
        /// </summary>
        private string _imperialButtonColor = "LightGray";
        private string _imperialButtonTextColor = "Black";
        private string _metricButtonColor = "LightGray";
        private string _metricButtonTextColor = "Black";

        /// <summary>
        /// These values are stored in the inherited integer CurrentLayout, and SetCurrentLayout
        /// compares against them through casts, so each must stay distinct.
        /// </summary>
        public enum WeatherDialogLayoutType
        {
            Flyability = 200,
            Conditions = 201,
            Units = 202
        }


        public WeatherDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location, string dateDescription, bool isDrillDown) : base(iocContainer, weatherItem, location)
        {
            Title = iocContainer.AppContextManager.AppTitle() + " - WEATHER";

            // Only a WeatherStatus of exactly 3 counts as available; any other value leads to the
            // not-available state through the complementary flag.
            IsWeatherAvailable = iocContainer.WeatherManager.WeatherStatus == 3;
            IsNotDrillDown = !isDrillDown;

            // The command has no can-execute check; drill-down mode is filtered inside
            // RefreshWeather itself.
            RefreshCommand = new Command(RefreshWeather);

            Location = location;
            LocationDescription = location + " - " + dateDescription;
            // This only sets the number, so the dialog starts on the flyability tab; its headings
            // and colours are applied when SetCurrentLayout runs.
            CurrentLayout = (int)WeatherDialogLayoutType.Flyability;

            // The timer runs every second to keep the "last updated" text current, until the model
            // is disposed.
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

            set
            {
                // The complement is written before the equality check, so it is set even when the
                // value is unchanged. For example, the field starts false, so assigning false in
                // the constructor returns early yet still sets IsWeatherNotAvailable to true.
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

        /// <summary>
        /// Assigned once in the constructor to RefreshWeather.
        /// </summary>
        public ICommand RefreshCommand { get; set; }

        public bool SubHeadingIsVisible
        {
            get => _subHeadingIsVisible;
            // There is no equality check here, so every assignment raises a change notification,
            // even when the value repeats.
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
        /// Applies the tab held in CurrentLayout. Conditions-layout visibility and the last-updated
        /// text are set first so that the units branch can override them. Each of the three checks
        /// then either selects its tab colour and headings or resets its colour to the menu
        /// background. Example: with CurrentLayout 202, Flyability and Conditions get the
        /// background colour, Units gets the selected colour, and the bottom heading, navigation
        /// and location are hidden. The base implementation runs last, after all these values are
        /// in place.
        /// </summary>
        public override void SetCurrentLayout()
        {
            SetConditionsLayoutVisibility();
            SetLastUpdatedDescription();

            // The flyability and conditions branches differ only in heading text. Both leave
            // SubHeadingIsVisible and BottomHeadingIsVisible as SetConditionsLayoutVisibility set
            // them.
            if (CurrentLayout == (int)WeatherDialogLayoutType.Flyability)
            {
                // Resource values are turned into text with ToString, so the colour properties
                // carry strings rather than colour objects.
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

            // The units tab hides weather navigation and location and forces the bottom heading
            // off, while the sub-heading still depends only on drill-down mode.
            if (CurrentLayout == (int)WeatherDialogLayoutType.Units)
            {
                UnitsColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                Heading = "UNIT SETTINGS";
                SubHeading = "Tap on a unit below to change it";
                // This applies the same rule SetConditionsLayoutVisibility used at the top of the
                // method, so the value repeats and still raises a notification.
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
        /// Compares the five units on the item's data point with the freshly loaded user. If any
        /// one differs, WriteLastKnownWeatherStatus is called and all five units are copied onto
        /// the user before the base save runs. When no user is stored, the comparison is skipped
        /// but the base method is still awaited.
        /// </summary>
        public override async Task SaveUserSettingsIfNecessary()
        {
            // The dialog outlives the settings and detail dialogs opened over it, which save the
            // user themselves: start from the stored user so their limits are not written back.
            CurrentUser = IocContainer.DatabaseManager.CurrentUser();
            if (CurrentUser != null)
                if (!(CurrentUser.SpeedUnit == WeatherItem.DataPoint.WindSpeedUnit &&
                    CurrentUser.AltitudeUnit == WeatherItem.DataPoint.AltitudeUnit &&
                    CurrentUser.VisibilityUnit == WeatherItem.DataPoint.VisibilityUnit &&
                    CurrentUser.TemperatureUnit == WeatherItem.DataPoint.TemperatureUnit &&
                    CurrentUser.PressureUnit == WeatherItem.DataPoint.PressureUnit))
                {
                    // Runs before the user's units are overwritten, and only when at least one
                    // unit differs.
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
        /// DateTimeHelper derives the text from the data point's time. SetCurrentLayout and every
        /// timer tick call this, so the text is recomputed each second while the dialog is open.
        /// </summary>
        public void SetLastUpdatedDescription()
        {
            BottomHeadingDescription = DateTimeHelper.LastUpdatedDescription(WeatherItem.DataPoint.Time.DateTime);
        }

        /// <summary>
        /// Highlights a preset only when all five units match it exactly. Example: km/h, metres,
        /// metres, Celsius and hectopascals light the metric button. km/h combined with feet for
        /// altitude matches neither set, so both buttons fall back to grey with black text.
        /// </summary>
        public void SetMetricImperialButtonColor()
        {
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.KilometresPerHour &&
                WeatherItem.DataPoint.AltitudeUnit == (short)UnitEnumerations.Altitude.Metres &&
                WeatherItem.DataPoint.VisibilityUnit == (short)UnitEnumerations.Distance.Metres &&
                WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Celsius &&
                WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.HectoPascals)
            {
                MetricButtonColor = "DodgerBlue";
                MetricButtonTextColor = "White";
                ImperialButtonColor = "LightGray";
                ImperialButtonTextColor = "Black";
            }
            else
                if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.MilesPerHour &&
                    WeatherItem.DataPoint.AltitudeUnit == (short)UnitEnumerations.Altitude.Feet &&
                    WeatherItem.DataPoint.VisibilityUnit == (short)UnitEnumerations.Distance.Miles &&
                    WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Fahrenheit &&
                    WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.InchesOfMercury)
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
        /// Sets all five units in one WeatherHelper call, then recolours the preset buttons from
        /// the units now on the item, which lights the imperial button.
        /// </summary>
        public void SetUnitsToImperial()
        {
            WeatherHelper.SetUnitSettings(WeatherItem, (short)UnitEnumerations.Speed.MilesPerHour, (short)UnitEnumerations.Altitude.Feet, (short)UnitEnumerations.Distance.Miles, (short)UnitEnumerations.Temperature.Fahrenheit, (short)UnitEnumerations.Pressure.InchesOfMercury, true);
            SetMetricImperialButtonColor();
        }

        /// <summary>
        /// Metric counterpart of SetUnitsToImperial: km/h, metres for both altitude and visibility,
        /// Celsius and hectopascals, followed by the same recolouring.
        /// </summary>
        public void SetUnitsToMetric()
        {
            WeatherHelper.SetUnitSettings(WeatherItem, (short)UnitEnumerations.Speed.KilometresPerHour, (short)UnitEnumerations.Altitude.Metres, (short)UnitEnumerations.Distance.Metres, (short)UnitEnumerations.Temperature.Celsius, (short)UnitEnumerations.Pressure.HectoPascals, true);
            SetMetricImperialButtonColor();
        }

        /// <summary>
        /// Unknown enters at metres; after that, metres and feet alternate. Any other stored value
        /// matches no branch and leaves the unit as it is.
        /// </summary>
        public void ToggleAltitudeUnit()
        {
            if (WeatherItem.DataPoint.AltitudeUnit == (short)UnitEnumerations.Altitude.Unknown)
            {
                WeatherHelper.SetAltitudeUnit(WeatherItem, (short)UnitEnumerations.Altitude.Metres, true);
                return;
            }
            if (WeatherItem.DataPoint.AltitudeUnit == (short)UnitEnumerations.Altitude.Metres)
            {
                WeatherHelper.SetAltitudeUnit(WeatherItem, (short)UnitEnumerations.Altitude.Feet, true);
                return;
            }
            if (WeatherItem.DataPoint.AltitudeUnit == (short)UnitEnumerations.Altitude.Feet)
            {
                WeatherHelper.SetAltitudeUnit(WeatherItem, (short)UnitEnumerations.Altitude.Metres, true);
                return;
            }
        }

        /// <summary>
        /// Cycles inches of mercury, torr, millibar, hectopascals, kilopascals, psi and back to
        /// inches of mercury; Unknown enters at inches of mercury. A value outside the cycle leaves
        /// the unit unchanged.
        /// </summary>
        public void TogglePressureUnit()
        {
            if (WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.Unknown)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)UnitEnumerations.Pressure.InchesOfMercury, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.InchesOfMercury)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)UnitEnumerations.Pressure.Torr, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.Torr)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)UnitEnumerations.Pressure.Millibar, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.Millibar)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)UnitEnumerations.Pressure.HectoPascals, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.HectoPascals)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)UnitEnumerations.Pressure.KiloPascal, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.KiloPascal)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)UnitEnumerations.Pressure.Psi, true);
                return;
            }
            if (WeatherItem.DataPoint.PressureUnit == (short)UnitEnumerations.Pressure.Psi)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, (short)UnitEnumerations.Pressure.InchesOfMercury, true);
                return;
            }
        }

        /// <summary>
        /// Cycles eight scales in the order Celsius, Fahrenheit, Kelvin, Rankine, Delisle, Newton,
        /// Reaumur, Romer, then back to Celsius; Unknown enters at Celsius.
        /// </summary>
        public void ToggleTemperatureUnit()
        {
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Unknown)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Celsius, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Celsius)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Fahrenheit, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Fahrenheit)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Kelvin, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Kelvin)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Rankine, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Rankine)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Delisle, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Delisle)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Newton, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Newton)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Reaumur, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Reaumur)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Romer, true);
                return;
            }
            if (WeatherItem.DataPoint.TemperatureUnit == (short)UnitEnumerations.Temperature.Romer)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short)UnitEnumerations.Temperature.Celsius, true);
                return;
            }
        }

        /// <summary>
        /// Cycles Metres, Yards, Miles, KilometresX10, KilometresX100 and back to Metres; Unknown
        /// enters at Metres.
        /// </summary>
        public void ToggleVisibilityUnit()
        {
            if (WeatherItem.DataPoint.VisibilityUnit == (short)UnitEnumerations.Distance.Unknown)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)UnitEnumerations.Distance.Metres, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)UnitEnumerations.Distance.Metres)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)UnitEnumerations.Distance.Yards, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)UnitEnumerations.Distance.Yards)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)UnitEnumerations.Distance.Miles, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)UnitEnumerations.Distance.Miles)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)UnitEnumerations.Distance.KilometresX10, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)UnitEnumerations.Distance.KilometresX10)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)UnitEnumerations.Distance.KilometresX100, true);
                return;
            }
            if (WeatherItem.DataPoint.VisibilityUnit == (short)UnitEnumerations.Distance.KilometresX100)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, (short)UnitEnumerations.Distance.Metres, true);
                return;
            }
        }

        /// <summary>
        /// Cycles metres per second, centimetres per second, km/h, mph, knots, feet per second and
        /// back to metres per second; Unknown enters at metres per second. Each branch returns at
        /// once, so one call moves exactly one step.
        /// </summary>
        public void ToggleWindSpeedUnit()
        {
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.Unknown)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)UnitEnumerations.Speed.MetresPerSecond, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.MetresPerSecond)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)UnitEnumerations.Speed.CentimetresPerSecond, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.CentimetresPerSecond)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)UnitEnumerations.Speed.KilometresPerHour, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.KilometresPerHour)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)UnitEnumerations.Speed.MilesPerHour, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.MilesPerHour)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)UnitEnumerations.Speed.Knots, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.Knots)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)UnitEnumerations.Speed.FeetPerSecond, true);
                return;
            }
            if (WeatherItem.DataPoint.WindSpeedUnit == (short)UnitEnumerations.Speed.FeetPerSecond)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, (short)UnitEnumerations.Speed.MetresPerSecond, true);
                return;
            }
        }

        /// <summary>
        /// Timer callback for Device.StartTimer. Returning false stops the recurring timer, so
        /// after disposal it ends on its next tick, about a second later at most, without
        /// recomputing the text.
        /// </summary>
        private bool ChecksPerSecond()
        {
            if (_isDisposed) return false;
            SetLastUpdatedDescription();
            return true;
        }

        /// <summary>
        /// The flag is set after the base release. The timer keeps its own schedule and only
        /// notices the flag on its following tick.
        /// </summary>
        public override void ReleaseUnmanagedResources()
        {
            base.ReleaseUnmanagedResources();
            _isDisposed = true;
        }

        /// <summary>
        /// Bound through RefreshCommand. In drill-down mode it does nothing; otherwise it awaits a
        /// server fetch while IsBusy is true. A call made while already busy returns without
        /// starting a second fetch.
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
        /// The sub-heading shows outside drill-down mode, and the bottom heading additionally needs
        /// available weather. Example: outside drill-down with weather unavailable, the sub-heading
        /// is visible and the bottom heading hidden.
        /// </summary>
        private void SetConditionsLayoutVisibility()
        {
            SubHeadingIsVisible = IsNotDrillDown;
            BottomHeadingIsVisible = IsNotDrillDown && IsWeatherAvailable;
        }

        /// <summary>
        /// Delegates to WeatherHelper for the item this dialog shows.
        /// </summary>
        public void SetupFlyability()
        {
            WeatherHelper.SetupFlyability(WeatherItem);
        }
    }
}
