/*
 * Feeds forecasts through the app's real parsing path. Forecast builds the service's JSON for the
 * current data point from calm defaults overlaid with a test's fields. It then deserialises that
 * into WeatherItem and lets WeatherHelper.SetExtendedWeatherItem fill a WeatherItemExtended, whose
 * indices follow the LoginUser's limits and ignore flags. The constructor swaps in an Application
 * whose colour resources hold their own keys, so each colour assert compares resource names. The
 * unit tests then switch units through WeatherHelper and check both the text shown and that
 * UnitConversionHelper converts back and forth consistently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.Validators;
using GarveRen.DataObjects;
using GarveRen.Host;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The weather rules as a forecast from the service reaches the dialogs (JSON into WeatherItem, WeatherHelper into
    /// the extended item): safety indices and their colour bands at their limits, units both ways, the flyability
    /// grid; and the e-mail, battery and flight-plan rules. Shares the collection of the tests that start the app,
    /// since the colours come from the one Application.Current.
    /// </summary>
    [Collection("Cloud service")]
    public class WeatherAndUnitRulesTests
    {
        /// <summary>
        /// Each constant is both a resource key and its value, so a colour looked up by the app
        /// comes back as this name.
        /// </summary>
        private const string Positive = "SafetyIndexPositiveColor";
        private const string Marginal = "SafetyIndexMarginalColor";
        private const string Negative = "SafetyIndexNegativeColor";

        public WeatherAndUnitRulesTests()
        {
            // Starts the host platform with its output discarded.
            HostPlatform.Start(TextWriter.Null);
            // Replaced per test, so the colour lookups below read these resources and nothing left
            // over from another test.
            Application.Current = new Application
            {
                Resources = new ResourceDictionary { { Positive, Positive }, { Marginal, Marginal }, { Negative, Negative } }
            };
        }

        [Theory]
        [InlineData(5, "100%", Positive)]
        [InlineData(10, "95%", Marginal)]
        [InlineData(11, "0%", Negative)]
        public void WindIndexAndTheOverallIndexBandAtTheLimits(float windMetresPerSecond, string expected, string colour)
        {
            // 5 m/s is 18 km/h, the SAFE limit; 10 m/s is 36 km/h, the MAX limit.
            var user = new LoginUser { WeatherWindSpeedGreenLimitKmh = 18, WeatherWindSpeedAmberLimitKmh = 36 };

            // Wind and gust are equal, so the gust differential is zero and only the wind index
            // moves; 11 m/s is 39.6 km/h, past the MAX limit.
            var point = Forecast(user, new { windSpeed = windMetresPerSecond, windGust = windMetresPerSecond }).DataPoint;

            Assert.Equal(expected, point.WindSpeedPercDescription);
            Assert.Equal(colour, point.WindSpeedColor);
            // A new user counts only the wind index, so the overall index is the wind's (green 100, red 80).
            Assert.Equal(expected, point.SafetyIndexDescription);
            Assert.Equal(colour, point.SafetyIndexColor);
        }

        [Theory]
        [InlineData("gust", 5, "100%")]
        [InlineData("gust", 6, "80%")]
        [InlineData("gust", 6.5, "0%")]
        [InlineData("calm gust", 2.5, "100%")]
        [InlineData("temperature", -5, "100%")]
        [InlineData("temperature", -5.5, "95%")]
        [InlineData("temperature", 50.5, "95%")]
        [InlineData("dew point", 10, "100%")]
        [InlineData("dew point", 12, "80%")]
        [InlineData("dew point", 13, "0%")]
        [InlineData("precipitation probability", 0.5, "100%")]
        [InlineData("precipitation probability", 0.75, "95%")]
        [InlineData("precipitation probability", 0.875, "0%")]
        [InlineData("rain", 0.5, "100%")]
        [InlineData("rain", 0.625, "0%")]
        [InlineData("visibility", 1, "100%")]
        [InlineData("visibility", 0.75, "90%")]
        [InlineData("visibility", 0.5, "0%")]
        [InlineData("uv", 2, "100%")]
        [InlineData("uv", 6, "95%")]
        [InlineData("uv", 7, "0%")]
        [InlineData("sun", 30, "100%")]
        [InlineData("sun", 15, "95%")]
        [InlineData("sun", 10, "0%")]
        [InlineData("sun", -60, "0%")]
        public void EachIndexAtItsLimits(string index, double reading, string expected)
        {
            // Gust limits 25% / 50%; precipitation probability limits 50% / 75%; the rest are the app's defaults.
            var user = new LoginUser
            {
                WeatherGustDifferentialGreenLimitPerc = 25, WeatherGustDifferentialAmberLimitPerc = 50,
                WeatherPrecipitationProbabilityGreenLimitPerc = 50, WeatherPrecipitationProbabilityAmberLimitPerc = 75
            };
            // Matches the default sunsetTime that Forecast supplies.
            var sunset = DateTime.Today.AddHours(20);

            switch (index)
            {
                case "gust":
                    // Wind 4 m/s: a 5 m/s gust is 25% over (the green limit, 100%), 6 m/s is 50%
                    // (amber, 80%) and 6.5 m/s is 62.5% (0%).
                    Assert.Equal(expected, Forecast(user, new { windSpeed = 4, windGust = reading }).DataPoint.GustSpeedPercDescription);
                    break;
                case "calm gust":
                    // Below 10 km/h for wind and gust the gust index is 100%, however far apart they are.
                    Assert.Equal(expected, Forecast(user, new { windSpeed = 1, windGust = reading }).DataPoint.GustSpeedPercDescription);
                    break;
                case "temperature":
                    // The dew point moves with the temperature, so the spread between them stays
                    // at 10 °C for every reading.
                    Assert.Equal(expected, Forecast(user, new { temperature = reading, dewPoint = reading - 10 }).DataPoint.TemperaturePercDescription);
                    break;
                case "dew point":
                    // At 15 °C the spreads are 5 °C (100%), 3 °C (80%) and 2 °C (0%).
                    Assert.Equal(expected, Forecast(user, new { temperature = 15, dewPoint = reading }).DataPoint.DewPointPercDescription);
                    break;
                case "precipitation probability":
                    // The probability arrives as a fraction: 0.5 is the 50% green limit, 0.75 the
                    // 75% amber limit, and 0.875 lies beyond it.
                    Assert.Equal(expected, Forecast(user, new { precipitationProbability = reading }).DataPoint.PrecipitationProbabilityPercDescription);
                    break;
                case "rain":
                    // With a precipitation type of rain, the rows show 100% at 0.5 and 0% at
                    // 0.625.
                    Assert.Equal(expected, Forecast(user, new { precipitationType = "rain", precipitationProbability = reading }).DataPoint.PrecipitationPercDescription);
                    break;
                case "visibility":
                    // Visibility is in kilometres: 1 km gives 100%, 750 m gives 90% and 500 m
                    // gives 0%.
                    Assert.Equal(expected, Forecast(user, new { visibility = reading }).DataPoint.VisibilityPercDescription);
                    break;
                case "uv":
                    Assert.Equal(expected, Forecast(user, new { uvIndex = reading }).DataPoint.UVPercDescription);
                    break;
                case "sun":
                    // Minutes before a sunset at 20:00; negative is after it.
                    var time = new DateTimeOffset(sunset.AddMinutes(-reading));
                    // Readings of 30, 15 and 10 give 19:30, 19:45 and 19:50; -60 gives 21:00,
                    // after sunset.
                    Assert.Equal(expected, Forecast(user, new { time, sunriseTime = new DateTimeOffset(DateTime.Today.AddHours(6)), sunsetTime = new DateTimeOffset(sunset) })
                        .DataPoint.SunPercDescription);
                    break;
            }
        }

        [Theory]
        [InlineData(false, false, 80, 85.5, Marginal)]
        [InlineData(true, false, 80, 95, Marginal)]
        [InlineData(false, false, 90, 85.5, Negative)]
        [InlineData(false, true, 80, 100, Positive)]
        public void OverallIndexIsTheProductOfTheIndicesNotIgnored(bool ignoreVisibility, bool ignoreOverall, int redLimit, double expected, string colour)
        {
            var user = new LoginUser
            {
                IgnoreWeatherVisibilitySafetyIndex = ignoreVisibility, IgnoreWeatherSafetyIndex = ignoreOverall, OverallWeatherSafetyRedLimitPerc = redLimit
            };

            // Wind of 18 km/h is between the default SAFE (10) and MAX (20) limits: 95%; 750 m of visibility: 90%.
            var point = Forecast(user, new { windSpeed = 5, windGust = 5, visibility = 0.75 }).DataPoint;

            // The index is a percentage: 0.95 × 0.90 gives 85.5; ignoring visibility leaves the
            // wind's 95, and ignoring the overall index gives 100.
            Assert.Equal(expected, point.SafetyIndexPerc, 6);
            // 85.5 is Marginal above a red limit of 80 and Negative below one of 90; 95 is still
            // Marginal, so Positive needs more than 95.
            Assert.Equal(colour, point.SafetyIndexColor);
        }

        [Theory]
        [InlineData("speed", 2, 10, "33 ft/s")]
        [InlineData("speed", 3, 10, "36 km/h")]
        [InlineData("speed", 4, 10, "22 mph")]
        [InlineData("speed", 5, 10, "19 kn")]
        [InlineData("speed", 6, 10, "5 Bft")]
        [InlineData("speed", 7, 10, "1000 cm/s")]
        [InlineData("temperature", 2, 20, "68°F")]
        [InlineData("temperature", 3, 20, "293K")]
        [InlineData("temperature", 5, 20, "120°De")]
        [InlineData("temperature", 8, 20, "18°Rø")]
        [InlineData("pressure", 3, 1013.25, "101325 Pa")]
        [InlineData("pressure", 5, 1013.25, "760 Torr")]
        [InlineData("pressure", 8, 1013.25, "29.92 inHg")]
        [InlineData("distance", 2, 16.09344, "16093.4 m")]
        [InlineData("distance", 3, 16.09344, "10 mi")]
        [InlineData("distance", 7, 16.09344, "16.1 km")]
        [InlineData("distance", 8, 16.09344, "16.09 km")]
        [InlineData("altitude", 2, 1250, "4101 ft")]
        public void UnitsConvertBothWays(string kind, short unit, double raw, string expected)
        {
            var user = new LoginUser();
            // A cloud base of 1250 m: 10 °C between temperature and dew point.
            var weather = Forecast(user, new { windSpeed = raw, temperature = raw, dewPoint = raw - 10, pressure = raw, visibility = raw });
            // Only the kind under test gets the unit from the row; speed otherwise stays at 3,
            // shown as km/h, and the rest at 1, the service's unit.
            WeatherHelper.SetUnitSettings(weather, kind == "speed" ? unit : (short)3, kind == "altitude" ? unit : (short)1, kind == "distance" ? unit : (short)1,
                kind == "temperature" ? unit : (short)1, kind == "pressure" ? unit : (short)1, true);
            var point = weather.DataPoint;

            Func<double, int, int, double> convert;
            string shown;
            switch (kind)
            {
                // 10 m/s is 32.8 ft/s, 36 km/h, 22.4 mph, 19.4 kn, force 5 or 1000 cm/s, rounded
                // for display.
                case "speed": convert = UnitConversionHelper.SpeedConversion; shown = point.WindSpeedDescription; break;
                // 20 °C is 68 °F, 293.15 K, (100 − 20) × 1.5 = 120 °De and 20 × 21/40 + 7.5 = 18
                // °Rø.
                case "temperature": convert = UnitConversionHelper.TemperatureConversion; shown = point.TemperatureDescription; break;
                case "pressure": convert = UnitConversionHelper.PressureConversion; shown = point.PressureDescription; break;
                // 16.09344 km is exactly 10 mi; units 7 and 8 both show kilometres, at one and two
                // decimals.
                case "distance": convert = UnitConversionHelper.DistanceConversion; shown = point.VisibilityDescription; break;
                // Altitude is not sent, so the derived cloud base replaces raw: 1250 m is 4101 ft.
                default: convert = UnitConversionHelper.AltitudeConversion; raw = point.CloudBase; shown = point.CloudBaseDescription; break;
            }

            Assert.Equal(expected, shown);
            // Back to the service's unit and there again lands on the same value (a Beaufort force stays that force).
            var there = convert(raw, 1, unit);
            // The check goes there, back and there again rather than back to raw, because a
            // Beaufort force maps back to one wind speed, not the original 10 m/s.
            Assert.Equal(there, convert(convert(there, unit, 1), 1, unit), 6);
        }

        [Fact]
        public void UnitChangesShowOnlyAfterARecalculateAndLimitsFollowTheUnit()
        {
            // Speed unit 3 shows km/h, and 10 m/s is 36 km/h.
            var weather = Forecast(new LoginUser { SpeedUnit = 3 }, new { windSpeed = 10 });

            // With false, the new unit is stored but the text stays as it was until Recalculate.
            WeatherHelper.SetWindSpeedUnit(weather, 4, false);
            Assert.Equal("36 km/h", weather.DataPoint.WindSpeedDescription);

            WeatherHelper.Recalculate(weather);
            Assert.Equal("22 mph", weather.DataPoint.WindSpeedDescription);
            // The limits stay in km/h (10 and 20 by default) and are shown in the chosen unit.
            Assert.Equal("6 mph", weather.DataPoint.WindSpeedGreenLimitDescription);
            Assert.Equal("12 mph", weather.DataPoint.WindSpeedAmberLimitDescription);
        }

        [Fact]
        public void FlyabilityColoursTheHoursFromSixToSixteenOfTheDaysFromToday()
        {
            var today = DateTime.Today;
            // Hours count from today's midnight, so -12 falls on yesterday and 30 on 06:00
            // tomorrow; wind and gust are equal.
            Func<int, float, object> hour = (h, wind) => new { time = new DateTimeOffset(today.AddHours(h)), windSpeed = wind, windGust = wind };
            var json = JsonConvert.SerializeObject(new
            {
                dataPoint = new { time = DateTimeOffset.Now },
                weatherDayHours = new object[]
                {
                    new { date = today.AddDays(-1), hourlyDataPoints = new[] { hour(-12, 1) } },
                    new { date = today, hourlyDataPoints = new[] { hour(5, 1), hour(6, 1), hour(12, 10), hour(18, 1), hour(19, 1), hour(30, 1) } }
                }
            });
            var user = new LoginUser();
            var weather = new WeatherItemExtended(user);

            WeatherHelper.SetExtendedWeatherItem(JsonConvert.DeserializeObject<WeatherItem>(json), weather, user);

            // Yesterday's day entry is dropped.
            Assert.Single(weather.WeatherDayHours);
            // Five of today's six hourly points stay in the list.
            Assert.Equal(5, weather.WeatherDayHours[0].HourlyDataPoints.Count);
            Assert.Equal(DateTimeHelper.DateTimeToDayOnly(today).ToUpperInvariant(), weather.Flyability.Day1ShortDescription);
            // Hour1 is 06:00 and calm; Hour2, 07:00, has no point and so no colour.
            Assert.Equal(Positive, weather.Flyability.Day1_Hour1_Color);
            Assert.Null(weather.Flyability.Day1_Hour2_Color);
            // 12:00 has 10 m/s, 36 km/h, past the default MAX of 20 km/h.
            Assert.Equal(Negative, weather.Flyability.Day1_Hour7_Color);
            // Hour13 is 18:00, calm again.
            Assert.Equal(Positive, weather.Flyability.Day1_Hour13_Color);
        }

        [Theory]
        [InlineData("pilot@example.com", "")]
        [InlineData("jane.pilot+logbook@mail.example.co.za", "")]
        [InlineData("pilot@example", "Invalid email address")]
        [InlineData("pilot example@example.com", "Invalid email address")]
        [InlineData("@example.com", "Invalid email address")]
        [InlineData("", "Invalid email address")]
        public void EmailAddressRules(string email, string expected)
        {
            // A plus tag and a multi-part domain pass; a domain without a dot, a space, a missing
            // local part and an empty string fail.
            Assert.Equal(expected, new LoginUserValidator().ValidateEmail(email));
        }

        [Theory]
        [InlineData(3, 3, 11.1, 58.33, "battery2small.png", "DarkOrange")]
        [InlineData(3, 3, 12.6, 100, "battery4small.png", "Green")]
        [InlineData(3, 3, 9.0, 0, "battery0small.png", "Red")]
        [InlineData(2, 4, 4.0, 25, "battery1small.png", "OrangeRed")]
        [InlineData(3, 3, 0, 0, "battery0small.png", "#34373A")]
        public void BatteryChargeFromVoltage(short batteryType, short cells, double voltage, double percentage, string image, string colour)
        {
            // For type 3 with three cells the rows pin the range at 9.0 to 12.6 V, so 11.1 V is
            // (11.1 − 9.0) / 3.6 = 58.33%.
            BatteryHelper.GetMaxMinVoltageBasedOnType(batteryType, cells, out var maxVoltage, out var minVoltage);
            // The helpers take decimal voltages.
            var volts = (decimal)voltage;

            Assert.Equal(percentage, (double)BatteryHelper.GetVoltagePercentage(volts, minVoltage, maxVoltage), 2);
            Assert.Equal(image, BatteryHelper.GetBatteryImage(volts, minVoltage, maxVoltage));
            // At 0 V the charge reads 0% like 9.0 V, but the colour is a dark grey hex value
            // rather than Red.
            Assert.Equal(colour, BatteryHelper.GetVoltageColor(volts, minVoltage, maxVoltage));
        }

        [Theory]
        [InlineData(1, "Field", true, true, true, false, "VLOS, Field", 100)]
        [InlineData(0, "Field", false, true, false, false, "Field", 53)]
        [InlineData(1, "LOCATION", true, false, true, true, "VLOS, LOCATION", 19)]
        [InlineData(0, "", false, false, false, false, "FLIGHT PLAN", 11)]
        public void FlightPlanDescriptionAndSafetyIndex(short operationType, string location, bool online, bool gps, bool legal, bool problem, string description, int index)
        {
            // Operation type 1 puts VLOS before the location; an empty location falls back to
            // FLIGHT PLAN.
            Assert.Equal(description, new FlightHelper(new OperationHelper()).FlightPlanDescription(operationType, location));
            // All four conditions favourable give 100; the other rows fix the score for each mix
            // of flags.
            Assert.Equal(index, new SafetyIndexHelper().SafetyIndex(operationType, location, online, gps, legal, problem));
        }

        /// <summary>
        /// A forecast whose current conditions are the given fields, as the service sends it (JSON), made into the
        /// extended item the dialogs show. Unset fields are calm, dry, clear and in daylight.
        /// </summary>
        private static WeatherItemExtended Forecast(LoginUser user, object now)
        {
            // Keys are the service's JSON field names: noon today, dry, 15 °C over a 5 °C dew
            // point, 10 km of visibility and sun from 06:00 to 20:00.
            var point = new Dictionary<string, object>
            {
                { "time", new DateTimeOffset(DateTime.Today.AddHours(12)) }, { "precipitationType", "None" }, { "temperature", 15 },
                { "dewPoint", 5 }, { "visibility", 10 }, { "pressure", 1013 },
                { "sunriseTime", new DateTimeOffset(DateTime.Today.AddHours(6)) }, { "sunsetTime", new DateTimeOffset(DateTime.Today.AddHours(20)) }
            };
            // Each property of the anonymous object replaces the default with the same name, so
            // property names must match the JSON keys.
            foreach (var property in now.GetType().GetProperties())
            {
                point[property.Name] = property.GetValue(now);
            }

            var weather = new WeatherItemExtended(user);
            // Serialising and reading back builds the item exactly as a service response would,
            // including the date and number conversions.
            WeatherHelper.SetExtendedWeatherItem(JsonConvert.DeserializeObject<WeatherItem>(JsonConvert.SerializeObject(new { dataPoint = point })), weather, user);
            return weather;
        }
    }
}
