/*
 * Unit choices for altitude, distance, pressure, speed and temperature, each enum starting at
 * Unknown = 0 so an unset value stays distinct from a real unit. Members carry explicit numbers,
 * so stored or sent values keep their meaning only while existing members keep their numbers.
 */
namespace Alvoro.Enumerations
{
    public static class UnitEnumerations
    {
        public enum Altitude
        {
            Unknown = 0,
            Metres = 1,
            Feet = 2
        }

        public enum Distance
        {
            Unknown = 0,
            Kilometres = 1,
            Metres = 2,
            Miles = 3,
            NauticalMiles = 4,
            Feet = 5,
            Yards = 6,
            /// <summary>
            /// Kilometres shown to a tenth (KilometresX10) or a hundredth (KilometresX100).
            /// </summary>
            KilometresX10 = 7,
            KilometresX100 = 8
        }

        /// <summary>
        /// Millibar and HectoPascals are separate members, yet one millibar equals one hectopascal,
        /// so any conversion should treat them alike.
        /// </summary>
        public enum Pressure
        {
            Unknown = 0,
            Millibar = 1,
            Bar = 2,
            Pascal = 3,
            KiloPascal = 4,
            Torr = 5,
            Psi = 6,
            HectoPascals = 7,
            InchesOfMercury = 8
        }

        /// <summary>
        /// Beaufort is a scale, not a linear unit, so converting to it needs a table or formula
        /// rather than a single factor.
        /// </summary>
        public enum Speed
        {
            Unknown = 0,
            MetresPerSecond = 1,
            FeetPerSecond = 2,
            KilometresPerHour = 3,
            MilesPerHour = 4,
            Knots = 5,
            Beaufort = 6,
            CentimetresPerSecond = 7
        }

        public enum Temperature
        {
            Unknown = 0,
            Celsius = 1,
            Fahrenheit = 2,
            Kelvin = 3,
            Rankine = 4,
            Delisle = 5,
            Newton = 6,
            Reaumur = 7,
            Romer = 8
        }
    }
}
