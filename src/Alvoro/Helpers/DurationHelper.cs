/*
 * Splits a duration given as whole seconds into hours, minutes and seconds and formats it as
 * hh:mm:ss; TimeSpanToString applies the same layout to a TimeSpan. DurationToString calls the
 * three component methods, each of which returns 0 for negative input. MinutesFromDuration and
 * SecondsFromDuration compute their remainders after taking whole hours from HoursFromDuration.
 */
using System;
using System.Globalization;

namespace Alvoro.Helpers
{
    public static class DurationHelper
    {
        #region Public Methods
        /// <summary>
        /// Negative input gives 00:00:00. Hours are padded to two digits up to 99 and written in
        /// full above that: 3725 gives 01:02:05 and 360000 gives 100:00:00.
        /// </summary>
        public static string DurationToString(long duration)
        {
            if (duration < 0)
            {
                return "00:00:00";
            }

            string result;
            var hours = HoursFromDuration(duration);
            var minutes = MinutesFromDuration(duration);
            var seconds = SecondsFromDuration(duration);

            if (hours > 99)
            {
                result = hours.ToString(CultureInfo.InvariantCulture) + ":";
                result += minutes.ToString("00:", CultureInfo.InvariantCulture);
                result += seconds.ToString("00", CultureInfo.InvariantCulture);
                return result;
            }

            result = hours.ToString("00:", CultureInfo.InvariantCulture);
            result += minutes.ToString("00:", CultureInfo.InvariantCulture);
            result += seconds.ToString("00", CultureInfo.InvariantCulture);
            return result;
        }

        public static int HoursFromDuration(long duration)
        {
            if (duration < 0)
            {
                return 0;
            }

            return (int)(duration / 3600);
        }

        public static int MinutesFromDuration(long duration)
        {
            if (duration < 0)
            {
                return 0;
            }

            var hours = HoursFromDuration(duration);
            var remainder = duration - (hours * 3600);
            return (int)(remainder / 60);
        }

        /// <summary>
        /// Counts all whole minutes, hours included, so 3725 gives 62. The int cast applies to
        /// duration before the division.
        /// </summary>
        public static int TotalMinutesFromDuration(long duration)
        {
            if (duration < 0)
            {
                return 0;
            }

            return (int)duration / 60;
        }

        /// <summary>
        /// Returns what is left after whole hours and minutes: 3725 leaves 125 after the hour, then
        /// 2 minutes, then 5 seconds.
        /// </summary>
        public static int SecondsFromDuration(long duration)
        {
            if (duration < 0)
            {
                return 0;
            }

            var hours = HoursFromDuration(duration);
            var remainder = duration - (hours * 3600);
            var minutes = (long)(remainder / 60);
            return (int)(remainder - (minutes * 60));
        }

        /// <summary>
        /// Days are folded into the hours count, so 1 day 3 hours gives 27:00:00. Milliseconds are
        /// dropped, and any negative span gives 00:00:00.
        /// </summary>
        public static string TimeSpanToString(TimeSpan duration)
        {
            if (duration.Ticks < 0)
            {
                return "00:00:00";
            }

            string result;
            var days = duration.Days;
            var hours = duration.Hours;
            var minutes = duration.Minutes;
            var seconds = duration.Seconds;
            hours = (days * 24) + hours;

            if (hours > 99)
            {
                result = hours.ToString(CultureInfo.InvariantCulture) + ":";
                result += minutes.ToString("00:", CultureInfo.InvariantCulture);
                result += seconds.ToString("00", CultureInfo.InvariantCulture);
                return result;
            }

            result = hours.ToString("00:", CultureInfo.InvariantCulture);
            result += minutes.ToString("00:", CultureInfo.InvariantCulture);
            result += seconds.ToString("00", CultureInfo.InvariantCulture);
            return result;
        }
        #endregion
    }
}
