/*
 * Supplies the hospital guidance as three lists of bullet-prefixed strings: what to do, what not
 * to do, and why. Each call builds a new list. Unlike the restricted-site helpers, it names no one
 * to ask for permission; its advice is about helicopter traffic, emergency access and patients'
 * privacy.
 */
using System.Collections.Generic;

namespace GarveRen.Helpers
{
    public static class HospitalHelper
    {
        /// <summary>
        /// The helicopter advice here goes with the first two entries of the why list, which
        /// explain the risk of a collision.
        /// </summary>
        public static List<string> DoList()
        {
            var returnValue = new List<string>
            {
                "\u2022 If you hear an approaching helicopter, land immediately.",
                "\u2022 Respect sick / injured people's privacy."
            };
            return returnValue;
        }

        /// <summary>
        /// Seven entries, in the order they are shown: the areas to avoid first, then hindering
        /// staff and vehicles, then photographing patients.
        /// </summary>
        public static List<string> DontList()
        {
            var returnValue = new List<string>
            {
                "\u2022 Fly too near the hospital, and especially the heliport, if any.",
                "\u2022 Fly near the entrance, exit, or trauma access of the hospital.",
                "\u2022 Fly in or over the car-park of the hospital.",
                "\u2022 Hinder or distract emergency / hospital staff with your aircraft.",
                "\u2022 Hinder or distract emergency vehicles arriving or departing.",
                "\u2022 Take pictures of accident victims.",
                "\u2022 Take pictures of injured, sick, or convalescing people."
            };
            return returnValue;
        }

        /// <summary>
        /// Each entry is one bullet string, however long. The second entry is much longer than the
        /// others, so the display must allow the text to wrap.
        /// </summary>
        public static List<string> WhyList()
        {
            var returnValue = new List<string>
            {
                "\u2022 A helicopter mercy-flight may approach and land at any time, without warning.",
                "\u2022 It is easy for you to see an approaching helicopter since only the sky is the backdrop to what you see, but it is nearly impossible for the helicopter pilot to see YOUR aircraft against the backdrop of the ground which HE sees!",
                "\u2022 Even the smallest of drones striking a helicopter's tail-rotor is enough to bring the helicopter down in a crash."
            };
            return returnValue;
        }
    }
}
