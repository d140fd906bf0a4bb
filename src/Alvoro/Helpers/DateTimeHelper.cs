/*
 * Formats and parses DateTime values as short display strings and decides whether a time falls in
 * the flyable part of a day. DateTimeToStandardString writes a fixed-width year-month-day
 * hour:minute:second form, and StandardStringToDateTime reads it back by character offset, so the
 * two must change together. The DateTimeOffset overload of Flyability reduces its arguments to
 * DateTime and delegates to the DateTime overload. IsDaylightHours condenses the resulting band to
 * a boolean. All methods are static and keep no state.
 */
#region Using Directives

using Alvoro.Enumerations;
using System;
using System.Globalization;

#endregion

namespace Alvoro.Helpers
{
    public static class DateTimeHelper
    {
        #region Public Methods
        /// <summary>
        /// Maps the 0–23 hour to a 12-hour clock with an am/pm suffix and no minutes: 0 becomes
        /// 12am, 12 stays 12pm and 15 becomes 3pm. The hour == 12 test runs after the subtraction,
        /// so it only catches noon, and the hour == 0 test turns midnight into 12.
        /// </summary>
        public static string DateTimeTo12HourOnlyHour(DateTime dateTime)
        {
            int hour = dateTime.Hour;
            string amOrPm = "am";
            if (hour > 12)
            {
                hour -= 12;
                amOrPm = "pm";
            }

            if (hour == 12)
                amOrPm = "pm";

            if (hour == 0)
                hour = 12;

            return hour.ToString(CultureInfo.InvariantCulture).Trim() + amOrPm;
        }

        public static string DateTimeToDayOnly(DateTime timeStamp)
        {
            switch (timeStamp.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return "Mon";
                case DayOfWeek.Tuesday:
                    return "Tue";
                case DayOfWeek.Wednesday:
                    return "Wed";
                case DayOfWeek.Thursday:
                    return "Thu";
                case DayOfWeek.Friday:
                    return "Fri";
                case DayOfWeek.Saturday:
                    return "Sat";
                case DayOfWeek.Sunday:
                    return "Sun";
            }

            // C# requires a return after a switch with no default even though every DayOfWeek
            // member is handled; a value outside the enum also ends here as Sun.
            return "Sun";
        }

        /// <summary>
        /// Builds a 24-hour yyyy-MM-dd HH:mm:ss string; the '-' and ':' inside the numeric format
        /// strings are literal characters, so hour 9 and minute 7 give "09:07:". The result is 19
        /// characters, matching the offsets StandardStringToDateTime reads.
        /// </summary>
        public static string DateTimeToStandardString(DateTime dateTime)
        {
            string result = dateTime.Year.ToString("0000-", CultureInfo.InvariantCulture);
            result += dateTime.Month.ToString("00-", CultureInfo.InvariantCulture);
            result += dateTime.Day.ToString("00", CultureInfo.InvariantCulture);
            result += " ";
            result += dateTime.Hour.ToString("00:", CultureInfo.InvariantCulture);
            result += dateTime.Minute.ToString("00:", CultureInfo.InvariantCulture);
            result += dateTime.Second.ToString("00", CultureInfo.InvariantCulture);
            return result;
        }

        /// <summary>
        /// Same hour mapping as DateTimeTo12HourOnlyHour, plus a two-digit minute before the
        /// suffix: 13:05 gives 1:05pm and 00:30 gives 12:30am.
        /// </summary>
        public static string DateTimeToTwelveHourTime(DateTime dateTime)
        {
            int hour = dateTime.Hour;
            string amOrPm = "am";
            if (hour > 12)
            {
                hour -= 12;
                amOrPm = "pm";
            }

            if (hour == 12)
                amOrPm = "pm";

            if (hour == 0)
                hour = 12;

            return hour.ToString(CultureInfo.InvariantCulture).Trim() + ":" + dateTime.Minute.ToString("00", CultureInfo.InvariantCulture) + amOrPm;
        }

