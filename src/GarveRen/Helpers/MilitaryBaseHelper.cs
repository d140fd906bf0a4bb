/*
 * Supplies the military-base guidance as three lists of bullet-prefixed strings: what to do, what
 * not to do, and why. Each call returns a newly built list.
 */
using System.Collections.Generic;

namespace GarveRen.Helpers
{
    public static class MilitaryBaseHelper
    {
        /// <summary>
        /// Names the base commander as the one who grants permission, the same as the first entry
        /// in the don't list.
        /// </summary>
        public static List<string> DoList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Move away, or seek and obtain permission from the base commander, before flying."
            };
            return returnValue;
        }

        public static List<string> DontList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Fly too near or over base, without permission from the base commander.",
                "\u2022 Take pictures which include any part of the base."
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
