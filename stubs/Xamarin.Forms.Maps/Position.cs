// Stand-in for Xamarin.Forms.Maps' Position: a point on the earth in degrees.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Latitude and longitude in degrees.
    /// </summary>
    public struct Position
    {
        /// <summary>
        /// Makes a position.
        /// </summary>
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Degrees north of the equator.
        /// </summary>
        public double Latitude { get; }

        /// <summary>
        /// Degrees east of Greenwich.
        /// </summary>
        public double Longitude { get; }
    }
}
