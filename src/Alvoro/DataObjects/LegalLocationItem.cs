namespace Alvoro.DataObjects
{
    /// <summary>
    /// One airport or no-fly zone whose area holds a checked location, as the legality check returns it.
    /// </summary>
    public class LegalLocationItem
    {
        /// <summary>
        /// 1 for an airport (AirportItem is set), 2 for a no-fly zone (NoFlyZoneItem is set), as in
        /// LegalLocationEnumerations.ItemType.
        /// </summary>
        public int ItemType { get; set; }

        /// <summary>
        /// The airport, when ItemType is 1.
        /// </summary>
        public AirportItem AirportItem { get; set; }

        /// <summary>
        /// The no-fly zone, when ItemType is 2.
        /// </summary>
        public NoFlyZoneItem NoFlyZoneItem { get; set; }
    }
}
