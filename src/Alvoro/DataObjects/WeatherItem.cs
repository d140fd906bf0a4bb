using System.Collections.Generic;

namespace Alvoro.DataObjects
{
    /// <summary>
    /// A forecast as the weather service sends it (Weather/GetWeather) and as the last one is kept on file: the current
    /// conditions, one point per day and the hours of each day.
    /// </summary>
    public class WeatherItem
    {
        /// <summary>
        /// The current conditions; its Time is when the forecast was made.
        /// </summary>
        public WeatherDataPoint DataPoint { get; set; } = new WeatherDataPoint();

        /// <summary>
        /// One point per day.
        /// </summary>
        public List<WeatherDataPoint> DailyForecast { get; set; } = new List<WeatherDataPoint>();

        /// <summary>
        /// The hourly points of each day.
        /// </summary>
        public List<WeatherDayHours> WeatherDayHours { get; set; } = new List<WeatherDayHours>();
    }
}
