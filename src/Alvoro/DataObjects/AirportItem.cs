using System.Collections.Generic;

namespace Alvoro.DataObjects
{
    /// <summary>
    /// An airport near a checked location; AircraftFlightAirportItem is its stored copy on a flight.
    /// </summary>
    public class AirportItem
    {
        /// <summary>
        /// The radio frequencies of the airport; never null.
        /// </summary>
        public List<AirportFrequencyItem> AirportFrequencies { get; set; } = new List<AirportFrequencyItem>();

        /// <summary>
        /// The kind of airport, as in AirportEnumerations.AirportType.
        /// </summary>
        public short AirportType { get; set; }

        /// <summary>
        /// The airport's name.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The airport's elevation in metres.
        /// </summary>
        public int ElevationMetres { get; set; }

        /// <summary>
        /// True when the airport offers scheduled services.
        /// </summary>
        public bool HasScheduledServices { get; set; }

        /// <summary>
        /// True once the pilot says permission to fly near it was given.
        /// </summary>
        public bool HavePermission { get; set; }

        /// <summary>
        /// The airport's code.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// The airport's latitude, as text.
        /// </summary>
        public string Latitude { get; set; }

        /// <summary>
        /// The airport's longitude, as text.
        /// </summary>
        public string Longitude { get; set; }

        /// <summary>
        /// The radius around the airport, in kilometres, within which flying needs permission.
        /// </summary>
        public int RangeAllowedKilometres { get; set; }

        /// <summary>
        /// How far the checked location is from the airport, in kilometres.
        /// </summary>
        public int RangeInKilometres { get; set; }
    }
}
