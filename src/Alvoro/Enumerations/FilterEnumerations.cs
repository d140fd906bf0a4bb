/*
 * Date-range choices for filtering; AllTime is zero and so the default, and Custom and RealTime
 * follow the fixed spans.
 */
namespace Alvoro.Enumerations
{
    public static class FilterEnumerations
    {
        public enum DateRangeFilter
        {
            AllTime = 0,
            Last24Hrs = 1,
            LastWeek = 2,
            LastMonth = 3,
            LastYear = 4,
            Custom = 5,
            RealTime = 6
        }
    }
}
