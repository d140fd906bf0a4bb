/*
 * Holds two parallel tables of operation types, one with long names and one with short names,
 * sharing codes 0 to 5, and offers lookups on them. FlightHelper uses the short table to build
 * flight plan labels.
 */
using Alvoro.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Alvoro.Helpers
{
    public class OperationHelper : IOperationHelper
    {
        private readonly Dictionary<string, short> _operationTypesDictionary = new Dictionary<string, short>
        {
            { "Unknown", (short)0 },
            { "VLOS - Visual Line of Sight", (short)1 },
            { "EVLOS - Extended Visual Line of Sight", (short)2 },
            { "BLOS - Beyond Line of Sight", (short)3 },
            { "FPV - First Person View", (short)4 },
            { "RVLOS - Restricted Visual Line of Sight", (short)5}
        };
        private readonly Dictionary<string, short> _operationTypesShortDictionary = new Dictionary<string, short>
        {
            { "Unknown", (short)0 },
            { "VLOS", (short)1 },
            { "EVLOS", (short)2 },
            { "BLOS", (short)3 },
            { "FPV", (short)4 },
            { "RVLOS", (short)5}
        };

        public string OperationTypeDescription(short operationType)
        {
		    // A code outside 0 to 5 matches nothing; the default pair's null Key then becomes
		    // "Unknown".
		    var mostRecentModel = _operationTypesDictionary
		                                 .FirstOrDefault(x => x.Value == operationType);
		    return mostRecentModel.Key ?? "Unknown";
        }

        public Dictionary<string, short> OperationTypes()
        {
            // Both getters return the fields themselves, so a caller that edits them changes every
            // later lookup, including OperationTypeDescription.
            return _operationTypesDictionary;
        }
        public Dictionary<string, short> OperationTypesShort()
        {
            return _operationTypesShortDictionary;
        }

    }
}
