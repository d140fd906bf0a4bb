/*
 * Supplies bullet-point guidance text for power stations as do, don't and why lists.
 */
using System.Collections.Generic;

namespace GarveRen.Helpers
{
    public static class PowerStationHelper
    {
        /// <summary>
        /// Each call builds a new list, so a caller may change the result without affecting later
        /// calls.
        /// </summary>
        public static List<string> DoList()
        {
            List<string> doList = new List<string>
            {
                "• Move away, or seek and obtain permission from the facility manager / owner, before flying."
            };
            return doList;
        }

        public static List<string> DontList()
        {
            List<string> dontList = new List<string>
            {
                "• Fly too near or over facility, without permission from the facility manager / owner.",
                "• Take pictures which include any part of the facility."
            };
            return dontList;
        }

        public static List<string> WhyList()
        {
            List<string> whyList = new List<string>
            {
                "• Security restrictions are in place."
            };
            return whyList;
        }
    }
}
