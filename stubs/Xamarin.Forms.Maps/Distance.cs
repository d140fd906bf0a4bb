// Stand-in for Xamarin.Forms.Maps' Distance: a length on the map.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A distance in metres.
    /// </summary>
    public struct Distance
    {
        /// <summary>
        /// Makes a distance of the given metres.
        /// </summary>
        public Distance(double meters)
        {
            Meters = meters;
        }

        /// <summary>
        /// The distance in metres.
        /// </summary>
        public double Meters { get; }

        /// <summary>
        /// The distance in kilometres.
        /// </summary>
        public double Kilometers => Meters / 1000.0;

        /// <summary>
        /// Makes a distance of the given kilometres.
        /// </summary>
        public static Distance FromKilometers(double kilometers)
        {
            return new Distance(kilometers * 1000.0);
        }
    }
}
