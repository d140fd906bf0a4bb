/*
 * Decides, from the current and last positions, whether the cached illegal-location list can
 * answer a legality check or a new lookup must start. The class holds no state; the legal location
 * manager passed in holds the list.
 */
#region Using Directives

using System;
using System.Linq;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using Alvoro.Models;
using Alvoro.Enumerations;
using Alvoro.Core;
using System.Globalization;

#endregion

namespace Alvoro.Helpers
{
    public class LocationManagerHelper : ILocationManagerHelper
    {
        #region Constructor
        public LocationManagerHelper()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns null whenever a fetch is started: when there is no last position, or when the
        /// new position is more than 30 m from it. Within 30 m it returns true exactly when the
        /// manager's current illegal-location list is empty, so callers must treat null as not yet
        /// known. Coordinates are parsed with the invariant culture.
        /// </summary>
        public bool? CheckLocation(ILegalLocationManager legalLocationManager, string latitude, string longitude, string lastLatitude, string lastLongitude)
        {
            if (string.IsNullOrEmpty(lastLatitude) || string.IsNullOrEmpty(lastLongitude))
            {
                legalLocationManager.FetchIllegalLocations(latitude, longitude);
                return null;
            }
            else
            {
                double distanceInMetres = GeoHelper.DistanceTo(
                    Convert.ToDouble(latitude, CultureInfo.InvariantCulture),
                    Convert.ToDouble(longitude, CultureInfo.InvariantCulture),
                    Convert.ToDouble(lastLatitude, CultureInfo.InvariantCulture),
                    Convert.ToDouble(lastLongitude, CultureInfo.InvariantCulture),
                    'm'
                    );

                if (distanceInMetres > 30)
                {
                    legalLocationManager.FetchIllegalLocations(latitude, longitude);
                }
                else
                {
                    return !(legalLocationManager.GetIllegalLocations().Any());
                }

                return null;
            }
        }

        #endregion
    }
}