        /// <summary>
        /// Compares only DayOfYear, so the year plays no part. The same day gives TODAY, the next
        /// day-of-year TOMORROW, and a later one an upper-case English weekday with an ordinal day
        /// such as SATURDAY the 21st. An earlier day-of-year leaves UNKNOWN DAY.
        /// </summary>
        public static string DayDescriptionInRelationToToday(DateTime comparisonDate, DateTime currentDate)
        {
            string result = "UNKNOWN DAY";
            if (comparisonDate.DayOfYear == currentDate.DayOfYear)
            {
                result = "TODAY";
            }
            else if (comparisonDate.DayOfYear > currentDate.DayOfYear)
            {
                if (comparisonDate.DayOfYear == currentDate.DayOfYear + 1)
                {
                    result = "TOMORROW";
                }
                else
                {
                    var dayOfWeek = comparisonDate.DayOfWeek.ToString().ToUpperInvariant();
                    result = dayOfWeek + " the " + comparisonDate.Day.ToString().Trim() + DaySuffix(comparisonDate.Day);
                }
            }

            return result;
        }

        /// <summary>
        /// Judges timeToCheck against sunrise and sunset by TimeOfDay alone, so the dates of all
        /// three arguments are ignored. A missing sun time gives Unknown. A time at or after
        /// sunset, or before sunrise, gives NotFlyable.
        /// </summary>
        public static FlyabilityTime Flyability(DateTime? sunriseTime, DateTime? sunsetTime, DateTime timeToCheck, short preSunsetOffsetMinutes, short preSunsetMarginalOffsetMinutes)
        {
            if ((sunriseTime == null) || (sunsetTime == null))
            {
                return FlyabilityTime.Unknown;
            }

            var result = FlyabilityTime.Flyable;

            //just after sunset
            if (timeToCheck.TimeOfDay >= sunsetTime.Value.TimeOfDay)
            {
                return FlyabilityTime.NotFlyable;
            }

            //prior to sunrise
            if (timeToCheck.TimeOfDay < sunriseTime.Value.TimeOfDay)
            {
                return FlyabilityTime.NotFlyable;
            }

            //too close to sunset
            var dif = (sunsetTime.Value.TimeOfDay - timeToCheck.TimeOfDay).TotalMinutes;
            // dif is the minutes left until sunset. With sunset 18:00 and offsets 15 and 60, a
            // check at 17:50 (dif 10) is NotFlyable, 17:20 (dif 40) Marginal and 16:30 (dif 90)
            // Flyable.
            if (dif <= preSunsetOffsetMinutes)
            {
                return FlyabilityTime.NotFlyable;
            }

            // If the marginal offset is not larger than preSunsetOffsetMinutes, Marginal is never
            // returned, because those differences already returned NotFlyable above.
            result = (dif <= preSunsetMarginalOffsetMinutes) ? FlyabilityTime.Marginal : FlyabilityTime.Flyable;

            return result;
        }

        /// <summary>
        /// Uses DateTimeOffset.DateTime, the clock time as written in each value's own offset. The
        /// null check must come first, because .Value on an empty nullable throws.
        /// </summary>
        public static FlyabilityTime Flyability(DateTimeOffset? sunriseTime, DateTimeOffset? sunsetTime, DateTime timeToCheck, short preSunsetOffsetMinutes, short preSunsetMarginalOffsetMinutes)
        {
            if ((sunriseTime == null) || (sunsetTime == null))
            {
                return FlyabilityTime.Unknown;
            }

            return Flyability(sunriseTime.Value.DateTime, sunsetTime.Value.DateTime, timeToCheck, preSunsetOffsetMinutes, preSunsetMarginalOffsetMinutes);
        }

        /// <summary>
        /// True for Flyable and Marginal only, so missing sun times and a time inside the
        /// pre-sunset offset window both count as not daylight.
        /// </summary>
        public static bool IsDaylightHours(DateTimeOffset? sunriseTime, DateTimeOffset? sunsetTime, DateTime timeToCheck, short preSunsetOffsetMinutes, short preSunsetMarginalOffsetMinutes)
        {
            FlyabilityTime flyability = Flyability(sunriseTime, sunsetTime, timeToCheck, preSunsetOffsetMinutes, preSunsetMarginalOffsetMinutes);
            return (flyability == FlyabilityTime.Flyable) || (flyability == FlyabilityTime.Marginal);
        }

