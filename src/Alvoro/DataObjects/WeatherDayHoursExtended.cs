using System;
using System.Collections.ObjectModel;
using Alvoro.Helpers;

namespace Alvoro.DataObjects
{
    /// <summary>
    /// One day of a forecast as the weather dialogs show it, with its hourly points.
    /// </summary>
    public class WeatherDayHoursExtended
    {
        public DateTime Date { get; set; }

        /// <summary>
        /// The day's short name, e.g. "Mon".
        /// </summary>
        public string DayShortDescription => DateTimeHelper.DateTimeToDayOnly(Date);

        /// <summary>
        /// Observable, so a list bound to it follows the points added after it is shown.
        /// </summary>
        public ObservableCollection<WeatherDataPointExtended> HourlyDataPoints { get; } = new ObservableCollection<WeatherDataPointExtended>();
    }
}
