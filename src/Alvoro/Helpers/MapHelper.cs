/*
 * Parses a coordinate string written with a comma or a dot, such as "51,5 ", into a double (51.5)
 * whatever the device culture.
 */
using System;
using System.Globalization;

namespace Alvoro.Helpers
{
    public static class MapHelper
    {
        public static double CoordinateElementToInvariantMapCoordinate(string coordinateElement)
        {
            var toParse = coordinateElement.Replace(",", ".").Trim();
            return Convert.ToDouble(toParse, CultureInfo.InvariantCulture);
        }
    }
}
