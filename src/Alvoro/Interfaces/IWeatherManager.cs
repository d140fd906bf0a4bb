using GarveRen.DataObjects;
using GarveRen.Managers;
using System.Threading.Tasks;

namespace Alvoro.Interfaces
{
    /// <summary>
    /// Interface IWeatherManager
    /// </summary>
    public interface IWeatherManager
    {
        /// <summary>
        /// Occurs when [weather status changed].
        /// </summary>
        event WeatherManager.WeatherStatusChangedEventHandler WeatherStatusChanged;

        /// <summary>
        /// Gets the weather item extended.
        /// </summary>
        /// <value>The weather item extended.</value>
        WeatherItemExtended WeatherItemExtended
        {
            // Read after WeatherStatusChanged fires to get the fetched data.
            get;
        }

        /// <summary>
        /// Gets the weather status.
        /// </summary>
        /// <value>The weather status.</value>
        short WeatherStatus
        {
            get;
        }

        /// <summary>
        /// Fetches the weather from server.
        /// </summary>
        /// <returns>Task.</returns>
        Task FetchWeatherFromServer();

        /// <summary>
        /// Writes the last known weather status.
        /// </summary>
        void WriteLastKnownWeatherStatus();
    }
}
