using Alvoro.Core;
using Alvoro.Interfaces;
using Alvoro.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Alvoro.Helpers
{
	public class AircraftFlightHelper : IAircraftFlightHelper
	{
		public Aircraft FetchAircraft(IDatabaseManager databaseManager, string aircraftId)
		{
			if (string.IsNullOrEmpty(aircraftId))
				return null;
			return databaseManager.FetchAircraft(aircraftId);
		}

		/// <summary>
		/// Only fills defaults; with a null user the model is left as it is.
		/// </summary>
		public void SetDefaultsFromCurrentUserForNewFlight(LoginUser currentUser, AircraftFlight model)
		{
			//	If there is not current user, we just return with default values
			//	This is normal when the app starts for the first time and no user has logged in yet
			if (currentUser == null)
				return;

			//	Default the aircraft with the last aircraft the owner used when they logged in
			model.AircraftId = currentUser.LastAircraftId;

			//  Default the location with the last location the owner used when they logged in
			if (string.IsNullOrEmpty(model.Location))
			{
				model.Location = currentUser.LastLocation;
			}

			//  Default the operation type with the last operation type the owner used when they logged in
			if (model.OperationType == 0)
			{
				if (currentUser.LastOperationType != null)
					model.OperationType = (short)currentUser.LastOperationType;
			}
		}

		/// <summary>
		/// Keeps the stored flight's aircraft, location and operation type on the user, and its location and propellor on
		/// its aircraft, as the next flight's defaults, and stores both so that they sync.
		/// </summary>
		public async Task SetDefaultsForNextFlight(IAlvoroMobileClient client, IDatabaseManager databaseManager, AircraftFlight flight)
		{
			// The stored user is read afresh: each save replaces it.
			var currentUser = databaseManager.CurrentUser();
			if (currentUser == null)
				return;
			currentUser.LastAircraftId = flight.AircraftId;
			currentUser.LastLocation = flight.Location;
			currentUser.LastOperationType = flight.OperationType;
			await client.SaveAsync(currentUser);

			var aircraft = FetchAircraft(databaseManager, flight.AircraftId);
			if (aircraft == null)
				return;
			aircraft.LastLocation = flight.Location;
			aircraft.LastPropellor = flight.Propellor;
			await client.SaveAsync(aircraft);
		}
	}
}
