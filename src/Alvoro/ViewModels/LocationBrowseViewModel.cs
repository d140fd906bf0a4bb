/*
 * Builds a browse list of distinct flight locations from the user's logbook, deleted flights
 * included. Load drops rows whose location is exactly "LOCATION", normalises each remaining
 * location to trimmed upper case, and skips locations the helper reports as already collected. The
 * sorted result becomes MasterList.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.Models;
using GarveRen;

namespace Alvoro.ViewModels
{
	public class LocationBrowseViewModel : BrowseViewModelBase<AircraftFlight>
	{
		private ILocationBrowseViewModelHelper _locationBrowseViewModelHelper;
		public ILocationBrowseViewModelHelper LocationBrowseViewModelHelper { get => _locationBrowseViewModelHelper ?? (_locationBrowseViewModelHelper = new LocationBrowseViewModelHelper(this)); set => _locationBrowseViewModelHelper = value; }

		public LocationBrowseViewModel(IIocContainer iocContainer) : base(iocContainer, null, "AircraftFlightUpdated", false, true)
		{
		}

		public override void Load()
		{
			var flights = IocContainer.DatabaseManager.FetchUserLogbookIncludingDeletedFlights();
			// The raw value is compared, so only an exact "LOCATION" is dropped; "Location" passes
			// this filter and is later normalised to "LOCATION".
			var flightsExcludingLocationHeader = new ObservableCollection<AircraftFlight>(from f in flights where f.Location != "LOCATION" select f);
			var onlyLocation = new ObservableCollection<AircraftFlight>();
			foreach (var f in flightsExcludingLocationHeader)
			{
				// Normalising before the duplicate check means "Paris " and "paris" both arrive as
				// "PARIS".
				var location = f.Location.ToUpperInvariant().Trim();
				if (LocationBrowseViewModelHelper.LogbookContainsLocation(onlyLocation, location))
					continue;
				// Each entry is a new flight carrying only the normalised location.
				onlyLocation.Add(new AircraftFlight { Location = location });
			}
			// Sorts by the normalised location string.
			var sortedList = onlyLocation.OrderBy(x => x.Location).Distinct();
			MasterList = new ObservableCollection<AircraftFlight>(sortedList);
		}
	}
}
