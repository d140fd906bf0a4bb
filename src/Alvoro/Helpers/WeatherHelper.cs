/*
 * Keeps a weather item's three levels of data points in step: the master DataPoint, the
 * DailyForecast list and the hourly points grouped under WeatherDayHours. The copy methods build
 * an item from a fetched WeatherItem. They drop days before today, recalculate each new point and
 * then fill the Flyability colour grid by reflection. The setter methods push one group of
 * settings (a unit, the clock format, or a safety index's limits and ignore flag) to every point
 * at all three levels. The limit setters only assign fields, so derived values change only when
 * Recalculate runs; the Reset methods and the unit setters can trigger it through their bool
 * argument.
 */
using System;
using System.Reflection;
using Alvoro.Constants;
using Alvoro.DataObjects;
using Alvoro.Models;
using GarveRen.DataObjects;

namespace Alvoro.Helpers
{
    /// <summary>
    /// Holds no state of its own: every method mutates the item passed in, so callers share state
    /// only through those item objects.
    /// </summary>
    public static class WeatherHelper
    {
        /// <summary>
        /// Treats weatherItem.DataPoint as the master. Its threshold and ignore settings for every
        /// safety index are copied onto each daily and hourly point, and then every point, master
        /// included, is recalculated. Unit codes and the clock format are not copied here; those
        /// have their own setters further down.
        /// </summary>
        public static void CopySafetySettingsFromMasterAndRecalculateAll(WeatherItemExtended weatherItem)
        {
            // Daily points receive the same settings list as the hourly loop below. A setting
            // added to one loop and not the other would leave the two levels scoring against
            // different limits.
            foreach (var weatherDataPointExtended in weatherItem.DailyForecast)
            {
                // Overall safety band: green and red limits in percent, plus the flag that
                // switches the combined index off.
                weatherDataPointExtended.OverallSafetyGreenLimitPerc = weatherItem.DataPoint.OverallSafetyGreenLimitPerc;
                weatherDataPointExtended.OverallSafetyRedLimitPerc = weatherItem.DataPoint.OverallSafetyRedLimitPerc;
                weatherDataPointExtended.IgnoreSafetyIndex = weatherItem.DataPoint.IgnoreSafetyIndex;

                // Precipitation carries only an ignore flag, with no limits to copy.
                weatherDataPointExtended.IgnorePrecipitationIndex = weatherItem.DataPoint.IgnorePrecipitationIndex;

                weatherDataPointExtended.WindSpeedGreenLimitKmh = weatherItem.DataPoint.WindSpeedGreenLimitKmh;
                weatherDataPointExtended.WindSpeedAmberLimitKmh = weatherItem.DataPoint.WindSpeedAmberLimitKmh;
                weatherDataPointExtended.IgnoreWindSpeedIndex = weatherItem.DataPoint.IgnoreWindSpeedIndex;

                weatherDataPointExtended.GustDifferentialGreenLimitPerc = weatherItem.DataPoint.GustDifferentialGreenLimitPerc;
                weatherDataPointExtended.GustDifferentialAmberLimitPerc = weatherItem.DataPoint.GustDifferentialAmberLimitPerc;
                weatherDataPointExtended.IgnoreGustSpeedIndex = weatherItem.DataPoint.IgnoreGustSpeedIndex;

                weatherDataPointExtended.TemperatureMinimumCelsius = weatherItem.DataPoint.TemperatureMinimumCelsius;
                weatherDataPointExtended.TemperatureMaximumCelsius = weatherItem.DataPoint.TemperatureMaximumCelsius;
                weatherDataPointExtended.IgnoreTemperatureIndex = weatherItem.DataPoint.IgnoreTemperatureIndex;

                weatherDataPointExtended.DewPointSafeDifferentialCelsius = weatherItem.DataPoint.DewPointSafeDifferentialCelsius;
                weatherDataPointExtended.DewPointMinDifferentialCelsius = weatherItem.DataPoint.DewPointMinDifferentialCelsius;
                weatherDataPointExtended.IgnoreDewPointIndex = weatherItem.DataPoint.IgnoreDewPointIndex;

                weatherDataPointExtended.PrecipitationProbabilityGreenLimitPerc = weatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc;
                weatherDataPointExtended.PrecipitationProbabilityAmberLimitPerc = weatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc;
                weatherDataPointExtended.IgnorePrecipitationProbabilityIndex = weatherItem.DataPoint.IgnorePrecipitationProbabilityIndex;

                // The sun index is copied as an ignore flag only, like precipitation and UV.
                weatherDataPointExtended.IgnoreSunIndex = weatherItem.DataPoint.IgnoreSunIndex;

                weatherDataPointExtended.VisibilitySafeMetres = weatherItem.DataPoint.VisibilitySafeMetres;
                weatherDataPointExtended.VisibilityMinMetres = weatherItem.DataPoint.VisibilityMinMetres;
                weatherDataPointExtended.IgnoreVisibilityIndex = weatherItem.DataPoint.IgnoreVisibilityIndex;

                weatherDataPointExtended.IgnoreUvIndex = weatherItem.DataPoint.IgnoreUvIndex;
            }

            // Hourly points sit one level deeper, grouped per day, so they need a nested loop.
            foreach (var weatherDayHoursExtended in weatherItem.WeatherDayHours)
            {
                foreach (var weatherDataPointExtended in weatherDayHoursExtended.HourlyDataPoints)
                {
                    weatherDataPointExtended.OverallSafetyGreenLimitPerc = weatherItem.DataPoint.OverallSafetyGreenLimitPerc;
                    weatherDataPointExtended.OverallSafetyRedLimitPerc = weatherItem.DataPoint.OverallSafetyRedLimitPerc;
                    weatherDataPointExtended.IgnoreSafetyIndex = weatherItem.DataPoint.IgnoreSafetyIndex;

                    weatherDataPointExtended.IgnorePrecipitationIndex = weatherItem.DataPoint.IgnorePrecipitationIndex;

                    weatherDataPointExtended.WindSpeedGreenLimitKmh = weatherItem.DataPoint.WindSpeedGreenLimitKmh;
                    weatherDataPointExtended.WindSpeedAmberLimitKmh = weatherItem.DataPoint.WindSpeedAmberLimitKmh;
                    weatherDataPointExtended.IgnoreWindSpeedIndex = weatherItem.DataPoint.IgnoreWindSpeedIndex;

                    weatherDataPointExtended.GustDifferentialGreenLimitPerc = weatherItem.DataPoint.GustDifferentialGreenLimitPerc;
                    weatherDataPointExtended.GustDifferentialAmberLimitPerc = weatherItem.DataPoint.GustDifferentialAmberLimitPerc;
                    weatherDataPointExtended.IgnoreGustSpeedIndex = weatherItem.DataPoint.IgnoreGustSpeedIndex;

                    weatherDataPointExtended.TemperatureMinimumCelsius = weatherItem.DataPoint.TemperatureMinimumCelsius;
                    weatherDataPointExtended.TemperatureMaximumCelsius = weatherItem.DataPoint.TemperatureMaximumCelsius;
                    weatherDataPointExtended.IgnoreTemperatureIndex = weatherItem.DataPoint.IgnoreTemperatureIndex;

                    weatherDataPointExtended.DewPointSafeDifferentialCelsius = weatherItem.DataPoint.DewPointSafeDifferentialCelsius;
                    weatherDataPointExtended.DewPointMinDifferentialCelsius = weatherItem.DataPoint.DewPointMinDifferentialCelsius;
                    weatherDataPointExtended.IgnoreDewPointIndex = weatherItem.DataPoint.IgnoreDewPointIndex;

                    weatherDataPointExtended.PrecipitationProbabilityGreenLimitPerc = weatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc;
                    weatherDataPointExtended.PrecipitationProbabilityAmberLimitPerc = weatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc;
                    weatherDataPointExtended.IgnorePrecipitationProbabilityIndex = weatherItem.DataPoint.IgnorePrecipitationProbabilityIndex;

                    weatherDataPointExtended.IgnoreSunIndex = weatherItem.DataPoint.IgnoreSunIndex;

                    weatherDataPointExtended.VisibilitySafeMetres = weatherItem.DataPoint.VisibilitySafeMetres;
                    weatherDataPointExtended.VisibilityMinMetres = weatherItem.DataPoint.VisibilityMinMetres;
                    weatherDataPointExtended.IgnoreVisibilityIndex = weatherItem.DataPoint.IgnoreVisibilityIndex;

                    weatherDataPointExtended.IgnoreUvIndex = weatherItem.DataPoint.IgnoreUvIndex;
                }
            }

            // Recalculation runs once, after all settings are copied, so each point computes its
            // results from the complete new set rather than a half-updated one.
            Recalculate(weatherItem);
        }

