/*
 * Maps numeric airport type codes to display labels, next to an enum that names the same codes.
 * The description method takes a raw short rather than the enum, so callers can pass stored values
 * directly.
 */
namespace Alvoro.Common.Enumerations
{
    public static class AirportEnumerations
    {
        public enum AirportType
        {
            Unknown = 0,
            Closed = 1,
            SmallAirport = 2,
            MediumAirport = 3,
            LargeAirport = 4,
            Heliport = 5,
            SeaPlaneBase = 6,
            BalloonPort = 7
        }

        /// <summary>
        /// Only codes 2 to 7 get their own label, so 4 returns "Large airport", while 0, 1 and any
        /// other value fall to the default "Unknown airport type".
        /// </summary>
        public static string AirportDescription(short airportType)
        {
            switch (airportType)
            {
                case 2:
                    return ("Small airport");
                case 3:
                    return ("Medium airport");
                case 4:
                    return ("Large airport");
                case 5:
                    return ("Heliport");
                case 6:
                    return ("Sea-plane base");
                case 7:
                    return ("Balloon port");
                default:
                    return ("Unknown airport type");
            }
        }
    }
}
