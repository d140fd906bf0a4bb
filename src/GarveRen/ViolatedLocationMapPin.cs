using Alvoro.DataObjects;
using Xamarin.Forms.Maps;

namespace GarveRen
{
    /// <summary>
    /// One pin of a ViolatedLocationMap with the airport or no-fly zone it stands for; both are
    /// null for the pilot's own position.
    /// </summary>
    public class ViolatedLocationMapPin
    {
        /// <summary>
        /// The airport this pin marks, if any.
        /// </summary>
        public AirportItem AirportItem { get; set; }

        /// <summary>
        /// The no-fly zone this pin marks, if any.
        /// </summary>
        public NoFlyZoneItem NoFlyZoneItem { get; set; }

        /// <summary>
        /// The map pin shown for the location.
        /// </summary>
        public Pin Pin { get; set; }
    }
}
