/*
 * Turns one raw forecast point into the text, colours, images and percentages the weather dialogs
 * bind to, judged against the user's own units, limits and ignore flags. The constructor copies
 * those settings from the user. The setting properties then only store a change and raise their
 * own notification. Recalculate derives every display value in one pass: it maps each reading to a
 * band through SafetyIndexHelper, turns the band into a percentage, colour and image, multiplies
 * the percentages not ignored into the overall index, and finally raises a single all-properties
 * notification. The Set*Description methods refresh one limit's text on their own while a slider
 * moves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Alvoro.Constants;
using Alvoro.Helpers;
using Alvoro.Models;
using Xamarin.Forms;

namespace Alvoro.DataObjects
{
    /// <summary>
    /// A forecast point as the weather dialogs show it: the raw readings plus the user's display units, safety limits
    /// and ignore flags, and the descriptions, safety indices and colours worked out from them. Changing a unit, limit
    /// or flag changes nothing shown until Recalculate (or the matching Set*Description) runs.
    /// </summary>
    public class WeatherDataPointExtended : WeatherDataPoint, INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// Unit codes index these label tables directly, so a code must lie inside its table or the
        /// lookup throws IndexOutOfRangeException. Code 0 has an empty label. In the speed table,
        /// code 1 is labelled m/s and code 3 km/h, which is why those numbers appear as source
        /// units in the conversion calls below.
        /// </summary>
        private static readonly string[] _speedUnitDescriptions = { "", "m/s", "ft/s", "km/h", "mph", "kn", "Bft", "cm/s" };
        private static readonly string[] _altitudeUnitDescriptions = { "", "m", "ft" };
        /// <summary>
        /// Codes 7 and 8 both carry the label km; DistanceText tells them apart only by giving them
        /// one and two fixed decimals.
        /// </summary>
        private static readonly string[] _distanceUnitDescriptions = { "", "km", "m", "mi", "nmi", "ft", "yd", "km", "km" };
        private static readonly string[] _pressureUnitDescriptions = { "", "mbar", "bar", "Pa", "kPa", "Torr", "psi", "hPa", "inHg" };
        private static readonly string[] _temperatureUnitDescriptions = { "", "°C", "°F", "K", "°R", "°De", "°N", "°Ré", "°Rø" };
        /// <summary>
        /// Sixteen points 22.5° apart, clockwise from north, in the order the bearing arithmetic in
        /// Recalculate indexes them.
        /// </summary>
        private static readonly string[] _compassPoints = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };

        /// <summary>
        /// Supplies the instance LimitBand used for the higher-is-worse readings; the
        /// lower-is-worse readings use the static ReverseLimitBand instead.
        /// </summary>
        private readonly SafetyIndexHelper _safetyIndexHelper = new SafetyIndexHelper();

        /// <summary>
        /// Unit codes used to index the label tables and passed to the conversion helpers; they
        /// change only through the matching properties.
        /// </summary>
        private short _altitudeUnit;
        private short _pressureUnit;
        private short _temperatureUnit;
        private short _visibilityUnit;
        private short _windSpeedUnit;
        private bool _twentyFourHourClock;
        private int _overallSafetyGreenLimitPerc;
        /// <summary>
        /// Limit values kept in fixed units (%, km/h, °C, metres), so changing a display unit never
        /// shifts a limit.
        /// </summary>
        private int _overallSafetyRedLimitPerc;
        private int _windSpeedGreenLimitKmh;
        private int _windSpeedAmberLimitKmh;
        private int _gustDifferentialGreenLimitPerc;
        private int _gustDifferentialAmberLimitPerc;
        private int _temperatureMinimumCelsius;
        private int _temperatureMaximumCelsius;
        private int _dewPointSafeDifferentialCelsius;
        private int _dewPointMinDifferentialCelsius;
        private int _precipitationProbabilityGreenLimitPerc;
        private int _precipitationProbabilityAmberLimitPerc;
        private int _visibilitySafeMetres;
        private int _visibilityMinMetres;
        /// <summary>
        /// When set, the matching index is still worked out and shown but is left out of the
        /// overall product.
        /// </summary>
        private bool _ignoreSafetyIndex;
        private bool _ignoreWindSpeedIndex;
        private bool _ignoreGustSpeedIndex;
        private bool _ignoreTemperatureIndex;
        private bool _ignoreDewPointIndex;
        private bool _ignorePrecipitationIndex;
        private bool _ignorePrecipitationProbabilityIndex;
        private bool _ignoreSunIndex;
        private bool _ignoreVisibilityIndex;
        private bool _ignoreUvIndex;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes the units, clock, limits and ignore flags from the user's settings; a setting the user has not made
        /// takes the app's default.
        /// </summary>
        public WeatherDataPointExtended(LoginUser loginUser)
        {
            // An unset unit becomes 0, whose label in every table is empty.
            _windSpeedUnit = loginUser.SpeedUnit.GetValueOrDefault();
            _altitudeUnit = loginUser.AltitudeUnit.GetValueOrDefault();
            _visibilityUnit = loginUser.VisibilityUnit.GetValueOrDefault();
            _temperatureUnit = loginUser.TemperatureUnit.GetValueOrDefault();
            _pressureUnit = loginUser.PressureUnit.GetValueOrDefault();
            // The clock defaults to twelve-hour when the user has not chosen.
            _twentyFourHourClock = loginUser.TwentyFourHourClock ?? false;

            // Each limit falls back on its CommonConstants default when the user has not set it.
            _overallSafetyGreenLimitPerc = loginUser.OverallWeatherSafetyGreenLimitPerc ?? CommonConstants.DefaultOverallSafetyGreenLimitPerc;
            _overallSafetyRedLimitPerc = loginUser.OverallWeatherSafetyRedLimitPerc ?? CommonConstants.DefaultOverallSafetyRedLimitPerc;
            _windSpeedGreenLimitKmh = loginUser.WeatherWindSpeedGreenLimitKmh ?? CommonConstants.DefaultWindSpeedGreenLimitKmh;
            _windSpeedAmberLimitKmh = loginUser.WeatherWindSpeedAmberLimitKmh ?? CommonConstants.DefaultWindSpeedAmberLimitKmh;
            _gustDifferentialGreenLimitPerc = loginUser.WeatherGustDifferentialGreenLimitPerc ?? CommonConstants.DefaultGustDifferentialGreenLimitPerc;
            _gustDifferentialAmberLimitPerc = loginUser.WeatherGustDifferentialAmberLimitPerc ?? CommonConstants.DefaultGustDifferentialAmberLimitPerc;
            _temperatureMinimumCelsius = loginUser.WeatherTemperatureMinimumCelsius ?? CommonConstants.DefaultMinimumFlyableTemperatureCelsius;
            _temperatureMaximumCelsius = loginUser.WeatherTemperatureMaximumCelsius ?? CommonConstants.DefaultMaximumFlyableTemperatureCelsius;
            _dewPointSafeDifferentialCelsius = loginUser.WeatherDewPointSafeDifferentialCelsius ?? CommonConstants.DefaultDewPointSafeDifferentialCelsius;
            _dewPointMinDifferentialCelsius = loginUser.WeatherDewPointMinDifferentialCelsius ?? CommonConstants.DefaultDewPointMinDifferentialCelsius;
            _precipitationProbabilityGreenLimitPerc = loginUser.WeatherPrecipitationProbabilityGreenLimitPerc ?? CommonConstants.DefaultPrecipitationProbabilityGreenLimitPerc;
            _precipitationProbabilityAmberLimitPerc = loginUser.WeatherPrecipitationProbabilityAmberLimitPerc ?? CommonConstants.DefaultPrecipitationProbabilityAmberLimitPerc;
            _visibilitySafeMetres = loginUser.WeatherVisibilitySafeMetres ?? CommonConstants.DefaultVisibilitySafeMetres;
            _visibilityMinMetres = loginUser.WeatherVisibilityMinMetres ?? CommonConstants.DefaultVisibilityMinMetres;

            // Unset flags follow the new user's defaults: only the overall and wind indices count.
            _ignoreSafetyIndex = loginUser.IgnoreWeatherSafetyIndex ?? false;
            _ignoreWindSpeedIndex = loginUser.IgnoreWeatherWindSpeedIndex ?? false;
            _ignoreGustSpeedIndex = loginUser.IgnoreWeatherGustSafetyIndex ?? true;
            _ignoreTemperatureIndex = loginUser.IgnoreWeatherTemperatureSafetyIndex ?? true;
            _ignoreDewPointIndex = loginUser.IgnoreWeatherDewPointSafetyIndex ?? true;
            _ignorePrecipitationIndex = loginUser.IgnoreWeatherPrecipitationSafetyIndex ?? true;
            _ignorePrecipitationProbabilityIndex = loginUser.IgnoreWeatherPrecipitationProbabilityIndex ?? true;
            _ignoreSunIndex = loginUser.IgnoreWeatherSunSafetyIndex ?? true;
            _ignoreVisibilityIndex = loginUser.IgnoreWeatherVisibilitySafetyIndex ?? true;
            _ignoreUvIndex = loginUser.IgnoreWeatherUvSafetyIndex ?? true;
        }

        #endregion

        #region Settings

        /// <summary>
        /// Display units, as codes of Alvoro.Enumerations.UnitEnumerations (VisibilityUnit uses Distance).
        /// </summary>
        public short WindSpeedUnit { get => _windSpeedUnit; set => SetField(ref _windSpeedUnit, value); }

        /// <summary>
        /// Like every setting property, SetField raises a notification only for the setting itself;
        /// the derived text stays as it was until Recalculate runs.
        /// </summary>
        public short AltitudeUnit { get => _altitudeUnit; set => SetField(ref _altitudeUnit, value); }

        public short VisibilityUnit { get => _visibilityUnit; set => SetField(ref _visibilityUnit, value); }

        public short TemperatureUnit { get => _temperatureUnit; set => SetField(ref _temperatureUnit, value); }

        public short PressureUnit { get => _pressureUnit; set => SetField(ref _pressureUnit, value); }

        public bool TwentyFourHourClock { get => _twentyFourHourClock; set => SetField(ref _twentyFourHourClock, value); }

        /// <summary>
        /// Safety limits: overall, gust and precipitation-probability limits in %, wind in km/h, temperature and
        /// dew-point differential in °C, visibility in metres, whatever the display units.
        /// </summary>
        public int OverallSafetyGreenLimitPerc { get => _overallSafetyGreenLimitPerc; set => SetField(ref _overallSafetyGreenLimitPerc, value); }

        public int OverallSafetyRedLimitPerc { get => _overallSafetyRedLimitPerc; set => SetField(ref _overallSafetyRedLimitPerc, value); }

        public int WindSpeedGreenLimitKmh { get => _windSpeedGreenLimitKmh; set => SetField(ref _windSpeedGreenLimitKmh, value); }

        public int WindSpeedAmberLimitKmh { get => _windSpeedAmberLimitKmh; set => SetField(ref _windSpeedAmberLimitKmh, value); }

        public int GustDifferentialGreenLimitPerc { get => _gustDifferentialGreenLimitPerc; set => SetField(ref _gustDifferentialGreenLimitPerc, value); }

        public int GustDifferentialAmberLimitPerc { get => _gustDifferentialAmberLimitPerc; set => SetField(ref _gustDifferentialAmberLimitPerc, value); }

        public int TemperatureMinimumCelsius { get => _temperatureMinimumCelsius; set => SetField(ref _temperatureMinimumCelsius, value); }

        public int TemperatureMaximumCelsius { get => _temperatureMaximumCelsius; set => SetField(ref _temperatureMaximumCelsius, value); }

        public int DewPointSafeDifferentialCelsius { get => _dewPointSafeDifferentialCelsius; set => SetField(ref _dewPointSafeDifferentialCelsius, value); }

        public int DewPointMinDifferentialCelsius { get => _dewPointMinDifferentialCelsius; set => SetField(ref _dewPointMinDifferentialCelsius, value); }

        public int PrecipitationProbabilityGreenLimitPerc { get => _precipitationProbabilityGreenLimitPerc; set => SetField(ref _precipitationProbabilityGreenLimitPerc, value); }

        public int PrecipitationProbabilityAmberLimitPerc { get => _precipitationProbabilityAmberLimitPerc; set => SetField(ref _precipitationProbabilityAmberLimitPerc, value); }

        public int VisibilitySafeMetres { get => _visibilitySafeMetres; set => SetField(ref _visibilitySafeMetres, value); }

        public int VisibilityMinMetres { get => _visibilityMinMetres; set => SetField(ref _visibilityMinMetres, value); }

        /// <summary>
        /// An ignored index still shows its own value but leaves the overall index; ignoring the overall index makes
        /// it 100%.
        /// </summary>
        public bool IgnoreSafetyIndex { get => _ignoreSafetyIndex; set => SetField(ref _ignoreSafetyIndex, value); }

        public bool IgnoreWindSpeedIndex { get => _ignoreWindSpeedIndex; set => SetField(ref _ignoreWindSpeedIndex, value); }

        public bool IgnoreGustSpeedIndex { get => _ignoreGustSpeedIndex; set => SetField(ref _ignoreGustSpeedIndex, value); }

        public bool IgnoreTemperatureIndex { get => _ignoreTemperatureIndex; set => SetField(ref _ignoreTemperatureIndex, value); }

        public bool IgnoreDewPointIndex { get => _ignoreDewPointIndex; set => SetField(ref _ignoreDewPointIndex, value); }

        public bool IgnorePrecipitationIndex { get => _ignorePrecipitationIndex; set => SetField(ref _ignorePrecipitationIndex, value); }

        public bool IgnorePrecipitationProbabilityIndex { get => _ignorePrecipitationProbabilityIndex; set => SetField(ref _ignorePrecipitationProbabilityIndex, value); }

        public bool IgnoreSunIndex { get => _ignoreSunIndex; set => SetField(ref _ignoreSunIndex, value); }

        public bool IgnoreVisibilityIndex { get => _ignoreVisibilityIndex; set => SetField(ref _ignoreVisibilityIndex, value); }

        public bool IgnoreUvIndex { get => _ignoreUvIndex; set => SetField(ref _ignoreUvIndex, value); }

        /// <summary>
        /// The ranges the limit sliders offer.
        /// </summary>
        public int MinimumWindSpeedLimitKmh => ClientConstants.DefaultMinimumWindSpeedLimitKmh;

        /// <summary>
        /// Read-only ranges for the sliders, taken from ClientConstants on each read and never
        /// stored per point.
        /// </summary>
        public int MaximumWindSpeedLimitKmh => ClientConstants.DefaultMaximumWindSpeedLimitKmh;

        public int MinimumTemperatureLimitCelsius => ClientConstants.DefaultMinimumTemperatureLimitCelsius;

        public int MaximumTemperatureLimitCelsius => ClientConstants.DefaultMaximumTemperatureLimitCelsius;

        public int MinimumDewPointDifferentialTemperatureLimitCelsius => ClientConstants.DefaultMinimumDewPointDifferentialTemperatureLimitCelsius;

        public int MaximumDewPointDifferentialTemperatureLimitCelsius => ClientConstants.DefaultMaximumDewPointDifferentialTemperatureLimitCelsius;

        #endregion

        #region Worked-out Values

        /// <summary>
        /// Time, units and readings as text in the display units.
        /// </summary>
        public string DayShortDescription { get; private set; }
        /// <summary>
        /// Set through ClockTime: only the hour on a twelve-hour clock, the full 24-hour time
        /// otherwise.
        /// </summary>
        public string HourShortDescription { get; private set; }
        /// <summary>
        /// Worked out with zero-minute margins, unlike the sun index, which uses 10- and 20-minute
        /// margins.
        /// </summary>
        public bool IsDaylightHours { get; private set; }
        public string WindSpeedUnitDescription { get; private set; }
        public string AltitudeUnitDescription { get; private set; }
        public string DistanceUnitDescription { get; private set; }
        public string PressureUnitDescription { get; private set; }
        public string TemperatureUnitDescription { get; private set; }
        public string TemperatureDescription { get; private set; }
        public string LowHighTemperatureDescription { get; private set; }
        public string DewPointDescription { get; private set; }
        public string HumidityDescription { get; private set; }
        public string PressureDescription { get; private set; }
        public string VisibilityDescription { get; private set; }
        public string CloudCoverDescription { get; private set; }
        public string OzoneDescription { get; private set; }
        public string UVIndexDescription { get; private set; }
        public string WindSpeedDescription { get; private set; }
        /// <summary>
        /// The wind number carries no unit and the gust carries it, giving for example "12 - 20
        /// km/h".
        /// </summary>
        public string WindAndGustSpeedDescription { get; private set; }
        public string WindDirectionAndBearingDescription { get; private set; }
        /// <summary>
        /// Built from the compass point, e.g. "windNNW.png", so one image per point must exist.
        /// </summary>
        public string WindDirectionImage { get; private set; }
        public string WeatherImage { get; private set; }
        public string SunDescription { get; private set; }

        /// <summary>
        /// Temperature less dew point, in °C.
        /// </summary>
        public double DewPointVariance { get; private set; }
        /// <summary>
        /// Converted as a difference, so an offset unit such as °F does not add its zero offset.
        /// </summary>
        public string DewPointVarianceDescription { get; private set; }

        /// <summary>
        /// How far the gust exceeds the wind, in % of the wind (0 in calm air).
        /// </summary>
        public double GustVariancePerc { get; private set; }
        public string GustSpeedVarianceDescription { get; private set; }

        /// <summary>
        /// The estimated cloud base in metres: 125 m for each °C between temperature and dew point.
        /// </summary>
        public double CloudBase { get; private set; }
        public string CloudBaseDescription { get; private set; }

        /// <summary>
        /// The probability as 0 to 100, so it can be compared directly with the % limits.
        /// </summary>
        public float PrecipitationProbabilityActualPercentage { get; private set; }
        public string PrecipitationProbabilityActualPercentageDescription { get; private set; }
        public string PrecipitationProbabilityDescription { get; private set; }

        /// <summary>
        /// Each safety index as "95%", its colour and image by band, and a sentence saying why.
        /// </summary>
        public string WindSpeedPercDescription { get; private set; }
        public string WindSpeedColor { get; private set; }
        public string WindSpeedImage { get; private set; }
        public string WindSpeedIndexLongDescription { get; private set; }
        public string GustSpeedPercDescription { get; private set; }
        public string WindGustSpeedColor { get; private set; }
        public string WindGustSpeedImage { get; private set; }
        public string GustSpeedIndexLongDescription { get; private set; }
        public string WindGustSpeedDifferentialLongDescription { get; private set; }
        public string TemperaturePercDescription { get; private set; }
        public string TemperatureColor { get; private set; }
        public string TemperatureImage { get; private set; }
        public string TemperatureIndexLongDescription { get; private set; }
        public string DewPointPercDescription { get; private set; }
        public string DewPointColor { get; private set; }
        public string DewPointImage { get; private set; }
        public string DewPointIndexLongDescription { get; private set; }
        public string DewPointDifferentialLongDescription { get; private set; }
        public string PrecipitationPercDescription { get; private set; }
        public string PrecipitationColor { get; private set; }
        public string PrecipitationImage { get; private set; }
        public string PrecipitationProbabilityPercDescription { get; private set; }
        public string PrecipitationProbabilityColor { get; private set; }
        public string PrecipitationProbabilityImage { get; private set; }
        public string PrecipitationProbabilityIndexLongDescription { get; private set; }
        public string SunPercDescription { get; private set; }
        public string SunColor { get; private set; }
        public string SunIndexLongDescription { get; private set; }
        public string VisibilityPercDescription { get; private set; }
        public string VisibilityColor { get; private set; }
        public string VisibilityImage { get; private set; }
        public string VisibilityIndexLongDescription { get; private set; }
        public string UVPercDescription { get; private set; }
        public string UVIndexColor { get; private set; }
        public string UVIndexImage { get; private set; }
        public string UvIndexLongDescription { get; private set; }
        public string UvIndexRecommendation { get; private set; }

        /// <summary>
        /// The overall index: the product of the indices not ignored, banded against the overall limits.
        /// </summary>
        public double SafetyIndexPerc { get; private set; }
        /// <summary>
        /// Together these four show the overall index as text, colour and image, plus a SAFE, RISKY
        /// or UNSAFE headline.
        /// </summary>
        public string SafetyIndexDescription { get; private set; }
        public string SafetyIndexColor { get; private set; }
        public string SafetyIndexImage { get; private set; }
        public string SafetyLongDescription { get; private set; }

        /// <summary>
        /// The limits as text in the display units, set by the matching Set*Description method.
        /// </summary>
        public string OverallSafetyGreenLimitDescription { get; private set; }
        public string OverallSafetyRedLimitDescription { get; private set; }
        public string WindSpeedGreenLimitDescription { get; private set; }
        public string WindSpeedAmberLimitDescription { get; private set; }
        public string GustDifferentialGreenLimitDescription { get; private set; }
        public string GustDifferentialAmberLimitDescription { get; private set; }
        public string TemperatureMinimumDescription { get; private set; }
        public string TemperatureMaximumDescription { get; private set; }
        public string DewPointSafeDifferentialDescription { get; private set; }
        public string DewPointMinDifferentialDescription { get; private set; }
        public string PrecipitationProbabilityGreenLimitPercDescription { get; private set; }
        public string PrecipitationProbabilityAmberLimitPercDescription { get; private set; }
        public string VisibilitySafeDescription { get; private set; }
        public string VisibilityMinDescription { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised by SetField, by the Set*Description methods and, with an empty name, at the end
        /// of Recalculate.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Methods

        /// <summary>
        /// Works out every description, index and colour from the readings, units, limits and flags, then tells
        /// bindings that all of them changed.
        /// </summary>
        public void Recalculate()
        {
            // DateTimeOffset.DateTime keeps the clock time as written at the forecast's own
            // offset. The day text, hour text, daylight check and sun index all use this value.
            var time = Time.DateTime;
            DayShortDescription = DateTimeHelper.DateTimeToDayOnly(time);
            HourShortDescription = ClockTime(time, true);
            IsDaylightHours = DateTimeHelper.IsDaylightHours(SunriseTime, SunsetTime, time, 0, 0);

            // Every label is looked up before any text that includes it is built; SpeedText,
            // TemperatureText and the others read these properties.
            WindSpeedUnitDescription = _speedUnitDescriptions[WindSpeedUnit];
            AltitudeUnitDescription = _altitudeUnitDescriptions[AltitudeUnit];
            DistanceUnitDescription = _distanceUnitDescriptions[VisibilityUnit];
            PressureUnitDescription = _pressureUnitDescriptions[PressureUnit];
            TemperatureUnitDescription = _temperatureUnitDescriptions[TemperatureUnit];

            TemperatureDescription = TemperatureText(Temperature);
            LowHighTemperatureDescription = TemperatureText(ApparentLowTemperature) + " - " + TemperatureText(ApparentHighTemperature);
            DewPointDescription = TemperatureText(DewPoint);
            // Humidity arrives as a fraction, so 0.65 becomes "65%".
            HumidityDescription = Percent(Humidity * 100);
            // Pressure arrives in mbar and is converted into the display pressure unit with at
            // most two decimals.
            PressureDescription = Number(UnitConversionHelper.PressureConversion(Pressure, PressureUnit), "##0.##") + " " + PressureUnitDescription;
            VisibilityDescription = DistanceText(Visibility, 1);
            CloudCoverDescription = Percent(CloudCover * 100);
            OzoneDescription = Number(Ozone, "##0") + " DU";
            UVIndexDescription = Number(UVIndex, "##0");
            WindSpeedDescription = SpeedText(WindSpeed, 1);
            WindAndGustSpeedDescription = Number(UnitConversionHelper.SpeedConversion(WindSpeed, WindSpeedUnit), "##0") + " - " + SpeedText(WindGust, 1);
            // Normalises the bearing to 0–359 even when it is negative, divides by 22.5, rounds,
            // and wraps 16 back to 0. Example: -30 becomes 330, 330 / 22.5 = 14.67 rounds to 15,
            // giving "NNW"; 350 gives 15.56, which rounds to 16 and wraps to "N". Integer bearings
            // never fall exactly halfway between two points, so the rounding mode does not matter.
            var compassPoint = _compassPoints[(int)Math.Round(((WindBearing % 360) + 360) % 360 / 22.5) % 16];
            WindDirectionAndBearingDescription = compassPoint + " " + WindBearing.ToString(CultureInfo.InvariantCulture) + "°";
            WindDirectionImage = "wind" + compassPoint + ".png";
            // An empty or null icon gives no image at all rather than ".png".
            WeatherImage = string.IsNullOrEmpty(Icon) ? null : Icon + ".png";
            // Both times must be known; if either is missing, neither is shown.
            SunDescription = SunriseTime.HasValue && SunsetTime.HasValue
                ? "Sunrise " + ClockTime(SunriseTime.Value.DateTime, false) + ", sunset " + ClockTime(SunsetTime.Value.DateTime, false)
                : "Sunrise and sunset unknown";

            // Kept in °C so it can be compared directly with the dew-point limits.
            DewPointVariance = Temperature - DewPoint;
            DewPointVarianceDescription = TemperatureDifferenceText(DewPointVariance);
            // Calm or negative wind gives 0% rather than a division by zero. Example: wind 5 m/s
            // and gust 7 m/s give (1.4 - 1) × 100 = 40%. A gust below the wind gives a negative
            // figure.
            GustVariancePerc = WindSpeed > 0 ? (WindGust / WindSpeed - 1) * 100 : 0;
            GustSpeedVarianceDescription = Percent(GustVariancePerc);
            // Example: 15 °C with a dew point of 7 °C gives a variance of 8 and a base of 1000 m.
            // A dew point above the temperature gives a negative base.
            CloudBase = DewPointVariance * 125;
            // Source unit code 1 is metres in the altitude table.
            CloudBaseDescription = Number(UnitConversionHelper.AltitudeConversion(CloudBase, 1, AltitudeUnit), "##0") + " " + AltitudeUnitDescription;
            // Example: 0.35 becomes 35, which is shown as "35% chance of rain" when the type is
            // "rain".
            PrecipitationProbabilityActualPercentage = PrecipitationProbability * 100;
            PrecipitationProbabilityActualPercentageDescription = Percent(PrecipitationProbabilityActualPercentage);
            PrecipitationProbabilityDescription = PrecipitationProbabilityActualPercentageDescription + " chance of " +
                                                  (string.IsNullOrEmpty(PrecipitationType) || PrecipitationType == "None" ? "precipitation" : PrecipitationType.ToLowerInvariant());

            // Each entry holds the index name, its ignore flag and its percentage. The order of
            // addition is the order in which names appear after "check" in SafetyLongDescription.
            var indices = new List<Tuple<string, bool, double>>();

            // Wind: at or below the SAFE (green) limit 100%, up to the MAX (amber) limit 95%, above it 0%.
            double windKmh = UnitConversionHelper.SpeedConversion(WindSpeed, 3);
            // The amber limit is passed before the green one.
            var band = _safetyIndexHelper.LimitBand(windKmh, WindSpeedAmberLimitKmh, WindSpeedGreenLimitKmh);
            double perc = BandPerc(band, 95);
            WindSpeedPercDescription = Percent(perc);
            WindSpeedColor = BandColor(band);
            WindSpeedImage = BandImage(band);
            WindSpeedIndexLongDescription = "Wind of " + WindSpeedDescription + " is " + LimitPhrase(band, "SAFE", "MAX") + ": " + WindSpeedPercDescription;
            indices.Add(Tuple.Create("wind", IgnoreWindSpeedIndex, perc));

            // Gust: how far the gust exceeds the wind; always 100% while wind and gust stay below 10 km/h.
            double gustKmh = UnitConversionHelper.SpeedConversion(WindGust, 3);
            // Both speeds must be under the threshold to skip the differential; a single gust
            // above it brings the differential into play even in otherwise light wind.
            band = windKmh < ClientConstants.WindSpeedsInKmhBelowWhichGustIndexIsIgnored && gustKmh < ClientConstants.WindSpeedsInKmhBelowWhichGustIndexIsIgnored
                ? LimitIndication.WithinLimit
                : _safetyIndexHelper.LimitBand(GustVariancePerc, GustDifferentialAmberLimitPerc, GustDifferentialGreenLimitPerc);
            // A marginal gust band scores 80%, lower than the 95% used for wind.
            perc = BandPerc(band, 80);
            GustSpeedPercDescription = Percent(perc);
            WindGustSpeedColor = BandColor(band);
            WindGustSpeedImage = BandImage(band);
            WindGustSpeedDifferentialLongDescription = "Gusts of " + SpeedText(WindGust, 1) + " are " + GustSpeedVarianceDescription + " above the wind speed";
            GustSpeedIndexLongDescription = "A gust differential of " + GustSpeedVarianceDescription + " is " + LimitPhrase(band, "SAFE", "MAX") + ": " + GustSpeedPercDescription;
            indices.Add(Tuple.Create("gusts", IgnoreGustSpeedIndex, perc));

            // Temperature: 100% from the MIN to the MAX setting, 95% outside.
            band = Temperature >= TemperatureMinimumCelsius && Temperature <= TemperatureMaximumCelsius ? LimitIndication.WithinLimit : LimitIndication.Marginal;
            perc = BandPerc(band, 95);
            TemperaturePercDescription = Percent(perc);
            TemperatureColor = BandColor(band);
            TemperatureImage = BandImage(band);
            TemperatureIndexLongDescription = "A temperature of " + TemperatureDescription + " is " +
                                              (band == LimitIndication.WithinLimit ? "within" : "outside") + " the MIN and MAX settings: " + TemperaturePercDescription;
            indices.Add(Tuple.Create("temperature", IgnoreTemperatureIndex, perc));

            // Dew point: a differential at or above the SAFE setting 100%, above the MIN setting 80%, else 0%.
            band = SafetyIndexHelper.ReverseLimitBand(DewPointVariance, DewPointMinDifferentialCelsius, DewPointSafeDifferentialCelsius);
            perc = BandPerc(band, 80);
            DewPointPercDescription = Percent(perc);
            DewPointColor = BandColor(band);
            DewPointImage = BandImage(band);
            DewPointDifferentialLongDescription = "The temperature is " + DewPointVarianceDescription + " above the dew point of " + DewPointDescription;
            DewPointIndexLongDescription = "A differential of " + DewPointVarianceDescription + " is " + ReverseLimitPhrase(band, "SAFE DIFFERENTIAL", "MIN DIFFERENTIAL") + ": " + DewPointPercDescription;
            indices.Add(Tuple.Create("dew point", IgnoreDewPointIndex, perc));

            // Precipitation: 100% with none expected or a chance at or below the SAFE setting, else 0%.
            band = PrecipitationType == "None" || PrecipitationProbabilityActualPercentage <= PrecipitationProbabilityGreenLimitPerc
                ? LimitIndication.WithinLimit
                : LimitIndication.OutOfLimit;
            perc = BandPerc(band, 0);
            PrecipitationPercDescription = Percent(perc);
            PrecipitationColor = BandColor(band);
            PrecipitationImage = BandImage(band);
            indices.Add(Tuple.Create("precipitation", IgnorePrecipitationIndex, perc));

            // Precipitation probability: at or below the SAFE setting 100%, up to the MAX setting 95%, above it 0%.
            band = _safetyIndexHelper.LimitBand(PrecipitationProbabilityActualPercentage, PrecipitationProbabilityAmberLimitPerc, PrecipitationProbabilityGreenLimitPerc);
            perc = BandPerc(band, 95);
            PrecipitationProbabilityPercDescription = Percent(perc);
            PrecipitationProbabilityColor = BandColor(band);
            PrecipitationProbabilityImage = BandImage(band);
            PrecipitationProbabilityIndexLongDescription = "A " + PrecipitationProbabilityActualPercentageDescription + " chance is " + LimitPhrase(band, "SAFE", "MAX") + ": " +
                                                           PrecipitationProbabilityPercDescription;
            indices.Add(Tuple.Create("precipitation probability", IgnorePrecipitationProbabilityIndex, perc));

            // Sun: 0% at night or within 10 minutes of sunset, 95% within 20 minutes, else 100%.
            var flyability = DateTimeHelper.Flyability(SunriseTime, SunsetTime, time, 10, 20);
            band = flyability == FlyabilityTime.NotFlyable ? LimitIndication.OutOfLimit : flyability == FlyabilityTime.Marginal ? LimitIndication.Marginal : LimitIndication.WithinLimit;
            perc = BandPerc(band, 95);
            SunPercDescription = Percent(perc);
            SunColor = BandColor(band);
            SunIndexLongDescription = band == LimitIndication.WithinLimit ? "There is enough daylight to fly: " + SunPercDescription
                : band == LimitIndication.Marginal ? "Less than 20 minutes of daylight left: " + SunPercDescription
                : "Less than 10 minutes of daylight left, or it is dark: " + SunPercDescription;
            indices.Add(Tuple.Create("sun", IgnoreSunIndex, perc));

            // Visibility: at or above the SAFE setting 100%, above the MIN setting 90%, else 0%.
            band = SafetyIndexHelper.ReverseLimitBand(Visibility * 1000, VisibilityMinMetres, VisibilitySafeMetres);
            perc = BandPerc(band, 90);
            VisibilityPercDescription = Percent(perc);
            VisibilityColor = BandColor(band);
            VisibilityImage = BandImage(band);
            VisibilityIndexLongDescription = "A visibility of " + VisibilityDescription + " is " + ReverseLimitPhrase(band, "SAFE", "MIN") + ": " + VisibilityPercDescription;
            indices.Add(Tuple.Create("visibility", IgnoreVisibilityIndex, perc));

            // UV: below 3 100%, up to 6 95%, above 6 0%.
            band = UVIndex < 3 ? LimitIndication.WithinLimit : UVIndex <= 6 ? LimitIndication.Marginal : LimitIndication.OutOfLimit;
            perc = BandPerc(band, 95);
            UVPercDescription = Percent(perc);
            UVIndexColor = BandColor(band);
            UVIndexImage = BandImage(band);
            UvIndexLongDescription = "A UV index of " + UVIndexDescription + " gives " + UVPercDescription;
            // The text bands are cut at 3, 6, 8 and 11, unlike the index bands, so a UV index of 6
            // scores 95% yet reads "High".
            UvIndexRecommendation = UVIndex < 3 ? "Low: no protection needed"
                : UVIndex < 6 ? "Moderate: wear a hat, sunglasses and sunscreen"
                : UVIndex < 8 ? "High: protection needed, seek shade around midday"
                : UVIndex < 11 ? "Very high: extra protection, avoid the midday sun"
                : "Extreme: avoid being outside around midday";
            indices.Add(Tuple.Create("UV", IgnoreUvIndex, perc));

            // Overall: the product of the indices not ignored.
            double overall = 100;
            var belowLimits = new List<string>();
            foreach (var index in indices)
            {
                if (index.Item2) continue;
                overall = overall * index.Item3 / 100;
                // Only indices that are counted and below 100% are named; ignored ones never
                // appear, however low they are.
                if (index.Item3 < 100) belowLimits.Add(index.Item1);
            }

            // The product is still worked out when the overall index is ignored, but it is
            // replaced by 100 and its names are dropped from the text.
            SafetyIndexPerc = IgnoreSafetyIndex ? 100 : overall;
            // The red limit is the lower setting and the green one the upper, as higher overall
            // percentages are safer.
            band = SafetyIndexHelper.ReverseLimitBand(SafetyIndexPerc, OverallSafetyRedLimitPerc, OverallSafetyGreenLimitPerc);
            SafetyIndexDescription = Percent(SafetyIndexPerc);
            SafetyIndexColor = BandColor(band);
            SafetyIndexImage = BandImage(band);
            // Produces, for example, "RISKY - check wind, dew point", or just "SAFE" when nothing
            // counted fell below 100%.
            SafetyLongDescription = (band == LimitIndication.WithinLimit ? "SAFE" : band == LimitIndication.Marginal ? "RISKY" : "UNSAFE") +
                                    (IgnoreSafetyIndex || belowLimits.Count == 0 ? "" : " - check " + string.Join(", ", belowLimits));

            // Refreshes the limit texts too, since a unit change alters how they read. Each call
            // raises its own notification before the catch-all one below.
            SetLimitDescriptions();
            // The worked-out properties have private setters that raise nothing; an empty name
            // tells bindings that every property changed, and without it the view would keep
            // showing old values.
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Each sets the text of one limit from its current value, as a slider moves, without recalculating.
        /// </summary>
        public void SetOverallSafetyGreenLimitDescription()
        {
            // Example: a green limit of 80 shows as "80%".
            OverallSafetyGreenLimitDescription = Percent(OverallSafetyGreenLimitPerc);
            NotifyPropertyChanged(nameof(OverallSafetyGreenLimitDescription));
        }

        public void SetOverallSafetyRedLimitDescription()
        {
            OverallSafetyRedLimitDescription = Percent(OverallSafetyRedLimitPerc);
            NotifyPropertyChanged(nameof(OverallSafetyRedLimitDescription));
        }

        public void SetWindSpeedGreenLimitDescription()
        {
            // The limit is held in km/h, so it is converted from unit code 3 into the display
            // speed unit.
            WindSpeedGreenLimitDescription = SpeedText(WindSpeedGreenLimitKmh, 3);
            NotifyPropertyChanged(nameof(WindSpeedGreenLimitDescription));
        }

        public void SetWindSpeedAmberLimitDescription()
        {
            WindSpeedAmberLimitDescription = SpeedText(WindSpeedAmberLimitKmh, 3);
            NotifyPropertyChanged(nameof(WindSpeedAmberLimitDescription));
        }

        public void SetGustDifferentialGreenLimitDescription()
        {
            GustDifferentialGreenLimitDescription = Percent(GustDifferentialGreenLimitPerc);
            NotifyPropertyChanged(nameof(GustDifferentialGreenLimitDescription));
        }

        public void SetGustDifferentialAmberLimitDescription()
        {
            GustDifferentialAmberLimitDescription = Percent(GustDifferentialAmberLimitPerc);
            NotifyPropertyChanged(nameof(GustDifferentialAmberLimitDescription));
        }

        public void SetTemperatureMinimumDescription()
        {
            TemperatureMinimumDescription = TemperatureText(TemperatureMinimumCelsius);
            NotifyPropertyChanged(nameof(TemperatureMinimumDescription));
        }

        public void SetTemperatureMaximumDescription()
        {
            TemperatureMaximumDescription = TemperatureText(TemperatureMaximumCelsius);
            NotifyPropertyChanged(nameof(TemperatureMaximumDescription));
        }

        public void SetDewPointSafeDifferentialDescription()
        {
            // Converted as a difference, so a 5 °C differential shows as 9°F rather than 41°F.
            DewPointSafeDifferentialDescription = TemperatureDifferenceText(DewPointSafeDifferentialCelsius);
            NotifyPropertyChanged(nameof(DewPointSafeDifferentialDescription));
        }

        public void SetDewPointMinDifferentialDescription()
        {
            DewPointMinDifferentialDescription = TemperatureDifferenceText(DewPointMinDifferentialCelsius);
            NotifyPropertyChanged(nameof(DewPointMinDifferentialDescription));
        }

        public void SetPrecipitationProbabilityGreenLimitPercDescription()
        {
            PrecipitationProbabilityGreenLimitPercDescription = Percent(PrecipitationProbabilityGreenLimitPerc);
            NotifyPropertyChanged(nameof(PrecipitationProbabilityGreenLimitPercDescription));
        }

        public void SetPrecipitationProbabilityAmberLimitPercDescription()
        {
            PrecipitationProbabilityAmberLimitPercDescription = Percent(PrecipitationProbabilityAmberLimitPerc);
            NotifyPropertyChanged(nameof(PrecipitationProbabilityAmberLimitPercDescription));
        }

        public void SetVisibilitySafeDescription()
        {
            // The limit is held in metres (distance code 2) and converted into the display
            // visibility unit.
            VisibilitySafeDescription = DistanceText(VisibilitySafeMetres, 2);
            NotifyPropertyChanged(nameof(VisibilitySafeDescription));
        }

        public void SetVisibilityMinDescription()
        {
            VisibilityMinDescription = DistanceText(VisibilityMinMetres, 2);
            NotifyPropertyChanged(nameof(VisibilityMinDescription));
        }

        /// <summary>
        /// Public so that other code can raise a change, including the empty name that refreshes
        /// everything.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each call refreshes one limit text and raises its own notification; the order does not
        /// matter, since no text depends on another.
        /// </summary>
        private void SetLimitDescriptions()
        {
            SetOverallSafetyGreenLimitDescription();
            SetOverallSafetyRedLimitDescription();
            SetWindSpeedGreenLimitDescription();
            SetWindSpeedAmberLimitDescription();
            SetGustDifferentialGreenLimitDescription();
            SetGustDifferentialAmberLimitDescription();
            SetTemperatureMinimumDescription();
            SetTemperatureMaximumDescription();
            SetDewPointSafeDifferentialDescription();
            SetDewPointMinDifferentialDescription();
            SetPrecipitationProbabilityGreenLimitPercDescription();
            SetPrecipitationProbabilityAmberLimitPercDescription();
            SetVisibilitySafeDescription();
            SetVisibilityMinDescription();
        }

        /// <summary>
        /// Compares with the type's default equality, so assigning an unchanged value raises
        /// nothing. CallerMemberName supplies the calling property's name for the event.
        /// </summary>
        private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Example: Marginal with 95 gives 95, WithinLimit always gives 100, and anything else
        /// gives 0.
        /// </summary>
        private static double BandPerc(LimitIndication band, int marginalPerc)
        {
            return band == LimitIndication.WithinLimit ? 100 : band == LimitIndication.Marginal ? marginalPerc : 0;
        }

        /// <summary>
        /// Looks the colour up in the running application's resources. With no current application
        /// the result is null, and a resource that is not a string also yields null.
        /// </summary>
        private static string BandColor(LimitIndication band)
        {
            var key = band == LimitIndication.WithinLimit ? "SafetyIndexPositiveColor" : band == LimitIndication.Marginal ? "SafetyIndexMarginalColor" : "SafetyIndexNegativeColor";
            return Application.Current?.Resources[key] as string;
        }

        /// <summary>
        /// PlatformHelper.IdiomImage picks between the small and large versions of each picture.
        /// </summary>
        private static string BandImage(LimitIndication band)
        {
            return band == LimitIndication.WithinLimit ? PlatformHelper.IdiomImage("thumbsUpSmall.png", "thumbsUpLarge.png")
                : band == LimitIndication.Marginal ? PlatformHelper.IdiomImage("handHorizontalSmall.png", "handHorizontalLarge.png")
                : PlatformHelper.IdiomImage("thumbsDownSmall.png", "thumbsDownLarge.png");
        }

        /// <summary>
        /// Used for higher-is-worse readings, where an out-of-limit band lies above the upper
        /// setting.
        /// </summary>
        private static string LimitPhrase(LimitIndication band, string lowerSetting, string upperSetting)
        {
            return band == LimitIndication.WithinLimit ? "within the " + lowerSetting + " setting"
                : band == LimitIndication.Marginal ? "between the " + lowerSetting + " and " + upperSetting + " settings"
                : "above the " + upperSetting + " setting";
        }

        /// <summary>
        /// The upper setting comes first here, matching readings where lower is worse, such as the
        /// dew-point differential and visibility.
        /// </summary>
        private static string ReverseLimitPhrase(LimitIndication band, string upperSetting, string lowerSetting)
        {
            return band == LimitIndication.WithinLimit ? "at or above the " + upperSetting + " setting"
                : band == LimitIndication.Marginal ? "between the " + lowerSetting + " and " + upperSetting + " settings"
                : "at or below the " + lowerSetting + " setting";
        }

        /// <summary>
        /// With the 24-hour clock the hourOnly choice is ignored and the full time is always
        /// returned.
        /// </summary>
        private string ClockTime(DateTime time, bool hourOnly)
        {
            if (TwentyFourHourClock) return DateTimeHelper.TwentyFourHourTime(time);
            return hourOnly ? DateTimeHelper.DateTimeTo12HourOnlyHour(time) : DateTimeHelper.DateTimeToTwelveHourTime(time);
        }

        /// <summary>
        /// fromUnit is the source speed code: 1 (m/s) for readings and 3 (km/h) for limits. The
        /// result is rounded to whole units, with a space before the label.
        /// </summary>
        private string SpeedText(double value, int fromUnit)
        {
            return Number(UnitConversionHelper.SpeedConversion(value, fromUnit, WindSpeedUnit), "##0") + " " + WindSpeedUnitDescription;
        }

        /// <summary>
        /// No space goes before the label. Example: 15 °C in °F becomes 59 and reads "59°F".
        /// </summary>
        private string TemperatureText(double celsius)
        {
            return Number(UnitConversionHelper.TemperatureConversion(celsius, TemperatureUnit), "##0") + TemperatureUnitDescription;
        }

        private string TemperatureDifferenceText(double celsius)
        {
            // Subtracting the converted 0 °C removes the unit's offset and keeps only its scale.
            // Example: a difference of 8 °C gives 46.4 - 32 = 14.4, which reads "14°F".
            return Number(UnitConversionHelper.TemperatureConversion(celsius, TemperatureUnit) - UnitConversionHelper.TemperatureConversion(0, TemperatureUnit), "##0") +
                   TemperatureUnitDescription;
        }

        private string DistanceText(double value, int fromUnit)
        {
            // "##0.#" shows 8.5 as "8.5" and 8 as "8", while codes 7 and 8 always show one and two
            // decimals, such as "8.0" and "8.00".
            var format = VisibilityUnit == 7 ? "0.0" : VisibilityUnit == 8 ? "0.00" : "##0.#";
            return Number(UnitConversionHelper.DistanceConversion(value, fromUnit, VisibilityUnit), format) + " " + _distanceUnitDescriptions[VisibilityUnit];
        }

        private static string Percent(double value)
        {
            // Rounds to a whole number, so 94.6 reads "95%".
            return Number(value, "##0") + "%";
        }

        private static string Number(double value, string format)
        {
            // Invariant culture keeps '.' as the decimal separator whatever the device's regional
            // settings.
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
