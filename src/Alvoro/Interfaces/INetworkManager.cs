using GarveRen.Managers;

namespace Alvoro.Interfaces
{
    /// <summary>
    /// Interface INetworkManager
    /// </summary>
    public interface INetworkManager
    {
        /// <summary>
        /// Occurs when [network availability changed].
        /// </summary>
        event NetworkManager.NetworkAvailabilityChangedEventHandler NetworkAvailabilityChanged;

        /// <summary>
        /// Gets a value indicating whether this instance is network available.
        /// </summary>
        /// <value><c>true</c> if this instance is network available; otherwise, <c>false</c>.</value>
        bool IsNetworkAvailable
        {
            // Cached state; NetworkAvailability performs the check itself.
            get;
        }

        /// <summary>
        /// Networks the availability.
        /// </summary>
        /// <returns><c>true</c> if the network is available, <c>false</c> otherwise.</returns>
        bool NetworkAvailability();
    }
}
