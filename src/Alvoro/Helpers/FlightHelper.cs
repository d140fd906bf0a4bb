/*
 * Builds short readable labels for flight plans and landings, and maps landing-type names to their
 * short codes and back. FlightPlanDescription takes the short operation name from the injected
 * operation helper and joins it with the location. LandingDescription does the same with the local
 * landing-type table and the dead-stick and cross-wind flags. Both fall back to a fixed
 * placeholder when nothing is set. LandingTypeSelection filters the same table by wing type to
 * list the names offered for choosing.
 */
using Alvoro.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Alvoro.Helpers
{
    public class FlightHelper : IFlightHelper
    {
        private readonly IOperationHelper _operationHelper;

        public FlightHelper(IOperationHelper operationHelper)
        {
            _operationHelper = operationHelper;
        }

        /// <summary>
        /// Example: operationType 1 and location "Field" give "VLOS, Field"; operationType 0 with a
        /// null location gives "FLIGHT PLAN", the text IconAndColorHelper.FlightPlanColor treats as
        /// unset.
        /// </summary>
        public string FlightPlanDescription(short operationType, string location)
        {
            var operationDescription = "";
            if (operationType > 0)
            { 
                // A code missing from the table yields the default pair, whose Key is null;
                // appending null adds nothing, so the label stays empty.
                operationDescription += _operationHelper.OperationTypesShort()
                                             .FirstOrDefault(x => x.Value == operationType).Key;
            }
            if (string.IsNullOrEmpty(location) == false)
            {
                if (string.IsNullOrEmpty(operationDescription) == false)
                {
                    operationDescription += ", ";
                }
                operationDescription += location;
            }
            if (string.IsNullOrEmpty(operationDescription))
            {
                operationDescription = "FLIGHT PLAN";
            }
            return operationDescription;
        }

        /// <summary>
        /// Code 0 ("Unknown") counts as unset in LandingDescription and is left out of
        /// LandingTypeSelection.
        /// </summary>
        private readonly Dictionary<string, short> _landingTypeDictionary = new Dictionary<string, short>
        {
            { "Unknown", (short)0 },
            { "Accident", (short)1 },
            { "Autorotation", (short)2 },
            { "Greaser", (short)3 },
            { "Belly", (short)4 },
            { "Bouncer", (short)5 },
            { "Hard", (short)6 },
            { "Long", (short)7 },
            { "Normal", (short)8 },
            { "Short", (short)9 },
            { "Water", (short)10 }
        };

        /// <summary>
        /// Parts are joined with ", " in a fixed order of type, dead-stick, then cross-wind; for
        /// example, 8 with both flags set gives "Normal, Dead-Stick, Cross-Wind".
        /// </summary>
        public string LandingDescription(short landingType, bool wasCrossWindLanding, bool wasDeadStickLanding)
        {
            var landingDescription = "";
            if (landingType > 0)
            {
                landingDescription += _landingTypeDictionary
                                             .FirstOrDefault(x => x.Value == landingType).Key;
            }
            if (wasDeadStickLanding == true)
            {
                if (string.IsNullOrEmpty(landingDescription) == false)
                {
                    landingDescription += ", ";
                }
                landingDescription += "Dead-Stick";
            }
            if (wasCrossWindLanding == true)
            {

                if (string.IsNullOrEmpty(landingDescription) == false)
                {
                    landingDescription += ", ";
                }
                landingDescription += "Cross-Wind";
            }
            if (string.IsNullOrEmpty(landingDescription))
            {
                landingDescription = "Unknown";
            }
            return landingDescription;
        }

        public short LandingType(string index)
        { 
            // On a name not in the table, TryGetValue leaves result at 0, so the name maps to the
            // "Unknown" code; a null name throws ArgumentNullException.
            _landingTypeDictionary.TryGetValue(index, out var result);
            return result;
        }
        public string LandingTypeDescription(short landingType)
        {
            var latestRecord = _landingTypeDictionary
                                     .FirstOrDefault(x => x.Value == landingType);
            return latestRecord.Key ?? "Unknown";
        }

        public Dictionary<string, short> LandingTypes()
        {
            // Returns the field itself, so a caller that edits it changes every later lookup here.
            return _landingTypeDictionary;
        }

        public IEnumerable<string> LandingTypeSelection(short wingType)
        {
            var landingList = new List<string>();

            foreach (var landing in _landingTypeDictionary)
            {
                if (landing.Key == "Unknown")
                {
                    continue;
                }

                var availableLandingTypes = "";
                // Only wing types 1, 2 and 3 have lists; any other value leaves the string empty
                // and the method returns an empty list.
                switch (wingType)
                {
                    case 3:
                        {
                            availableLandingTypes = "Accident,Greaser,Belly,Bouncer,Hard,Long,Normal,Short,Water";
                            break;
                        }
                    case 1:
                        {
                            availableLandingTypes = "Accident,Hard,Normal,Water";
                            break;
                        }
                    case 2:
                        {
                            availableLandingTypes = "Accident,Autorotation,Hard,Normal,Water";
                            break;
                        }
                }

                // Contains is a substring test on the comma-separated list, so a name is kept
                // whenever its text appears anywhere in that list.
                if (string.IsNullOrEmpty(availableLandingTypes)
                    || availableLandingTypes.Contains(landing.Key) == false)
                {
                    continue;
                }
                landingList.Add(landing.Key);
            }
            return landingList;
        }
    }
}
