/*
 * Works over a sequence of LegalLocationItem entries. It can find one entry by its description,
 * test whether all entries have a permission, or set that permission on all of them. It also
 * builds range text for an airport item or a no-fly-zone item.
 */
using Alvoro.DataObjects;
using System.Collections.Generic;

namespace Alvoro.Interfaces
{
    public interface ILegalLocationHelper
    {
        bool AllLocationsHavePermission(IEnumerable<LegalLocationItem> illegalLocations);

        LegalLocationItem FindIllegalLocation(string description, IEnumerable<LegalLocationItem> illegalLocations);

        string AirportRangeDescription(AirportItem airportItem);

        string NoFlyZoneItemRangeDescription(NoFlyZoneItem noFlyZoneItem);

        void SetAllPermissions(bool haveAllPermissions, IEnumerable<LegalLocationItem> illegalLocations);
    }
}