        /// <summary>
        /// Builds a new extended item for loginUser and fills only its master DataPoint from source
        /// by property copy; DailyForecast and WeatherDayHours are not touched here. The master is
        /// recalculated before returning, so its derived fields match the values just copied in.
        /// </summary>
        public static WeatherItemExtended CreateExtendedWeatherItem(WeatherDataPointExtended source, LoginUser loginUser)
        {
            var destination = new WeatherItemExtended(loginUser);
            ObjectHelper.CopyProperties(source, destination.DataPoint);
            destination.DataPoint.Recalculate();

            return destination;
        }

        /// <summary>
        /// Recomputes derived values for every point: master first, then each daily point, then
        /// each hourly point of each day. Call it after any Set...Limits method, since those only
        /// assign fields. Empty lists are fine; the loops just do nothing.
        /// </summary>
        public static void Recalculate(WeatherItemExtended weatherItem)
        {
            weatherItem.DataPoint.Recalculate();
            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
                weatherItem.DailyForecast[i].Recalculate();
            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].Recalculate();
        }

        /// <summary>
        /// Restores the dew-point safe and minimum differentials to the CommonConstants defaults
        /// and sets the dew-point ignore flag to true at all three levels. With recalculate false
        /// nothing is recomputed, which lets a caller reset several indexes and then call
        /// Recalculate once.
        /// </summary>
        public static void ResetDewPointSafetyIndexSettings(WeatherItemExtended weatherItem, bool recalculate)
        {
            SetDewPointDifferentialLimits(weatherItem, true, CommonConstants.DefaultDewPointSafeDifferentialCelsius, CommonConstants.DefaultDewPointMinDifferentialCelsius);
            if (recalculate) Recalculate(weatherItem);

        }

