/*
 * Tests a sequence of logbook flights against a location string and gives a yes-or-no answer.
 */
using Alvoro.Models;
using System.Collections.Generic;

namespace Alvoro.Interfaces
{
    public interface ILocationBrowseViewModelHelper
    {
        bool LogbookContainsLocation(IEnumerable<AircraftFlight> logbook, string location);
    }
}
