namespace Alvoro.DataObjects
{
    /// <summary>
    /// One row of the wind dialog's altitude profile: the estimated cloud, wind, temperature and safety at one altitude.
    /// </summary>
    public class WeatherAltitudeDataPoint
    {
        public string AltitudeDescription { get; set; }

        public string CloudDescription { get; set; }

        public string CloudImage { get; set; }

        public bool CloudIsVisible { get; set; }

        public string SafetyIndexColor { get; set; }

        public string SafetyIndexDescription { get; set; }

        public string SafetyIndexImage { get; set; }

        public string TemperatureDescription { get; set; }

        public string WindAndGustSpeedDescription { get; set; }
    }
}
