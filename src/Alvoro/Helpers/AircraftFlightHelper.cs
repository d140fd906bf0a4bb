using Alvoro.Core;
using Alvoro.Interfaces;
using Alvoro.Models;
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
	}
}
