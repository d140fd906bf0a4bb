using Alvoro.DataObjects;
using Alvoro.Managers;
using System.Collections.Generic;

namespace Alvoro.Interfaces
{
    /// <summary>
    /// Interface ILegalLocationManager
    /// </summary>
    public interface ILegalLocationManager
    {
        /// <summary>
        /// Occurs when [checking legal locations changed].
        /// </summary>
        event LegalLocationManager.SelectionEventHandler CheckingLegalLocationsChanged;

        /// <summary>
        /// Occurs when [illegal locations changed].
        /// </summary>
        event LegalLocationManager.SelectionEventHandler IllegalLocationsChanged;

        /// <summary>
        /// Occurs when [is legal location changed].
        /// </summary>
        event LegalLocationManager.SelectionEventHandler IsLegalLocationChanged;

        /// <summary>
        /// Occurs when [problem establishing if legal location changed].
        /// </summary>
        event LegalLocationManager.SelectionEventHandler ProblemEstablishingIfLegalLocationChanged;

        /// <summary>
        /// Gets a value indicating whether [checking legal locations].
        /// </summary>
        /// <value><c>true</c> if [checking legal locations]; otherwise, <c>false</c>.</value>
        bool CheckingLegalLocations
        {
            // True while a check runs; read IsLegalLocation only after it clears.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is legal location.
        /// </summary>
        /// <value><c>true</c> if this instance is legal location; otherwise, <c>false</c>.</value>
        bool IsLegalLocation
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether [problem establishing if legal location].
        /// </summary>
        /// <value><c>true</c> if [problem establishing if legal location]; otherwise, <c>false</c>.</value>
        bool ProblemEstablishingIfLegalLocation
        {
            // When true, IsLegalLocation does not reflect a completed check.
            get;
        }

        /// <summary>
        /// Fetches the illegal locations.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        void FetchIllegalLocations(string latitude, string longitude);

        /// <summary>
        /// Fetches the illegal locations from flight.
        /// </summary>
        /// <param name="aircraftFlightId">The aircraft flight identifier.</param>
        void FetchIllegalLocationsFromFlight(string aircraftFlightId);

        /// <summary>
        /// Gets the illegal locations.
        /// </summary>
        /// <returns>IEnumerable&lt;LegalLocationItem&gt;.</returns>
        IEnumerable<LegalLocationItem> GetIllegalLocations();
    }
}
