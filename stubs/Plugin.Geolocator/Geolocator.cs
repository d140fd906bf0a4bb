// Stand-in for Plugin.Geolocator (CrossGeolocator, IGeolocator, Position): the device GPS. It
// reports the position in the setting GARVEREN_GPS ("lat,lon[,altitude]", invariant culture);
// with the setting unset the GPS is neither available nor enabled.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    /// <summary>
    /// A GPS fix.
    /// </summary>
    public class Position
    {
        /// <summary>
        /// Degrees north of the equator.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Degrees east of Greenwich.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Metres above sea level.
        /// </summary>
        public double Altitude { get; set; }
    }

    /// <summary>
    /// The device GPS.
    /// </summary>
    public interface IGeolocator
    {
        /// <summary>
        /// Accuracy asked for, in metres.
        /// </summary>
        double DesiredAccuracy { get; set; }

        /// <summary>
        /// Whether the user has location turned on.
        /// </summary>
        bool IsGeolocationEnabled { get; }

        /// <summary>
        /// Whether the device has a GPS.
        /// </summary>
        bool IsGeolocationAvailable { get; }

        /// <summary>
        /// Reads the current position.
        /// </summary>
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);

        /// <summary>
        /// Stops listening for position changes.
        /// </summary>
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    /// <summary>
    /// Gives the device GPS.
    /// </summary>
    public static class CrossGeolocator
    {
        /// <summary>
        /// The device GPS.
        /// </summary>
        public static IGeolocator Current { get; } = new SettingGeolocator();

        private class SettingGeolocator : IGeolocator
        {
            public double DesiredAccuracy { get; set; }

            public bool IsGeolocationEnabled => !string.IsNullOrEmpty(Setting);

            public bool IsGeolocationAvailable => !string.IsNullOrEmpty(Setting);

            private static string Setting => Environment.GetEnvironmentVariable("GARVEREN_GPS");

            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                if (!IsGeolocationAvailable)
                {
                    throw new InvalidOperationException("No GPS: GARVEREN_GPS is not set.");
                }
                var parts = Setting.Split(',');
                return Task.FromResult(new Position
                {
                    Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                    Altitude = parts.Length > 2 ? double.Parse(parts[2], CultureInfo.InvariantCulture) : 0
                });
            }

            public Task<bool> StopListeningAsync()
            {
                return Task.FromResult(true);
            }
        }
    }
}
