/*
 * Supplies the courthouse guidance as three lists of bullet-prefixed strings: what to do, what not
 * to do, and why. Each call returns a newly built list.
 */
using System.Collections.Generic;

namespace GarveRen.Helpers
{
    public static class CourtHouseHelper
    {
        /// <summary>
        /// Names the registrar as the one who grants permission, the same as the first entry in the
        /// don't list.
        /// </summary>
        public static List<string> DoList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Move away, or seek and obtain permission from the facility registrar, before flying."
            };
            return returnValue;
        }

        public static List<string> DontList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Fly too near or over facility, without permission from the facility registrar.",
                "\u2022 Take pictures which include any part of the facility."
            };
            return returnValue;
        }

        /// <summary>
        /// Gives two reasons, a regulatory one and a security one, where the other restricted-site
        /// helpers give only the security reason.
        /// </summary>
        public static List<string> WhyList()
        {
            var returnValue = new List<string>
            {
                "\u2022 FAA / CAA regulations stipulate that a UAV may not be operated directly overhead or close to any courthouse.",
                "\u2022 Security restrictions are in place."
            };
            return returnValue;
        }
    }
}
