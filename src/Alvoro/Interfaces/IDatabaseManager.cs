/*
 * Declares the app's data store contract over the Azure mobile client: synchronous fetches of
 * model objects, generic asynchronous insert, update and delete, per-type pull, purge and
 * internal-list refresh, and a single push. Fetches come in two kinds: the Fetch_XList methods
 * return a whole list per model type, while FetchX(id) and the logbook methods narrow by an
 * identifier or by flight state. Collection results let a caller add or remove items, and
 * IEnumerable results offer no such members. Initialise, the client and login setters and the two
 * initialisation checks expose setup state that callers can query.
 */
using Alvoro.Models;
using Microsoft.WindowsAzure.MobileServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Alvoro.Interfaces
{
    public interface IDatabaseManager
    {
        Task SetHasRatedApp(bool hasRatedApp);

        Task<bool> UpdateRatingFuncCount();

        Task UpdateLastUsage();

        short CheckLicense();

        LoginUser CurrentUser();

        Task DeleteAsync<T>(T model);

        IEnumerable<AircraftFlightAirportItem> Fetch_AircraftFlightAirportItemList();

        Collection<AircraftFlight> Fetch_AircraftFlightList();

        IEnumerable<AircraftFlightNoFlyZoneItem> Fetch_AircraftFlightNoFlyZoneItemList();

        IEnumerable<AircraftFlightNoFlyZoneItemPolygon> Fetch_AircraftFlightNoFlyZoneItemPolygonList();

        Collection<Aircraft> Fetch_AircraftList();

        IEnumerable<BatteryCycleHistory> Fetch_BatteryCycleHistoryList();

        Collection<Battery> Fetch_BatteryList();

        Collection<LocationSelection> Fetch_LocationSelectionList();

        Aircraft FetchAircraft(string id);

        AircraftFlight FetchAircraftFlight(string id);

        Collection<Aircraft> FetchAircraftList();

        IEnumerable<AircraftFlight> FetchAircraftLogbook(string aircraftId);

        Battery FetchBattery(string id);

        BatteryCycleHistory FetchBatteryCycleHistory(string id);

        IEnumerable<BatteryCycleHistory> FetchBatteryCycles(string batteryId);

        IMobileServiceClient FetchClientService();

        AircraftFlight FetchLastFlight();

        AircraftFlight FetchLastFlightWithTransmitterPosition();

        IEnumerable<AircraftFlight> FetchUserLogbook();

        IEnumerable<AircraftFlight> FetchUserLogbookIncludingDeletedFlights();

        bool HasActiveAircraft();

        bool HasAircraftFlights();

        Task Initialise();

        /// <summary>
        /// Omitting updateInternalList passes true, so a caller has to pass false explicitly to opt
        /// out of the list update the parameter controls.
        /// </summary>
        Task InsertAsync<T>(T model, bool updateInternalList = true);

        bool IsClientInitialised();

        bool IsDatabaseInitialised();

        /// <summary>
        /// The count is a long, matching the width of the pending-operation count in the Azure
        /// mobile client's offline sync.
        /// </summary>
        long PendingOperations();

        /// <summary>
        /// Pull and purge pick their table by a System.Type argument, whereas PushAsync below takes
        /// no type.
        /// </summary>
        Task PullAsync(System.Type type);

        Task PurgeAsync(System.Type type);

        Task PushAsync();

        Task RefreshInternalList(System.Type type);

        Task RefreshInternalList_Aircraft(string aircraftId);

        Task RefreshInternalList_AircraftFlight();

        Task RefreshInternalList_Batteries(string batteryId);

        /// <summary>
        /// Takes the concrete MobileServiceClient, while FetchClientService hands back only the
        /// IMobileServiceClient interface.
        /// </summary>
        void SetClientService(MobileServiceClient mobileServiceClient);

        void SetIsInitialised(bool isInitialised);

        void SetLoginUser(LoginUser loginUser);

        Task UpdateAsync<T>(T model);
    }
}
