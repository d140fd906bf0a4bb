/*
 * Two enums: the category of a no-fly zone, and how its area is described, as a latitude/longitude
 * range or as a polygon. AbsoluteNoFlyZone and LatLonRange are the zero defaults.
 */
namespace Alvoro.Enumerations
{
    public static class NoFlyZoneEnumerations
    {
        public enum NoFlyZoneType
        {
            AbsoluteNoFlyZone = 0,
            Hospital = 1,
            NationalKeyPoint = 2,
            MilitaryBase = 3,
            CorrectionalFacility = 4,
            Courthouse = 5,
            PowerStation = 6
        }

        public enum ZoneType
        {
            LatLonRange = 0,
            Polygon = 1
        }
    }
}
