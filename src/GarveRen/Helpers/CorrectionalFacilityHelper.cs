/*
 * Supplies the correctional-facility guidance as three separate lists: what to do, what not to do,
 * and why. Each call builds a new list of bullet-prefixed strings, so a caller may change the list
 * it gets without affecting later calls.
 */
using System.Collections.Generic;

namespace GarveRen.Helpers
{
    public static class CorrectionalFacilityHelper
    {
        /// <summary>
        /// Names the warden as the one to ask, the same as the matching entry in the don't list.
        /// </summary>
        public static List<string> DoList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Move away, or seek and obtain permission from the facility warden, before flying."
            };
            return returnValue;
        }

        public static List<string> DontList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Fly too near or over facility, without permission from the facility warden.",
                "\u2022 Take pictures which include any part of the facility."
            };
            return returnValue;
        }

        public static List<string> WhyList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Security restrictions are in place."
            };
            return returnValue;
        }
    }
}