        /// <summary>
        /// Restores the default green and amber precipitation-probability percentages and sets that
        /// index's ignore flag to true. The full-item recalculation is optional.
        /// </summary>
        public static void ResetPrecipitationProbabilitySafetyIndexSettings(WeatherItemExtended weatherItem, bool recalculate)
        {
            SetPrecipitationProbabilityLimits(weatherItem, true, CommonConstants.DefaultPrecipitationProbabilityGreenLimitPerc, CommonConstants.DefaultPrecipitationProbabilityAmberLimitPerc);
            if (recalculate) Recalculate(weatherItem);
        }

        /// <summary>
        /// Restores the default flyable temperature window (minimum and maximum, Celsius) and sets
        /// the temperature ignore flag to true.
        /// </summary>
        public static void ResetTemperatureSafetyIndexSettings(WeatherItemExtended weatherItem, bool recalculate)
        {
            SetTemperatureSafetyLimits(weatherItem, true, CommonConstants.DefaultMinimumFlyableTemperatureCelsius, CommonConstants.DefaultMaximumFlyableTemperatureCelsius);
            if (recalculate) Recalculate(weatherItem);
        }

        /// <summary>
        /// Restores the default safe and minimum visibility distances in metres and sets the
        /// visibility ignore flag to true.
        /// </summary>
        public static void ResetVisibilitySafetyIndexSettings(WeatherItemExtended weatherItem, bool recalculate)
        {
            SetVisibilitySafetyLimits(weatherItem, true, CommonConstants.DefaultVisibilitySafeMetres, CommonConstants.DefaultVisibilityMinMetres);
            if (recalculate) Recalculate(weatherItem);
        }

        /// <summary>
        /// Restores the default gust-differential green and amber percentages and sets the gust
        /// ignore flag to true.
        /// </summary>
        public static void ResetWindGustSpeedSafetyIndexSettings(WeatherItemExtended weatherItem, bool recalculate)
        {
            SetGustDifferentialLimits(weatherItem, true, CommonConstants.DefaultGustDifferentialGreenLimitPerc, CommonConstants.DefaultGustDifferentialAmberLimitPerc);
            if (recalculate) Recalculate(weatherItem);
        }

        /// <summary>
        /// Restores the default wind-speed green and amber limits in km/h. The ignore flag is
        /// passed as false here, so after this reset the wind-speed index is marked not ignored. It
        /// goes through the private SetWindSpeedSafetyLimits.
        /// </summary>
        public static void ResetWindSpeedSafetyIndexSettings(WeatherItemExtended weatherItem, bool recalculate)
        {
            SetWindSpeedSafetyLimits(weatherItem, false, CommonConstants.DefaultWindSpeedGreenLimitKmh, CommonConstants.DefaultWindSpeedAmberLimitKmh);
            if (recalculate) Recalculate(weatherItem);
        }

