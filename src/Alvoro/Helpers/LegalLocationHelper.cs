/*
 * Formats airport and no-fly-zone ranges and reads or sets the permission flags on lists of
 * LegalLocationItem entries, each holding an airport, a no-fly zone or both references. Lookup and
 * bulk update pick the AirportItem when ItemType is 1 and the NoFlyZoneItem when it is 2. The
 * permission check looks at whichever items are non-null, whatever the ItemType. Range text uses
 * the invariant culture, so the decimal separator is always a dot.
 */
using Alvoro.DataObjects;
using Alvoro.Interfaces;
using System.Collections.Generic;
using System.Globalization;

namespace Alvoro.Helpers
{
    public class LegalLocationHelper : ILegalLocationHelper
    {
        public string AirportRangeDescription(AirportItem airportItem)
        {
            // "0.##" gives at most two decimals and drops trailing zeros: 2.5 becomes "2.5" and
            // 3.456 becomes "3.46".
            return airportItem.RangeInKilometres.ToString("0.##", CultureInfo.InvariantCulture) + " kms (" +
                        GeoHelper.KilometresToMiles(airportItem.RangeInKilometres).ToString("0.##", CultureInfo.InvariantCulture) + " miles)";
        }

        /// <summary>
        /// Stops at the first item lacking permission; an empty list returns true.
        /// </summary>
        public bool AllLocationsHavePermission(IEnumerable<LegalLocationItem> illegalLocations)
        {
            foreach (var illegalLocation in illegalLocations)
            {
                if (illegalLocation.AirportItem != null && illegalLocation.AirportItem.HavePermission == false)
                {
                    return false;
                }
                if (illegalLocation.NoFlyZoneItem != null && illegalLocation.NoFlyZoneItem.HavePermission == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first match in enumeration order with a case-sensitive comparison. Items
        /// with another ItemType are skipped, and null means no match.
        /// </summary>
        public LegalLocationItem FindIllegalLocation(string description, IEnumerable<LegalLocationItem> illegalLocations)
        {
            foreach (var location in illegalLocations)
            {
                switch (location.ItemType)
                {
                    case 1:
                        {
                            if (location.AirportItem != null)
                            {
                                if (location.AirportItem.Description == description)
                                {
                                    return location;
                                }
                            }
                            break;
                        }
                    case 2:
                        {
                            if (location.NoFlyZoneItem != null)
                            {
                                if (location.NoFlyZoneItem.Description == description)
                                {
                                    return location;
                                }
                            }
                            break;
                        }
                }
            }
            return null;
        }

        public string NoFlyZoneItemRangeDescription(NoFlyZoneItem noFlyZoneItem)
        {
            // Only zones with ZoneType 0 get range text; every other zone type gives an empty
            // string.
            return noFlyZoneItem.ZoneType == 0 ? noFlyZoneItem.RangeInKilometres.ToString("0.##", CultureInfo.InvariantCulture) + " kms (" +
                   GeoHelper.KilometresToMiles(noFlyZoneItem.RangeInKilometres).ToString("0.##", CultureInfo.InvariantCulture) +
                   " miles)" : string.Empty;
        }

        /// <summary>
        /// Changes the items in place; entries whose ItemType is neither 1 nor 2 keep their flags.
        /// </summary>
        public void SetAllPermissions(bool haveAllPermissions, IEnumerable<LegalLocationItem> illegalLocations)
        {
            // Set all permission flags to the passed in parameter
            foreach (var location in illegalLocations)
            {
                switch (location.ItemType)
                {
                    case 1:
                        {
                            if (location.AirportItem != null)
                            {
                                location.AirportItem.HavePermission = haveAllPermissions;
                            }
                            break;
                        }
                    case 2:
                        {
                            if (location.NoFlyZoneItem != null)
                            {
                                location.NoFlyZoneItem.HavePermission = haveAllPermissions;
                            }
                            break;
                        }
                }
            }
        }
    }
}
