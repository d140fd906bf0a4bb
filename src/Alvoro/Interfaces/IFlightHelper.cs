/*
 * Maps flight codes held as short values to and from display text. It covers landing and flight
 * plan descriptions, the name-to-code LandingTypes dictionary, and LandingTypeSelection, which
 * returns landing names for a given wing-type code.
 */
using System.Collections.Generic;

namespace Alvoro.Interfaces
{
    public interface IFlightHelper
    {
        string FlightPlanDescription(short operationType, string location);

        string LandingDescription(short landingType, bool wasCrossWindLanding, bool wasDeadStickLanding);

        short LandingType(string index);

        string LandingTypeDescription(short landingType);

        Dictionary<string, short> LandingTypes();

        IEnumerable<string> LandingTypeSelection(short wingType);
    }
}
