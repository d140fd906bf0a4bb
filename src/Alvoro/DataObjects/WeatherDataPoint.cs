using System;

namespace Alvoro.DataObjects
{
    /// <summary>
    /// One point of a forecast (now, a day or an hour) in the units the weather service sends: degrees Celsius, m/s,
    /// millibars, kilometres of visibility, and fractions (0 to 1) for humidity, cloud cover and precipitation
    /// probability.
    /// </summary>
    public class WeatherDataPoint
    {
        public DateTimeOffset Time { get; set; }

        public string Summary { get; set; }

        /// <summary>
        /// The name of the picture of the conditions, e.g. "partly-cloudy-day".
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// "None" when no precipitation is expected, else its kind, e.g. "rain".
        /// </summary>
        public string PrecipitationType { get; set; }

        public float PrecipitationProbability { get; set; }

        public float Temperature { get; set; }

        /// <summary>
        /// A day's highest and lowest felt temperature.
        /// </summary>
        public float ApparentHighTemperature { get; set; }

        public float ApparentLowTemperature { get; set; }

        public float DewPoint { get; set; }

        public double Humidity { get; set; }

        public double Pressure { get; set; }

        public float WindSpeed { get; set; }

        public float WindGust { get; set; }

        /// <summary>
        /// Where the wind blows from, in degrees clockwise from north.
        /// </summary>
        public int WindBearing { get; set; }

        public double CloudCover { get; set; }

        public double UVIndex { get; set; }

        public double Visibility { get; set; }

        /// <summary>
        /// Ozone in Dobson units.
        /// </summary>
        public double Ozone { get; set; }

        /// <summary>
        /// The sunrise and sunset of the point's day, when known.
        /// </summary>
        public DateTimeOffset? SunriseTime { get; set; }

        public DateTimeOffset? SunsetTime { get; set; }
    }
}