        /// <summary>
        /// Sets the altitude unit code on every point at all three levels. With withRecalculate,
        /// each point is recalculated right after its unit changes. Without it, the code is stored
        /// but derived values stay as they were until a later Recalculate.
        /// </summary>
        public static void SetAltitudeUnit(WeatherItemExtended weatherItem, short altitudeUnit, bool withRecalculate)
        {
            weatherItem.DataPoint.AltitudeUnit = altitudeUnit;
            if (withRecalculate) weatherItem.DataPoint.Recalculate();
            // Each daily point is updated and, if requested, recalculated before the loop moves to
            // the next one.
            for (var h = 0; h < weatherItem.DailyForecast.Count; h++)
            {
                weatherItem.DailyForecast[h].AltitudeUnit = altitudeUnit;
                if (withRecalculate) weatherItem.DailyForecast[h].Recalculate();
            }

            for (var j = 0; j < weatherItem.WeatherDayHours.Count; j++)
                for (var k = 0; k < weatherItem.WeatherDayHours[j].HourlyDataPoints.Count; k++)
                {
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].AltitudeUnit = altitudeUnit;
                    if (withRecalculate) weatherItem.WeatherDayHours[j].HourlyDataPoints[k].Recalculate();
                }
        }

        /// <summary>
        /// Unlike the unit setters, this has no recalculate switch: every point is always
        /// recalculated right after its clock flag changes.
        /// </summary>
        public static void SetCurrentWeatherTwentyFourHourClock(WeatherItemExtended weatherItem, bool twentyFourHourClock)
        {
            weatherItem.DataPoint.TwentyFourHourClock = twentyFourHourClock;
            weatherItem.DataPoint.Recalculate();
            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
            {
                weatherItem.DailyForecast[i].TwentyFourHourClock = twentyFourHourClock;
                weatherItem.DailyForecast[i].Recalculate();
            }

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].TwentyFourHourClock = twentyFourHourClock;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].Recalculate();
                }
        }

        /// <summary>
        /// Writes the dew-point safe and minimum differentials (Celsius) and the ignore flag onto
        /// the master, daily and hourly points. It does not recalculate; results keep their old
        /// values until Recalculate runs, as ResetDewPointSafetyIndexSettings does when asked.
        /// </summary>
        public static void SetDewPointDifferentialLimits(WeatherItemExtended weatherItem, bool ignoreDewPointIndex, int dewPointSafeDifferentialCelsius, int dewPointMinDifferentialCelsius)
        {
            weatherItem.DataPoint.DewPointSafeDifferentialCelsius = dewPointSafeDifferentialCelsius;
            weatherItem.DataPoint.DewPointMinDifferentialCelsius = dewPointMinDifferentialCelsius;
            weatherItem.DataPoint.IgnoreDewPointIndex = ignoreDewPointIndex;
            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
            {
                weatherItem.DailyForecast[i].DewPointSafeDifferentialCelsius = dewPointSafeDifferentialCelsius;
                weatherItem.DailyForecast[i].DewPointMinDifferentialCelsius = dewPointMinDifferentialCelsius;
                weatherItem.DailyForecast[i].IgnoreDewPointIndex = ignoreDewPointIndex;
            }

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].DewPointSafeDifferentialCelsius = dewPointSafeDifferentialCelsius;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].DewPointMinDifferentialCelsius = dewPointMinDifferentialCelsius;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnoreDewPointIndex = ignoreDewPointIndex;
                }
        }

        /// <summary>
        /// Builds the extended item from a fetched WeatherItem. The master point is copied and
        /// recalculated. The daily and hourly lists are cleared and rebuilt from source, skipping
        /// anything dated before today's local date, and each new point is created for loginUser,
        /// filled by copy and recalculated. The Flyability grid is filled last from the hourly
        /// results.
        /// </summary>
        public static void SetExtendedWeatherItem(WeatherItem source, WeatherItemExtended destination, LoginUser loginUser)
        {
            ObjectHelper.CopyProperties(source.DataPoint, destination.DataPoint);
            destination.DataPoint.Recalculate();

            // Clearing first means a repeated call replaces the lists rather than appending to
            // them. The destination ends with exactly the source entries that pass the date
            // filter.
            destination.DailyForecast.Clear();
            for (var i = 0; i < source.DailyForecast.Count; i++)
            {
                // Compares dates only, against the local clock. A daily point timed 23:00 on the
                // day before today is dropped; one at 00:00 today is kept.
                if (source.DailyForecast[i].Time.DateTime.Date < DateTime.Now.Date) continue;
                // Each kept point is a new WeatherDataPointExtended bound to loginUser, not the
                // source's own point object.
                var item = new WeatherDataPointExtended(loginUser);
                ObjectHelper.CopyProperties(source.DailyForecast[i], item);
                item.Recalculate();
                destination.DailyForecast.Add(item);
            }

            destination.WeatherDayHours.Clear();
            for (var i = 0; i < source.WeatherDayHours.Count; i++)
            {
                // A whole day dated before today is skipped together with all of its hours.
                if (source.WeatherDayHours[i].Date.Date < DateTime.Now.Date) continue;
                // The new day container copies only Date; its hourly list is filled by the loop
                // below.
                var dayItem = new WeatherDayHoursExtended
                {
                    Date = source.WeatherDayHours[i].Date
                };
                for (var n = 0; n < source.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    // Keeps only hours whose day-of-year equals the day's own, so a point that
                    // spills into the next day is left out. For a day dated 14 March (day 73 in a
                    // non-leap year), an hour at 00:00 on 15 March (day 74) is skipped. Only
                    // DayOfYear is compared, not the year.
                    if (source.WeatherDayHours[i].HourlyDataPoints[n].Time.DateTime.DayOfYear != dayItem.Date.DayOfYear) continue;
                    var item = new WeatherDataPointExtended(loginUser);
                    ObjectHelper.CopyProperties(source.WeatherDayHours[i].HourlyDataPoints[n], item);
                    item.Recalculate();
                    dayItem.HourlyDataPoints.Add(item);
                }

                // The day is added even if every hour was filtered out, leaving its
                // HourlyDataPoints empty.
                destination.WeatherDayHours.Add(dayItem);
            }

            // Must run after every hourly point has been recalculated, because it reads each
            // point's SafetyIndexColor.
            SetupFlyability(destination);
        }

        /// <summary>
        /// Writes the gust-differential green and amber percentages and the gust ignore flag to all
        /// three levels. It assigns only and does not recalculate.
        /// </summary>
        public static void SetGustDifferentialLimits(WeatherItemExtended weatherItem, bool ignoreGustSpeedIndex, int gustDifferentialGreenLimitPerc, int gustDifferentialAmberLimitPerc)
        {
            weatherItem.DataPoint.GustDifferentialGreenLimitPerc = gustDifferentialGreenLimitPerc;
            weatherItem.DataPoint.GustDifferentialAmberLimitPerc = gustDifferentialAmberLimitPerc;
            weatherItem.DataPoint.IgnoreGustSpeedIndex = ignoreGustSpeedIndex;
            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
            {
                weatherItem.DailyForecast[i].GustDifferentialGreenLimitPerc = gustDifferentialGreenLimitPerc;
                weatherItem.DailyForecast[i].GustDifferentialAmberLimitPerc = gustDifferentialAmberLimitPerc;
                weatherItem.DailyForecast[i].IgnoreGustSpeedIndex = ignoreGustSpeedIndex;
            }

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].GustDifferentialGreenLimitPerc = gustDifferentialGreenLimitPerc;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].GustDifferentialAmberLimitPerc = gustDifferentialAmberLimitPerc;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnoreGustSpeedIndex = ignoreGustSpeedIndex;
                }
        }

        /// <summary>
        /// Writes the overall safety green and red percentages and the overall ignore flag to all
        /// three levels. Call Recalculate afterwards for the new band to take effect in derived
        /// values.
        /// </summary>
        public static void SetOverallSafetyLimits(WeatherItemExtended weatherItem, bool ignoreSafetyIndex, int overallSafetyGreenLimitPerc, int overallSafetyRedLimitPerc)
        {
            weatherItem.DataPoint.OverallSafetyGreenLimitPerc = overallSafetyGreenLimitPerc;
            weatherItem.DataPoint.OverallSafetyRedLimitPerc = overallSafetyRedLimitPerc;
            weatherItem.DataPoint.IgnoreSafetyIndex = ignoreSafetyIndex;

            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
            {
                weatherItem.DailyForecast[i].OverallSafetyGreenLimitPerc = overallSafetyGreenLimitPerc;
                weatherItem.DailyForecast[i].OverallSafetyRedLimitPerc = overallSafetyRedLimitPerc;
                weatherItem.DailyForecast[i].IgnoreSafetyIndex = ignoreSafetyIndex;
            }

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].OverallSafetyGreenLimitPerc = overallSafetyGreenLimitPerc;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].OverallSafetyRedLimitPerc = overallSafetyRedLimitPerc;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnoreSafetyIndex = ignoreSafetyIndex;
                }
        }

        /// <summary>
        /// Precipitation has only an ignore flag, so this sets that flag everywhere. There are no
        /// limits, and there is no recalculation.
        /// </summary>
        public static void SetPrecipitationLimits(WeatherItemExtended weatherItem, bool ignorePrecipitationIndex)
        {
            weatherItem.DataPoint.IgnorePrecipitationIndex = ignorePrecipitationIndex;

            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
                weatherItem.DailyForecast[i].IgnorePrecipitationIndex = ignorePrecipitationIndex;

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnorePrecipitationIndex = ignorePrecipitationIndex;
        }

        /// <summary>
        /// Writes the precipitation-probability green and amber percentages and the ignore flag to
        /// all three levels. It assigns only.
        /// </summary>
        public static void SetPrecipitationProbabilityLimits(WeatherItemExtended weatherItem, bool ignorePrecipitationProbabilityIndex, int precipitationProbabilityGreenLimitPerc, int precipitationProbabilityAmberLimitPerc)
        {
            weatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc = precipitationProbabilityGreenLimitPerc;
            weatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc = precipitationProbabilityAmberLimitPerc;
            weatherItem.DataPoint.IgnorePrecipitationProbabilityIndex = ignorePrecipitationProbabilityIndex;
            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
            {
                weatherItem.DailyForecast[i].PrecipitationProbabilityGreenLimitPerc = precipitationProbabilityGreenLimitPerc;
                weatherItem.DailyForecast[i].PrecipitationProbabilityAmberLimitPerc = precipitationProbabilityAmberLimitPerc;
                weatherItem.DailyForecast[i].IgnorePrecipitationProbabilityIndex = ignorePrecipitationProbabilityIndex;
            }

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].PrecipitationProbabilityGreenLimitPerc = precipitationProbabilityGreenLimitPerc;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].PrecipitationProbabilityAmberLimitPerc = precipitationProbabilityAmberLimitPerc;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnorePrecipitationProbabilityIndex = ignorePrecipitationProbabilityIndex;
                }
        }

        /// <summary>
        /// Sets the pressure unit code everywhere. This works like SetAltitudeUnit, with optional
        /// per-point recalculation.
        /// </summary>
        public static void SetPressureUnit(WeatherItemExtended weatherItem, short pressureUnit, bool withRecalculate)
        {
            weatherItem.DataPoint.PressureUnit = pressureUnit;
            if (withRecalculate) weatherItem.DataPoint.Recalculate();
            for (var h = 0; h < weatherItem.DailyForecast.Count; h++)
            {
                weatherItem.DailyForecast[h].PressureUnit = pressureUnit;
                if (withRecalculate) weatherItem.DailyForecast[h].Recalculate();
            }

            for (var j = 0; j < weatherItem.WeatherDayHours.Count; j++)
                for (var k = 0; k < weatherItem.WeatherDayHours[j].HourlyDataPoints.Count; k++)
                {
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].PressureUnit = pressureUnit;
                    if (withRecalculate) weatherItem.WeatherDayHours[j].HourlyDataPoints[k].Recalculate();
                }
        }

        /// <summary>
        /// Sets the sun ignore flag on every point. There are no limits and no recalculation.
        /// </summary>
        public static void SetSunSafetyLimits(WeatherItemExtended weatherItem, bool ignoreSunIndex)
        {
            weatherItem.DataPoint.IgnoreSunIndex = ignoreSunIndex;

            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
                weatherItem.DailyForecast[i].IgnoreSunIndex = ignoreSunIndex;

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnoreSunIndex = ignoreSunIndex;
        }

        /// <summary>
        /// Writes the flyable temperature minimum and maximum (Celsius) and the ignore flag to all
        /// three levels. It assigns only.
        /// </summary>
        public static void SetTemperatureSafetyLimits(WeatherItemExtended weatherItem, bool ignoreTemperatureIndex, int temperatureMinimumCelsius, int temperatureMaximumCelsius)
        {
            weatherItem.DataPoint.TemperatureMinimumCelsius = temperatureMinimumCelsius;
            weatherItem.DataPoint.TemperatureMaximumCelsius = temperatureMaximumCelsius;
            weatherItem.DataPoint.IgnoreTemperatureIndex = ignoreTemperatureIndex;
            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
            {
                weatherItem.DailyForecast[i].TemperatureMinimumCelsius = temperatureMinimumCelsius;
                weatherItem.DailyForecast[i].TemperatureMaximumCelsius = temperatureMaximumCelsius;
                weatherItem.DailyForecast[i].IgnoreTemperatureIndex = ignoreTemperatureIndex;
            }

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].TemperatureMinimumCelsius = temperatureMinimumCelsius;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].TemperatureMaximumCelsius = temperatureMaximumCelsius;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnoreTemperatureIndex = ignoreTemperatureIndex;
                }
        }

        /// <summary>
        /// Sets the temperature unit code everywhere, with optional per-point recalculation. This
        /// is the same pattern as the other single-unit setters.
        /// </summary>
        public static void SetTemperatureUnit(WeatherItemExtended weatherItem, short temperatureUnit, bool withRecalculate)
        {
            weatherItem.DataPoint.TemperatureUnit = temperatureUnit;
            if (withRecalculate) weatherItem.DataPoint.Recalculate();
            for (var h = 0; h < weatherItem.DailyForecast.Count; h++)
            {
                weatherItem.DailyForecast[h].TemperatureUnit = temperatureUnit;
                if (withRecalculate) weatherItem.DailyForecast[h].Recalculate();
            }

            for (var j = 0; j < weatherItem.WeatherDayHours.Count; j++)
                for (var k = 0; k < weatherItem.WeatherDayHours[j].HourlyDataPoints.Count; k++)
                {
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].TemperatureUnit = temperatureUnit;
                    if (withRecalculate) weatherItem.WeatherDayHours[j].HourlyDataPoints[k].Recalculate();
                }
        }

        /// <summary>
        /// Sets all five unit codes together. When withRecalculate is true, each point is
        /// recalculated once, after all five are in place. Calling the five single-unit setters
        /// instead would recalculate every point five times, with the earlier passes running on a
        /// mix of old and new units.
        /// </summary>
        public static void SetUnitSettings(WeatherItemExtended weatherItem, short speedUnit, short altitudeUnit, short visibilityUnit, short temperatureUnit, short pressureUnit, bool withRecalculate)
        {
            weatherItem.DataPoint.WindSpeedUnit = speedUnit;
            weatherItem.DataPoint.AltitudeUnit = altitudeUnit;
            weatherItem.DataPoint.VisibilityUnit = visibilityUnit;
            weatherItem.DataPoint.TemperatureUnit = temperatureUnit;
            weatherItem.DataPoint.PressureUnit = pressureUnit;
            if (withRecalculate) weatherItem.DataPoint.Recalculate();
            for (var h = 0; h < weatherItem.DailyForecast.Count; h++)
            {
                weatherItem.DailyForecast[h].WindSpeedUnit = speedUnit;
                weatherItem.DailyForecast[h].AltitudeUnit = altitudeUnit;
                weatherItem.DailyForecast[h].VisibilityUnit = visibilityUnit;
                weatherItem.DailyForecast[h].TemperatureUnit = temperatureUnit;
                weatherItem.DailyForecast[h].PressureUnit = pressureUnit;
                if (withRecalculate) weatherItem.DailyForecast[h].Recalculate();
            }

            for (var j = 0; j < weatherItem.WeatherDayHours.Count; j++)
                for (var k = 0; k < weatherItem.WeatherDayHours[j].HourlyDataPoints.Count; k++)
                {
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].WindSpeedUnit = speedUnit;
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].AltitudeUnit = altitudeUnit;
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].VisibilityUnit = visibilityUnit;
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].TemperatureUnit = temperatureUnit;
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].PressureUnit = pressureUnit;
                    if (withRecalculate) weatherItem.WeatherDayHours[j].HourlyDataPoints[k].Recalculate();
                }
        }

        /// <summary>
        /// Fills the Flyability object's per-day and per-hour properties by building their names as
        /// strings and setting them through reflection. Days are taken in list order, numbered from
        /// 1, and at most seven are used. For each day the short description is stored upper-cased.
        /// Each hourly point from 06:00 to 18:00 has its SafetyIndexColor written to the matching
        /// hour slot.
        /// </summary>
        public static void SetupFlyability(WeatherItemExtended weatherItem)
        {
            string sourceProperty;
            PropertyInfo piSource;
            var count = 1;
            foreach (var weatherDayHoursExtended in weatherItem.WeatherDayHours)
            {
                // For the first day this yields "Day1ShortDescription". If Flyability has no
                // property with the built name, GetProperty returns null and the SetValue call
                // throws NullReferenceException. The properties Flyability declares therefore
                // bound the days and hours this can handle.
                sourceProperty = "Day" + count.ToString().Trim() + "ShortDescription";
                piSource = weatherItem.Flyability.GetType().GetProperty(sourceProperty);
                // Upper-casing uses the invariant culture, so the stored text does not vary with
                // the current culture.
                piSource.SetValue(weatherItem.Flyability, weatherDayHoursExtended.DayShortDescription.ToUpperInvariant(), null);

                foreach (var weatherDataPointExtended in weatherDayHoursExtended.HourlyDataPoints)
                {

                    // Keeps hours 6 through 18 inclusive, skipping anything before 06:00 or after
                    // 18:00. Only the hour is checked, so a point at 18:30 still counts.
                    if (weatherDataPointExtended.Time.Hour < 6 || weatherDataPointExtended.Time.Hour > 18) continue;

                    // Hour slots are numbered from 1 by subtracting 5. On the first day, 06:00
                    // maps to "Day1_Hour1_Color" and 18:00 to "Day1_Hour13_Color", giving thirteen
                    // slots per day. Two points in the same hour write the same slot, and the
                    // later one wins.
                    sourceProperty = "Day" + count.ToString().Trim() + "_Hour" + (weatherDataPointExtended.Time.Hour - 5).ToString().Trim() + "_Color";

                    piSource = weatherItem.Flyability.GetType().GetProperty(sourceProperty);
                    piSource.SetValue(weatherItem.Flyability, weatherDataPointExtended.SafetyIndexColor, null);
                }

                // After the seventh day, count becomes 8 and the loop stops, so days beyond the
                // seventh never reach Flyability. With fewer days, the remaining slots keep
                // whatever values they already had.
                count = count + 1;
                if(count > 7) break;
            }

        }

        /// <summary>
        /// Sets the UV ignore flag on every point. There are no limits and no recalculation.
        /// </summary>
        public static void SetUvIndexSafetyLimits(WeatherItemExtended weatherItem, bool ignoreUvIndex)
        {
            weatherItem.DataPoint.IgnoreUvIndex = ignoreUvIndex;

            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
                weatherItem.DailyForecast[i].IgnoreUvIndex = ignoreUvIndex;

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnoreUvIndex = ignoreUvIndex;
        }

        /// <summary>
        /// Writes the safe and minimum visibility distances in metres and the ignore flag to all
        /// three levels. It assigns only.
        /// </summary>
        public static void SetVisibilitySafetyLimits(WeatherItemExtended weatherItem, bool ignoreVisibilityIndex, int visibilitySafeMetres, int visibilityMinMetres)
        {
            weatherItem.DataPoint.VisibilitySafeMetres = visibilitySafeMetres;
            weatherItem.DataPoint.VisibilityMinMetres = visibilityMinMetres;
            weatherItem.DataPoint.IgnoreVisibilityIndex = ignoreVisibilityIndex;

            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
            {
                weatherItem.DailyForecast[i].VisibilitySafeMetres = visibilitySafeMetres;
                weatherItem.DailyForecast[i].VisibilityMinMetres = visibilityMinMetres;
                weatherItem.DailyForecast[i].IgnoreVisibilityIndex = ignoreVisibilityIndex;
            }

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].VisibilitySafeMetres = visibilitySafeMetres;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].VisibilityMinMetres = visibilityMinMetres;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnoreVisibilityIndex = ignoreVisibilityIndex;
                }
        }

        /// <summary>
        /// Sets the visibility unit code everywhere, with optional per-point recalculation.
        /// </summary>
        public static void SetVisibilityUnit(WeatherItemExtended weatherItem, short visibilityUnit, bool withRecalculate)
        {
            weatherItem.DataPoint.VisibilityUnit = visibilityUnit;
            if (withRecalculate) weatherItem.DataPoint.Recalculate();
            for (var h = 0; h < weatherItem.DailyForecast.Count; h++)
            {
                weatherItem.DailyForecast[h].VisibilityUnit = visibilityUnit;
                if (withRecalculate) weatherItem.DailyForecast[h].Recalculate();
            }

            for (var j = 0; j < weatherItem.WeatherDayHours.Count; j++)
                for (var k = 0; k < weatherItem.WeatherDayHours[j].HourlyDataPoints.Count; k++)
                {
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].VisibilityUnit = visibilityUnit;
                    if (withRecalculate) weatherItem.WeatherDayHours[j].HourlyDataPoints[k].Recalculate();
                }
        }

        /// <summary>
        /// Plain-model counterpart of SetExtendedWeatherItem. It copies the same way and applies
        /// the same filters for past days and for hours outside each day, but into WeatherItem
        /// objects. There is no Recalculate, no login user and no Flyability step.
        /// </summary>
        public static void SetWeatherItem(WeatherItem source, WeatherItem destination)
        {
            ObjectHelper.CopyProperties(source.DataPoint, destination.DataPoint);

            destination.DailyForecast.Clear();
            for (var i = 0; i < source.DailyForecast.Count; i++)
            {
                if (source.DailyForecast[i].Time.DateTime.Date < DateTime.Now.Date) continue;
                // A new WeatherDataPoint is created for each kept entry, so the destination list
                // holds fresh point objects rather than the source's.
                var item = new WeatherDataPoint();
                ObjectHelper.CopyProperties(source.DailyForecast[i], item);
                destination.DailyForecast.Add(item);
            }

            destination.WeatherDayHours.Clear();
            for (var i = 0; i < source.WeatherDayHours.Count; i++)
            {
                if (source.WeatherDayHours[i].Date.Date < DateTime.Now.Date) continue;
                var dayItem = new WeatherDayHours
                {
                    Date = source.WeatherDayHours[i].Date
                };
                for (var n = 0; n < source.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    if (source.WeatherDayHours[i].HourlyDataPoints[n].Time.DateTime.DayOfYear != dayItem.Date.DayOfYear) continue;
                    var item = new WeatherDataPoint();
                    ObjectHelper.CopyProperties(source.WeatherDayHours[i].HourlyDataPoints[n], item);
                    dayItem.HourlyDataPoints.Add(item);
                }
                destination.WeatherDayHours.Add(dayItem);
            }
        }


        /// <summary>
        /// Sets the wind-speed unit code everywhere, with optional per-point recalculation.
        /// </summary>
        public static void SetWindSpeedUnit(WeatherItemExtended weatherItem, short speedUnit, bool withRecalculate)
        {
            weatherItem.DataPoint.WindSpeedUnit = speedUnit;
            if (withRecalculate) weatherItem.DataPoint.Recalculate();
            for (var h = 0; h < weatherItem.DailyForecast.Count; h++)
            {
                weatherItem.DailyForecast[h].WindSpeedUnit = speedUnit;
                if (withRecalculate) weatherItem.DailyForecast[h].Recalculate();
            }

            for (var j = 0; j < weatherItem.WeatherDayHours.Count; j++)
                for (var k = 0; k < weatherItem.WeatherDayHours[j].HourlyDataPoints.Count; k++)
                {
                    weatherItem.WeatherDayHours[j].HourlyDataPoints[k].WindSpeedUnit = speedUnit;
                    if (withRecalculate) weatherItem.WeatherDayHours[j].HourlyDataPoints[k].Recalculate();
                }
        }

        /// <summary>
        /// Private wind-speed counterpart of the public limit setters; within this class only
        /// ResetWindSpeedSafetyIndexSettings calls it. It assigns the green and amber km/h limits
        /// and the ignore flag at all three levels without recalculating.
        /// </summary>
        private static void SetWindSpeedSafetyLimits(WeatherItemExtended weatherItem, bool ignoreWindSpeedIndex, int windSpeedGreenLimitKmh, int windSpeedAmberLimitKmh)
        {
            weatherItem.DataPoint.WindSpeedGreenLimitKmh = windSpeedGreenLimitKmh;
            weatherItem.DataPoint.WindSpeedAmberLimitKmh = windSpeedAmberLimitKmh;
            weatherItem.DataPoint.IgnoreWindSpeedIndex = ignoreWindSpeedIndex;

            for (var i = 0; i < weatherItem.DailyForecast.Count; i++)
            {
                weatherItem.DailyForecast[i].WindSpeedGreenLimitKmh = windSpeedGreenLimitKmh;
                weatherItem.DailyForecast[i].WindSpeedAmberLimitKmh = windSpeedAmberLimitKmh;
                weatherItem.DailyForecast[i].IgnoreWindSpeedIndex = ignoreWindSpeedIndex;
            }

            for (var i = 0; i < weatherItem.WeatherDayHours.Count; i++)
                for (var n = 0; n < weatherItem.WeatherDayHours[i].HourlyDataPoints.Count; n++)
                {
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].WindSpeedGreenLimitKmh = windSpeedGreenLimitKmh;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].WindSpeedAmberLimitKmh = windSpeedAmberLimitKmh;
                    weatherItem.WeatherDayHours[i].HourlyDataPoints[n].IgnoreWindSpeedIndex = ignoreWindSpeedIndex;
                }
        }
    }
}
