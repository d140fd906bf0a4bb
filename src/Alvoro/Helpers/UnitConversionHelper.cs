using System;
using System.Linq;

namespace Alvoro.Helpers
{
    /// <summary>
    /// Converts weather readings between the unit codes of Alvoro.Enumerations.UnitEnumerations. Unit 1 of each scale
    /// is the one the weather service sends (m/s, metres, kilometres of visibility, millibars, degrees Celsius), so the
    /// two-argument forms convert a raw reading into the given unit. Unknown (0) leaves a value as it is.
    /// </summary>
    public static class UnitConversionHelper
    {
        #region Private Fields

        // How many of each unit make one of unit 1, indexed by unit code.
        private static readonly double[] _speedPerMetrePerSecond = { 1, 1, 3.280839895, 3.6, 2.236936292, 1.943844492, 0, 100 };
        private static readonly double[] _altitudePerMetre = { 1, 1, 3.280839895 };
        private static readonly double[] _distancePerKilometre = { 1, 1, 1000, 0.621371192, 0.539956803, 3280.839895, 1093.613298, 1, 1 };
        private static readonly double[] _pressurePerMillibar = { 1, 1, 0.001, 100, 0.1, 0.750061683, 0.014503774, 1, 0.029529983 };

        // Lower edges, in m/s, of Beaufort forces 1 to 12.
        private static readonly double[] _beaufortLowerEdges = { 0.5, 1.6, 3.4, 5.5, 8.0, 10.8, 13.9, 17.2, 20.8, 24.5, 28.5, 32.7 };

        private const int _beaufort = 6;

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts an altitude between Altitude unit codes.
        /// </summary>
        public static double AltitudeConversion(double value, int fromUnit, int toUnit)
        {
            return value / _altitudePerMetre[fromUnit] * _altitudePerMetre[toUnit];
        }

        /// <summary>
        /// Converts a visibility in kilometres into a Distance unit.
        /// </summary>
        public static double DistanceConversion(double value, int toUnit)
        {
            return DistanceConversion(value, 1, toUnit);
        }

        /// <summary>
        /// Converts a distance between Distance unit codes.
        /// </summary>
        public static double DistanceConversion(double value, int fromUnit, int toUnit)
        {
            return value / _distancePerKilometre[fromUnit] * _distancePerKilometre[toUnit];
        }

        /// <summary>
        /// Converts a pressure in millibars into a Pressure unit.
        /// </summary>
        public static double PressureConversion(double value, int toUnit)
        {
            return PressureConversion(value, 1, toUnit);
        }

        /// <summary>
        /// Converts a pressure between Pressure unit codes.
        /// </summary>
        public static double PressureConversion(double value, int fromUnit, int toUnit)
        {
            return value / _pressurePerMillibar[fromUnit] * _pressurePerMillibar[toUnit];
        }

        /// <summary>
        /// Converts a speed in m/s into a Speed unit.
        /// </summary>
        public static double SpeedConversion(double value, int toUnit)
        {
            return SpeedConversion(value, 1, toUnit);
        }

        /// <summary>
        /// Converts a speed between Speed unit codes. Beaufort is a scale of bands: a speed becomes the force whose band
        /// holds it, and a force becomes the speed 0.836 × B^1.5 m/s.
        /// </summary>
        public static double SpeedConversion(double value, int fromUnit, int toUnit)
        {
            double metresPerSecond = fromUnit == _beaufort
                ? 0.836 * Math.Pow(value, 1.5)
                : value / _speedPerMetrePerSecond[fromUnit];

            return toUnit == _beaufort
                ? _beaufortLowerEdges.Count(edge => metresPerSecond >= edge)
                : metresPerSecond * _speedPerMetrePerSecond[toUnit];
        }

        /// <summary>
        /// Converts a temperature in degrees Celsius into a Temperature unit.
        /// </summary>
        public static double TemperatureConversion(double value, int toUnit)
        {
            return TemperatureConversion(value, 1, toUnit);
        }

        /// <summary>
        /// Converts a temperature between Temperature unit codes, through degrees Celsius.
        /// </summary>
        public static double TemperatureConversion(double value, int fromUnit, int toUnit)
        {
            double celsius;
            switch (fromUnit)
            {
                case 2: celsius = (value - 32) * 5 / 9; break;
                case 3: celsius = value - 273.15; break;
                case 4: celsius = value * 5 / 9 - 273.15; break;
                case 5: celsius = 100 - value * 2 / 3; break;
                case 6: celsius = value * 100 / 33; break;
                case 7: celsius = value * 5 / 4; break;
                case 8: celsius = (value - 7.5) * 40 / 21; break;
                default: celsius = value; break;
            }

            switch (toUnit)
            {
                case 2: return celsius * 9 / 5 + 32;
                case 3: return celsius + 273.15;
                case 4: return (celsius + 273.15) * 9 / 5;
                case 5: return (100 - celsius) * 3 / 2;
                case 6: return celsius * 33 / 100;
                case 7: return celsius * 4 / 5;
                case 8: return celsius * 21 / 40 + 7.5;
                default: return celsius;
            }
        }

        #endregion
    }
}
