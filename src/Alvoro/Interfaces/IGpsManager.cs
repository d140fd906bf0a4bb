using GarveRen.Managers;

namespace Alvoro.Interfaces
{
    /// <summary>
    /// Interface IGpsManager
    /// </summary>
    public interface IGpsManager
    {
        /// <summary>
        /// Occurs when [gps availability changed].
        /// </summary>
        event GpsManager.GpsAvailabilityChangedEventHandler GpsAvailabilityChanged;

        /// <summary>
        /// Occurs when [gps position changed].
        /// </summary>
        event GpsManager.GpsPositionChangedEventHandler GpsPositionChanged;

        /// <summary>
        /// Gets the altitude.
        /// </summary>
        /// <value>The altitude.</value>
        double Altitude
        {
            // Value is only meaningful when HasLockOn is true.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has lock on.
        /// </summary>
        /// <value><c>true</c> if this instance has lock on; otherwise, <c>false</c>.</value>
        bool HasLockOn
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is available.
        /// </summary>
        /// <value><c>true</c> if this instance is available; otherwise, <c>false</c>.</value>
        bool IsAvailable
        {
            get;
        }

        /// <summary>
        /// Gets the latitude.
        /// </summary>
        /// <value>The latitude.</value>
        double Latitude
        {
            get;
        }

        /// <summary>
        /// Text forms of the position, ready for display or for string based location checks.
        /// </summary>
        string LatitudeLongitudeText
        {
            get;
        }

        string LatitudeText
        {
            get;
        }

        /// <summary>
        /// Gets the longitude.
        /// </summary>
        /// <value>The longitude.</value>
        double Longitude
        {
            get;
        }

        string LongitudeText
        {
            get;
        }

        /// <summary>
        /// Stops the listening.
        /// </summary>
        void StopListening();
    }
}
