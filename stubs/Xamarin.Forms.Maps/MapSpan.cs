// Stand-in for Xamarin.Forms.Maps' MapSpan: the region a map shows, computed on a spherical earth.
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A region around a centre, as degrees of latitude and longitude.
    /// </summary>
    public sealed class MapSpan
    {
        private const double EarthRadiusKilometers = 6371.0;

        /// <summary>
        /// Makes a span of the given degrees around the centre, at most 90 by 180 (near a pole the
        /// longitude span of a radius grows without bound).
        /// </summary>
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0.0), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0.0), 180.0);
        }

        /// <summary>
        /// The centre of the region.
        /// </summary>
        public Position Center { get; }

        /// <summary>
        /// Height of the region in degrees of latitude.
        /// </summary>
        public double LatitudeDegrees { get; }

        /// <summary>
        /// Width of the region in degrees of longitude.
        /// </summary>
        public double LongitudeDegrees { get; }

        /// <summary>
        /// Distance from the centre to the nearer edge of the region.
        /// </summary>
        public Distance Radius
        {
            get
            {
                var latitudeKilometers = DegreesToKilometers(LatitudeDegrees / 2);
                var longitudeKilometers = DegreesToKilometers(LongitudeDegrees / 2) * Math.Cos(ToRadians(Center.Latitude));
                return Distance.FromKilometers(Math.Min(latitudeKilometers, longitudeKilometers));
            }
        }

        /// <summary>
        /// The region reaching the given distance north, south, east and west of the centre.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = KilometersToDegrees(radius.Kilometers);
            var longitudeDegrees = latitudeDegrees / Math.Cos(ToRadians(center.Latitude));
            return new MapSpan(center, 2 * latitudeDegrees, 2 * longitudeDegrees);
        }

        private static double KilometersToDegrees(double kilometers)
        {
            return kilometers / EarthRadiusKilometers * 180.0 / Math.PI;
        }

        private static double DegreesToKilometers(double degrees)
        {
            return ToRadians(degrees) * EarthRadiusKilometers;
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