        /// <summary>
        /// Measures minutes from updateTime to the local DateTime.Now. Anything up to one minute,
        /// including a future updateTime, reads Just updated.
        /// </summary>
        public static string LastUpdatedDescription(DateTime updateTime)
        {
            DateTime now = DateTime.Now;
            TimeSpan timeDifference = (now - updateTime);
            double dif = timeDifference.TotalMinutes;
            if (dif <= 1)
            {
                return "Just updated";
            }
            else if (((int)dif) == 1)
            {
                // Reached only when dif is above 1 but below 2, since its truncated value must be
                // exactly 1.
                return "Last updated 1 minute ago";
            }
            else
            {
                // The ###0 format rounds to a whole number, so 2.6 minutes reads Last updated 3
                // minutes ago.
                return "Last updated " + (now - updateTime).TotalMinutes.ToString("###0", CultureInfo.InvariantCulture) + " minutes ago";
            }
        }

        /// <summary>
        /// Reads the layout written by DateTimeToStandardString from offsets 0, 5, 8, 11, 14 and
        /// 17, skipping the separators. Null or empty input returns DateTime(1,1,1), the same value
        /// as DateTime.MinValue.
        /// </summary>
        public static DateTime StandardStringToDateTime(string dateTime)
        {
            if (string.IsNullOrEmpty(dateTime))
            {
                return new DateTime(1, 1, 1, 0, 0, 0);
            }

            // A string too short for the offsets, a non-numeric field, or an out-of-range
            // component such as month 13 throws here. The catch turns each such failure into the
            // same year-1 value.
            try
            {
                int year = Convert.ToInt32(dateTime.Substring(0, 4), CultureInfo.InvariantCulture);
                int month = Convert.ToInt32(dateTime.Substring(5, 2), CultureInfo.InvariantCulture);
                int day = Convert.ToInt32(dateTime.Substring(8, 2), CultureInfo.InvariantCulture);
                int hour = Convert.ToInt32(dateTime.Substring(11, 2), CultureInfo.InvariantCulture);
                int minute = Convert.ToInt32(dateTime.Substring(14, 2), CultureInfo.InvariantCulture);
                int second = Convert.ToInt32(dateTime.Substring(17, 2), CultureInfo.InvariantCulture);
                return new DateTime(year, month, day, hour, minute, second);
            }
            catch
            {
                return new DateTime(1, 1, 1, 0, 0, 0);
            }
        }

        /// <summary>
        /// Uses the Hours, Minutes and Seconds components of end minus start, so whole days are
        /// left out and 26 hours reads as 2 hrs. Hours are always written, even as 0 hrs. Minutes
        /// and seconds appear only when positive, in singular form for 1. For example, 1 h 1 min 30
        /// s gives "1 hrs 1 min 30 secs " with a trailing space.
        /// </summary>
        public static string TimeDifferenceLongDescription(DateTime end, DateTime start)
        {
            var timeDifference = (end - start);
            var result = timeDifference.Hours.ToString().Trim() + " hrs ";
            if (timeDifference.Minutes > 0)
            {
                if (timeDifference.Minutes > 1)
                {
                    result += timeDifference.Minutes.ToString().Trim() + " mins ";
                }
                else
                {
                    result += timeDifference.Minutes.ToString().Trim() + " min ";
                }
            }

            if (timeDifference.Seconds > 0)
            {
                if (timeDifference.Seconds > 1)
                {
                    result += timeDifference.Seconds.ToString().Trim() + " secs ";
                }
                else
                {
                    result += timeDifference.Seconds.ToString().Trim() + " sec";
                }
            }

            return result;
        }

        /// <summary>
        /// Zero-padded 24-hour time with an h separator, for example 09h05.
        /// </summary>
        public static string TwentyFourHourTime(DateTime dateTime)
        {
            return dateTime.Hour.ToString("00", CultureInfo.InvariantCulture) + "h" + dateTime.Minute.ToString("00", CultureInfo.InvariantCulture);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gives the English ordinal suffix for a day number. Days 11 to 19 take th; otherwise the
        /// last digit decides, so 1 and 21 take st, 22 nd, 23 rd and 30 th.
        /// </summary>
        private static string DaySuffix(int dayNumber)
        {
            if (((dayNumber >= 11) && (dayNumber <= 19)))
            {
                return "th";
            }

            var result = dayNumber.ToString().Trim();

            if (result.EndsWith("1", StringComparison.InvariantCulture))
            {
                return "st";
            }

            if (result.EndsWith("2", StringComparison.InvariantCulture))
            {
                return "nd";
            }

            if (result.EndsWith("3", StringComparison.InvariantCulture))
            {
                return "rd";
            }

            return "th";
        }
        #endregion
    }
}
