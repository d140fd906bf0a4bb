/*
 * Prepares logbook browsing. It builds filter text from a short filter code, returns the logbook
 * as a mutable collection of list items, and computes totals and metrics. It also loads aircraft
 * photos by wing type and photo guid into those items.
 */
using Alvoro.Models;
using System.Collections.ObjectModel;

namespace Alvoro.Interfaces
{
    public interface ILogbookBrowseViewModelHelper
    {
        void SetFilterDescription(short filterType);

        Collection<AircraftFlightListItem> FetchLogbook();

        void CalculateMetrics();

        void SetFlightTotals();

        byte[] LoadPictureFromDevice(short wingType, string photoGuid);

        void PopulateAircraftFlightsWithAircraftPhotos(Collection<AircraftFlightListItem> aircraftFlights);

        void Load();
    }
}
