/*
 * Computes the great-circle distance between two latitude/longitude points and converts kilometres
 * to miles; both methods are static and pure.
 */
#region Using Directives

#endregion

namespace Alvoro.Helpers
{
    public static class GeoHelper
    {
        #region Public Methods
        //::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        //:: This function returns the distance between 2 GPS coordinates.    :
        //:: Params are in Decimal Degrees (DD)                                :
        //:: Unit types:
        //:: 'm' for meters
        //:: 'K' for kilometers
        //:: 'N' for nautical miles
        //:: 'M' for statute miles                                            :
        //::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        public static double DistanceTo(double lat1, double lon1, double lat2, double lon2, char unit = 'K')
        {
            // Uses the spherical law of cosines: the cosine of the central angle comes from the
            // two latitudes and the longitude difference, each converted from degrees to radians.
            double theta = lon1 - lon2;

            double rlat1 = System.Math.PI * lat1 / 180;
            double rlat2 = System.Math.PI * lat2 / 180;
            double rtheta = System.Math.PI * theta / 180;

            double dist = System.Math.Sin(rlat1) * System.Math.Sin(rlat2) + System.Math.Cos(rlat1) * System.Math.Cos(rlat2) * System.Math.Cos(rtheta);
            // Rounding can push the cosine slightly past ±1 for identical or antipodal points,
            // where Acos would return NaN; clamping keeps the result defined.
            dist = System.Math.Max(-1.0, System.Math.Min(1.0, dist));
            dist = System.Math.Acos(dist);

            dist = dist * 180 / System.Math.PI;
            // The angle in degrees times 60 gives nautical miles at one per minute of arc. Times
            // 1.1515 turns that into statute miles, the base that the unit switch scales from.
            dist = dist * 60 * 1.1515;

            switch (unit)
            {
                case 'M':
                    return dist;
                case 'K':
                    return dist * 1.609344;
                case 'N':
                    return dist * 0.8684;
                case 'm':
                    return dist * 1.609344 * 1000;
            }

            // A unit character not listed yields 0 rather than an error.
            return 0;
        }

        public static double KilometresToMiles(double kilometres)
        {
            return kilometres * 0.621371;
        }
        #endregion
    }
}
