namespace Alvoro.DataObjects
{
    /// <summary>
    /// A point on the map: a zone's centre or one corner of its polygon.
    /// </summary>
    public class GeoPosition
    {
        /// <summary>
        /// The elevation in metres, when known.
        /// </summary>
        public long? Elevation { get; set; }

        /// <summary>
        /// The latitude, as text.
        /// </summary>
        public string Latitude { get; set; }

        /// <summary>
        /// The longitude, as text.
        /// </summary>
        public string Longitude { get; set; }

        /// <summary>
        /// The point's place in its polygon.
        /// </summary>
        public int SequenceNumber { get; set; }
    }
}
