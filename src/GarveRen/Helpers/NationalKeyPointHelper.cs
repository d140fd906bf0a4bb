/*
 * Supplies the guidance for a national key point as three lists of bullet-prefixed strings: what
 * to do, what not to do, and why. Each call builds a new list.
 */
using System.Collections.Generic;

namespace GarveRen.Helpers
{
    public static class NationalKeyPointHelper
    {
        /// <summary>
        /// Lets the user ask either the authority or the owner, while the don't list names only the
        /// authority.
        /// </summary>
        public static List<string> DoList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Move away, or seek and obtain permission from the authority / owner of the facility, before flying."
            };
            return returnValue;
        }

        public static List<string> DontList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Fly too near or over the facility, without permission from the authority.",
                "\u2022 Take pictures which include any part of the facility."
            };
            return returnValue;
        }

        /// <summary>
        /// The only reason given is the official designation; no security reason is added.
        /// </summary>
        public static List<string> WhyList()
        {
            var returnValue = new List<string>
            {
                "\u2022 The authority has designated the facility to be of national strategic importance."
            };
            return returnValue;
        }
    }
}
