/*
 * A dialog view model that shows a weather item's safety-index settings across ten tab layouts and
 * writes any changed thresholds back to the signed-in user. Setting CurrentLayout repaints the ten
 * tab colour properties from two application colour resources, so the binding can highlight the
 * active tab. The constructor sets the title and heading and selects layout 0.
 * SaveUserSettingsIfNecessary compares the user's stored thresholds and ignore flags with those on
 * WeatherItem.DataPoint. Only if at least one differs does it copy all of them onto the user and
 * save it through the mobile client.
 */
using Alvoro.Models;
using GarveRen;
using GarveRen.DataObjects;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Alvoro.ViewModels {
    public class WeatherSafetyIndexSettingsDialogViewModel : DialogViewModelBase {
        /// <summary>
        /// The numeric values 0 to 9 match the case labels in SetCurrentLayout. Overall = 0
        /// highlights OverallColor, Wind = 1 highlights WindColor, and so on up to UvIndex = 9 for
        /// UvIndexColor.
        /// </summary>
        public enum LayoutType {
            Overall = 0,
            Wind,
            Gust,
            Temperature,
            DewPoint,
            Precipitation,
            PrecipitationProbability,
            Sun,
            Visibility,
            UvIndex
        }

        /// <summary>
        /// Stored as a short rather than as LayoutType. Only 0 to 9 select a tab, and any other
        /// value leaves every tab in the background colour.
        /// </summary>
        private short _currentLayout;
        private string _dewPointColor;
        private string _gustColor;
        private string _heading;
        private string _overallColor;
        private string _precipitationColor;
        private string _precipitationProbabilityColor;
        private string _sunColor;
        private string _temperatureColor;
        private string _uvIndexColor;
        private string _visibilityColor;
        /// <summary>
        /// Holds the DataPoint whose thresholds and ignore flags the dialog edits.
        /// SaveUserSettingsIfNecessary reads them from here.
        /// </summary>
        private WeatherItemExtended _weatherItem;
        private string _windColor;


        /// <summary>
        /// WeatherItem is assigned before CurrentLayout. Assigning CurrentLayout = 0 still runs
        /// SetCurrentLayout even though 0 is the field's default, because that setter has no
        /// equality check. That call reads Application.Current.Resources, so both colour keys must
        /// exist in the application resources when the dialog is created.
        /// </summary>
        public WeatherSafetyIndexSettingsDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem) : base(iocContainer) {
            // The title is the application title with a fixed suffix appended.
            Title = iocContainer.AppContextManager.AppTitle() + " - WEATHER";
            WeatherItem = weatherItem;
            CurrentLayout = 0;
            Heading = "THIS LOCATION";
        }



        /// <summary>
        /// Unlike the colour properties, this setter notifies and recomputes on every assignment,
        /// so assigning the current value again still repaints the tabs. The property-changed
        /// notification is raised before the colours are recomputed.
        /// </summary>
        public short CurrentLayout {
            get => _currentLayout;

            set {
                _currentLayout = value;
                NotifyPropertyChanged(nameof(CurrentLayout));
                SetCurrentLayout();
            }
        }

        /// <summary>
        /// Each colour setter raises a notification only when the string actually changes. When a
        /// new tab is selected, it is first set to the background colour and then to the selected
        /// colour. For an unselected tab that becomes selected, that is one notification. For a tab
        /// that stays selected, it is two: selected to background, then back. Tabs that stay
        /// unselected get none.
        /// </summary>
        public string DewPointColor {
            get => _dewPointColor;

            set {
                if(_dewPointColor != value) {
                    _dewPointColor = value;
                    NotifyPropertyChanged(nameof(DewPointColor));
                }
            }
        }

        public string GustColor {
            get => _gustColor;

            set {
                if(_gustColor!=value) {
                    _gustColor = value;
                    NotifyPropertyChanged(nameof(GustColor));
                }
            }
        }

        /// <summary>
        /// Unlike the colour properties, Heading notifies on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        public string Heading {
            get => _heading;

            set {
                _heading = value;
                NotifyPropertyChanged("Heading");
            }
        }

        public string OverallColor {
            get => _overallColor;

            set {
                if(_overallColor != value) {
                    _overallColor = value;
                    NotifyPropertyChanged(nameof(OverallColor));
                }
            }
        }

        public string PrecipitationColor {
            get => _precipitationColor;

            set {
                if(_precipitationColor != value) {
                    _precipitationColor = value;
                    NotifyPropertyChanged(nameof(PrecipitationColor));
                }
            }
        }

        public string PrecipitationProbabilityColor {
            get => _precipitationProbabilityColor;

            set {
                if(_precipitationProbabilityColor != value) {
                    _precipitationProbabilityColor = value;
                    NotifyPropertyChanged(nameof(PrecipitationProbabilityColor));
                }
            }
        }

        public string SunColor {
            get => _sunColor;

            set {
                if(_sunColor != value) {
                    _sunColor = value;
                    NotifyPropertyChanged(nameof(SunColor));
                }
            }
        }

        public string TemperatureColor {
            get => _temperatureColor;

            set {
                if(_temperatureColor != value) {
                    _temperatureColor = value;
                    NotifyPropertyChanged(nameof(TemperatureColor));
                }
            }
        }

        public string UvIndexColor {
            get => _uvIndexColor;

            set {
                if(_uvIndexColor != value) {
                    _uvIndexColor = value;
                    NotifyPropertyChanged(nameof(UvIndexColor));
                }
            }
        }

        public string VisibilityColor {
            get => _visibilityColor;

            set {
                if(_visibilityColor != value) {
                    _visibilityColor = value;
                    NotifyPropertyChanged(nameof(VisibilityColor));
                }
            }
        }

        /// <summary>
        /// This setter always notifies. Replacing WeatherItem changes which DataPoint the save
        /// method compares against.
        /// </summary>
        public WeatherItemExtended WeatherItem {
            get => _weatherItem;

            set {
                _weatherItem = value;
                NotifyPropertyChanged(nameof(WeatherItem));
            }
        }

        public string WindColor {
            get => _windColor;

            set {
                if(_windColor != value) {
                    _windColor = value;
                    NotifyPropertyChanged(nameof(WindColor));
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no current user. When a user exists, WeatherItem and its
        /// DataPoint must be non-null, because the comparison dereferences both. The condition
        /// checks 24 pairs: limits, minimums and maximums, plus the ignore flags for each index.
        /// For example, if the user's WeatherWindSpeedGreenLimitKmh is 20 and the data point's
        /// WindSpeedGreenLimitKmh is 25, the condition is true. All 24 fields are then copied and
        /// the user is saved once with 25. A new setting must be added to both the comparison and
        /// the copy block, or changes to it alone will neither trigger a save nor be stored.
        /// </summary>
        public async Task SaveUserSettingsIfNecessary() {
            if(CurrentUser != null) {
                if(CurrentUser.OverallWeatherSafetyGreenLimitPerc != WeatherItem.DataPoint.OverallSafetyGreenLimitPerc
                    || CurrentUser.OverallWeatherSafetyRedLimitPerc != WeatherItem.DataPoint.OverallSafetyRedLimitPerc
                    || CurrentUser.IgnoreWeatherSafetyIndex != WeatherItem.DataPoint.IgnoreSafetyIndex
                    || CurrentUser.WeatherGustDifferentialGreenLimitPerc != WeatherItem.DataPoint.GustDifferentialGreenLimitPerc
                    || CurrentUser.WeatherGustDifferentialAmberLimitPerc != WeatherItem.DataPoint.GustDifferentialAmberLimitPerc
                    || CurrentUser.IgnoreWeatherGustSafetyIndex != WeatherItem.DataPoint.IgnoreGustSpeedIndex
                    || CurrentUser.WeatherWindSpeedGreenLimitKmh != WeatherItem.DataPoint.WindSpeedGreenLimitKmh
                    || CurrentUser.WeatherWindSpeedAmberLimitKmh != WeatherItem.DataPoint.WindSpeedAmberLimitKmh
                    || CurrentUser.IgnoreWeatherWindSpeedIndex != WeatherItem.DataPoint.IgnoreWindSpeedIndex
                    || CurrentUser.WeatherTemperatureMinimumCelsius != WeatherItem.DataPoint.TemperatureMinimumCelsius
                    || CurrentUser.WeatherTemperatureMaximumCelsius != WeatherItem.DataPoint.TemperatureMaximumCelsius
                    || CurrentUser.IgnoreWeatherTemperatureSafetyIndex != WeatherItem.DataPoint.IgnoreTemperatureIndex
                    || CurrentUser.WeatherDewPointSafeDifferentialCelsius != WeatherItem.DataPoint.DewPointSafeDifferentialCelsius
                    || CurrentUser.WeatherDewPointMinDifferentialCelsius != WeatherItem.DataPoint.DewPointMinDifferentialCelsius
                    || CurrentUser.IgnoreWeatherDewPointSafetyIndex != WeatherItem.DataPoint.IgnoreDewPointIndex
                    || CurrentUser.IgnoreWeatherPrecipitationSafetyIndex != WeatherItem.DataPoint.IgnorePrecipitationIndex
                    || CurrentUser.WeatherPrecipitationProbabilityGreenLimitPerc != WeatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc
                    || CurrentUser.WeatherPrecipitationProbabilityAmberLimitPerc != WeatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc
                    || CurrentUser.IgnoreWeatherPrecipitationProbabilityIndex != WeatherItem.DataPoint.IgnorePrecipitationProbabilityIndex
                    || CurrentUser.IgnoreWeatherSunSafetyIndex != WeatherItem.DataPoint.IgnoreSunIndex
                    || CurrentUser.IgnoreWeatherUvSafetyIndex != WeatherItem.DataPoint.IgnoreUvIndex
                    || CurrentUser.WeatherVisibilitySafeMetres != WeatherItem.DataPoint.VisibilitySafeMetres
                    || CurrentUser.WeatherVisibilityMinMetres != WeatherItem.DataPoint.VisibilityMinMetres
                    || CurrentUser.IgnoreWeatherVisibilitySafetyIndex != WeatherItem.DataPoint.IgnoreVisibilityIndex
                ) {

                    // This block copies the same 24 fields the condition compares, only in a
                    // different order. Order does not matter here, since each assignment is
                    // independent.
                    CurrentUser.IgnoreWeatherSafetyIndex = WeatherItem.DataPoint.IgnoreSafetyIndex;
                    CurrentUser.OverallWeatherSafetyGreenLimitPerc = WeatherItem.DataPoint.OverallSafetyGreenLimitPerc;
                    CurrentUser.OverallWeatherSafetyRedLimitPerc = WeatherItem.DataPoint.OverallSafetyRedLimitPerc;
                    CurrentUser.IgnoreWeatherWindSpeedIndex = WeatherItem.DataPoint.IgnoreWindSpeedIndex;
                    CurrentUser.WeatherWindSpeedGreenLimitKmh = WeatherItem.DataPoint.WindSpeedGreenLimitKmh;
                    CurrentUser.WeatherWindSpeedAmberLimitKmh = WeatherItem.DataPoint.WindSpeedAmberLimitKmh;
                    CurrentUser.IgnoreWeatherGustSafetyIndex = WeatherItem.DataPoint.IgnoreGustSpeedIndex;
                    CurrentUser.WeatherGustDifferentialGreenLimitPerc = WeatherItem.DataPoint.GustDifferentialGreenLimitPerc;
                    CurrentUser.WeatherGustDifferentialAmberLimitPerc = WeatherItem.DataPoint.GustDifferentialAmberLimitPerc;
                    CurrentUser.IgnoreWeatherTemperatureSafetyIndex = WeatherItem.DataPoint.IgnoreTemperatureIndex;
                    CurrentUser.WeatherTemperatureMinimumCelsius = WeatherItem.DataPoint.TemperatureMinimumCelsius;
                    CurrentUser.WeatherTemperatureMaximumCelsius = WeatherItem.DataPoint.TemperatureMaximumCelsius;
                    CurrentUser.IgnoreWeatherDewPointSafetyIndex = WeatherItem.DataPoint.IgnoreDewPointIndex;
                    CurrentUser.WeatherDewPointSafeDifferentialCelsius = WeatherItem.DataPoint.DewPointSafeDifferentialCelsius;
                    CurrentUser.WeatherDewPointMinDifferentialCelsius = WeatherItem.DataPoint.DewPointMinDifferentialCelsius;
                    CurrentUser.IgnoreWeatherPrecipitationSafetyIndex = WeatherItem.DataPoint.IgnorePrecipitationIndex;
                    CurrentUser.IgnoreWeatherUvSafetyIndex = WeatherItem.DataPoint.IgnoreUvIndex;
                    CurrentUser.IgnoreWeatherPrecipitationProbabilityIndex = WeatherItem.DataPoint.IgnorePrecipitationProbabilityIndex;
                    CurrentUser.WeatherPrecipitationProbabilityGreenLimitPerc = WeatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc;
                    CurrentUser.WeatherPrecipitationProbabilityAmberLimitPerc = WeatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc;
                    CurrentUser.IgnoreWeatherSunSafetyIndex = WeatherItem.DataPoint.IgnoreSunIndex;
                    CurrentUser.IgnoreWeatherVisibilitySafetyIndex = WeatherItem.DataPoint.IgnoreVisibilityIndex;
                    CurrentUser.WeatherVisibilitySafeMetres = WeatherItem.DataPoint.VisibilitySafeMetres;
                    CurrentUser.WeatherVisibilityMinMetres = WeatherItem.DataPoint.VisibilityMinMetres;

                    // The save is awaited, so a failure surfaces to the caller. The in-memory
                    // CurrentUser has already been updated by then, so it keeps the new values
                    // even if the save throws.
                    await IocContainer.AlvoroMobileClient.SaveAsync(CurrentUser);
                }

            }
        }

        /// <summary>
        /// Works in two passes. The first sets all ten tabs to the MenuBarBackgroundColor resource.
        /// The second sets the one tab matching CurrentLayout to MenuBarSelectedColor. Without the
        /// first pass, a previously selected tab would stay highlighted. Each value is the resource
        /// object's ToString result, so the colour properties hold text rather than colour objects.
        /// </summary>
        private void SetCurrentLayout() {
            OverallColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            WindColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            GustColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            TemperatureColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            DewPointColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            PrecipitationColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            PrecipitationProbabilityColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            SunColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            VisibilityColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            UvIndexColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();

            // The switch matches on the short value directly rather than on LayoutType.
            // CurrentLayout = 3, for example, highlights only TemperatureColor. A value outside 0
            // to 9 matches no case and leaves all ten tabs in the background colour.
            switch (CurrentLayout) {
                case 0: OverallColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                case 1: WindColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                case 2: GustColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                case 3: TemperatureColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                case 4: DewPointColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                case 5: PrecipitationColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                case 6: PrecipitationProbabilityColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                case 7: SunColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                // Case 8 highlights visibility and case 9 highlights UV index, following
                // LayoutType.Visibility = 8 and LayoutType.UvIndex = 9.
                case 8: VisibilityColor= Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
                case 9: UvIndexColor = Application.Current.Resources["MenuBarSelectedColor"].ToString(); break;
            }
        }
    }
}
