/*
 * Supplies the guidance lists for a custom no-fly zone and turns a numeric zone category into an
 * upper-case label. Each list method builds a new list of bullet-prefixed strings. The category
 * method is a plain lookup with a fallback.
 */
using System.Collections.Generic;

namespace GarveRen.Helpers
{
    public static class NoFlyZoneHelper
    {
        /// <summary>
        /// List the "do" items for a custom NFZ
        /// </summary>
        public static List<string> DoList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Move away, or seek and obtain permission from the authority, before flying."
            };
            return returnValue;
        }

        /// <summary>
        /// List the "don't" items for a custom NFZ
        /// </summary>
        public static List<string> DontList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Fly without permission from the authority.",
                "\u2022 Take pictures without permission from the authority."
            };
            return returnValue;
        }

        /// <summary>
        /// Maps category codes 0 to 6 to labels. Any other value falls to the default, which
        /// returns the same label as code 0. For example, 7 or -1 both give "ABSOLUTE NO FLY ZONE",
        /// so an unknown category is shown as the strictest kind.
        /// </summary>
        public static string NoFlyZoneCategoryDescription(short zoneCategory)
        {
            switch(zoneCategory)
            {
                case 0:
                    return "ABSOLUTE NO FLY ZONE";
                case 1:
                    return "HOSPITAL";
                case 2:
                    return "NATIONAL KEY POINT";
                case 3:
                    return "MILITARY BASE";
                case 4:
                    return "CORRECTIONAL FACILITY";
                case 5:
                    return "COURTHOUSE";
                case 6:
                    return "POWER STATION";
                default:
                    // The fallback repeats the text of case 0. If one of them changes, the other
                    // must change with it, or unknown codes will show a label that differs from
                    // code 0.
                    return "ABSOLUTE NO FLY ZONE";
            }
        }

        /// <summary>
        /// List the "why" items for a custom NFZ
        /// </summary>
        public static List<string> WhyList()
        {
            var returnValue = new List<string>
            {
                "\u2022 The authority has designated the area a no-fly zone.",
                "\u2022 Security restrictions may be in place."
            };
            return returnValue;
        }
    }
}
