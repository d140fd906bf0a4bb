using System;
using System.Collections.Generic;

namespace Alvoro.DataObjects
{
    /// <summary>
    /// One day of a forecast and its hourly points.
    /// </summary>
    public class WeatherDayHours
    {
        public DateTime Date { get; set; }

        public List<WeatherDataPoint> HourlyDataPoints { get; set; } = new List<WeatherDataPoint>();
    }
}
