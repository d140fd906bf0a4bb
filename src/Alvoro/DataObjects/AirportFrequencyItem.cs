namespace Alvoro.DataObjects
{
    /// <summary>
    /// One radio frequency of an airport.
    /// </summary>
    public class AirportFrequencyItem
    {
        /// <summary>
        /// What the frequency is for (tower, ground...).
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The frequency in MHz.
        /// </summary>
        public decimal FrequencyMhz { get; set; }
    }
}
