// Stand-in for Xamarin.Forms.Maps' Pin and PinType: a marker on the map.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Kinds of map pin.
    /// </summary>
    public enum PinType
    {
        Place
    }

    /// <summary>
    /// A marker at a position, with a label and an address.
    /// </summary>
    public class Pin
    {
        /// <summary>
        /// The kind of pin.
        /// </summary>
        public PinType Type { get; set; }

        /// <summary>
        /// Where the pin stands.
        /// </summary>
        public Position Position { get; set; }

        /// <summary>
        /// The pin's title.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The pin's second line.
        /// </summary>
        public string Address { get; set; }
    }
}
