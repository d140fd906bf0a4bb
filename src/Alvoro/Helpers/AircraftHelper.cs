/*
 * Maps short codes for application, engine and wing types to display names. Each lookup searches
 * its dictionary's pairs by value and falls back to "Unknown" when no code matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace Alvoro.Helpers
{
	public static class AircraftHelper
	{
        /// <summary>
        /// The names are keys and the codes are values, so the reverse lookups below return the
        /// first name whose code matches.
        /// </summary>
        public static readonly Dictionary<string, short> ApplicationTypes = new Dictionary<string, short>() { { "Unknown", 0 }, { "Private", 1 }, { "Commercial", 2 } };
        public static readonly Dictionary<string, short> EngineTypes = new Dictionary<string, short>() { { "Unknown", 0 }, { "Electric", 1 }, { "Internal Combustion", 2 }, { "Turbine", 3 }, { "None", 4 } };
        public static readonly Dictionary<string, short> WingTypes = new Dictionary<string, short>() { { "Unknown", 0 }, { "Multi-Rotor", 1 }, { "Rotary Wing", 2 }, { "Fixed Wing", 3 } };
        
        public static string ApplicationDescription(short applicationType)
        {
            // When no value matches, FirstOrDefault yields a default pair whose Key is null, and
            // that becomes "Unknown". For example, applicationType 7 gives "Unknown".
            string applicationDescription = ApplicationTypes.FirstOrDefault(x => x.Value == applicationType).Key;
            if (applicationDescription == null) return "Unknown";
            return applicationDescription;
        }

        public static string EngineTypeDescription(short engineType)
        {
            string engineTypeDescription = EngineTypes.FirstOrDefault(x => x.Value == engineType).Key;
            if (engineTypeDescription == null) return "Unknown";
            return engineTypeDescription;
        }

        public static string WingTypeDescription(short wingType)
        {
            // Wing code 3 yields "Fixed Wing", and code 9 yields "Unknown".
            string wingTypeDescription = WingTypes.FirstOrDefault(x => x.Value == wingType).Key;
            if (wingTypeDescription == null) return "Unknown";
            return wingTypeDescription;
        }
	}
}
