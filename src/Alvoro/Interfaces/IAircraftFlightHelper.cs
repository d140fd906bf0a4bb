/*
 * Contract for preparing aircraft flight records: seeding a new flight from the logged-in user,
 * fetching an aircraft by its id, and asynchronously preparing the next flight.
 */
using Alvoro.Interfaces;
using Alvoro.Models;


namespace Alvoro.Interfaces
{
    public interface IAircraftFlightHelper
    {
        void SetDefaultsFromCurrentUserForNewFlight(LoginUser currentUser, AircraftFlight model);

        Aircraft FetchAircraft(IDatabaseManager databaseManager, string aircraftId);

        System.Threading.Tasks.Task SetDefaultsForNextFlight(IAlvoroMobileClient client, IDatabaseManager databaseManager, AircraftFlight flight);
    }
}
