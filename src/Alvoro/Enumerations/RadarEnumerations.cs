/*
 * Map display styles and time windows for radar queries; Normal and Today are the zero defaults,
 * and SpecificDate is the one value that names no fixed window.
 */
namespace Alvoro.Enumerations
{
    public static class RadarEnumerations
    {
        public enum MapType
        {
            Normal = 0,
            Terrain = 1,
            Satellite = 2,
            Hybrid = 3
        }

        public enum RadarQueryType
        {
            Today = 0,
            Live = 1,
            TwentyFourHours = 2,
            Week = 3,
            Month = 4,
            Year = 5,
            AllTime = 6,
            SpecificDate = 7
        }
    }
}
