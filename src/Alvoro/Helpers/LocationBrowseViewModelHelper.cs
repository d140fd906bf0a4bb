/*
 * Answers whether any logbook flight was recorded at a given location, comparing each flight's
 * location after upper-casing and trimming it.
 */
using System.Collections.Generic;
using System.Linq;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.ViewModels;

namespace Alvoro.Helpers
{
    public class LocationBrowseViewModelHelper : ILocationBrowseViewModelHelper
    {
        private readonly LocationBrowseViewModel _model;

        public LocationBrowseViewModelHelper(LocationBrowseViewModel model)
        {
            _model = model;
        }

        public bool LogbookContainsLocation(IEnumerable<AircraftFlight> logbook, string location)
        {
            // The argument itself is not normalized, so callers must pass upper-case, trimmed
            // text; for example, "Field" never matches a stored "field ".
            AircraftFlight flightRecord = logbook.FirstOrDefault(x => x.Location.ToUpperInvariant().Trim() == location);
            return flightRecord != null;
        }
    }
}
