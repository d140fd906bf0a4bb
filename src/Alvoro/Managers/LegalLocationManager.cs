using Alvoro.DataObjects;
using Alvoro.Enumerations;
using Alvoro.Interfaces;
using Alvoro.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvoro.Managers
{
    /// <summary>
    /// This manager class is responsible for managing the process of checking for legal locations.
    /// It does this by fetching the geographical locations of airports and no-fly zones in the vicinity
    /// of the specified location and then comparing those locations to the users requested location, checking 
    /// if any of the airports and no-fly zones are too close to the users location.
    /// </summary>
    public class LegalLocationManager : ILegalLocationManager
    {
        private bool _checkingLegalLocations;
        private readonly IDatabaseManager _databaseManager;
        private IEnumerable<LegalLocationItem> _illegalLocations = new List<LegalLocationItem>();        
        private bool _isLegalLocation;
        private readonly INetworkManager _networkManager;
        private bool _problemEstablishingIfLegalLocation;        

        public LegalLocationManager(IDatabaseManager databaseManager, INetworkManager networkManager)
        {
            _databaseManager = databaseManager;
            _networkManager = networkManager;
        }

        public event SelectionEventHandler CheckingLegalLocationsChanged;
        public event SelectionEventHandler IllegalLocationsChanged;
        public event SelectionEventHandler IsLegalLocationChanged;
        public event SelectionEventHandler ProblemEstablishingIfLegalLocationChanged;

        public bool CheckingLegalLocations
        {
            get => _checkingLegalLocations;
            private set
            {
                _checkingLegalLocations = value;
                CheckingLegalLocationsChanged?.Invoke();
            }
        }        

        public bool IsLegalLocation
        {
            get => _isLegalLocation;
            private set
            {
                _isLegalLocation = value;
                IsLegalLocationChanged?.Invoke();
            }
        }

        public bool ProblemEstablishingIfLegalLocation
        { 
            get => _problemEstablishingIfLegalLocation;
            private set
            {
                _problemEstablishingIfLegalLocation = value;
                ProblemEstablishingIfLegalLocationChanged?.Invoke();
            }
        }
        
        /// <summary>
        /// async void means callers cannot await completion or catch failures, so results arrive
        /// only through the change events.
        /// </summary>
        public async void FetchIllegalLocations(string latitude, string longitude)
        {                                                                                            
            // Empty or null coordinates leave every state untouched, including the previous list
            // and legality flag.
            if (string.IsNullOrEmpty(latitude) || string.IsNullOrEmpty(longitude)) return;
            // The flag is cleared before any early return, so a missing network, a call already in
            // progress or a failed call all leave the location reported as not legal.
            IsLegalLocation = false;

            //	Check if we have network access, if we are not connected to the internet we cannot check for illegal locations
            if (!_networkManager.NetworkAvailability())
            {
                // With no network the list is emptied but ProblemEstablishingIfLegalLocation is
                // not set, so listeners see an empty list with IsLegalLocation false.
                IllegalLocations = new List<LegalLocationItem>();
                return;
            }
            
            // A second request while one is running is dropped rather than queued, so its
            // coordinates are never checked; the list was still not reset here.
            if (CheckingLegalLocations) return;
            CheckingLegalLocations = true;

            try
            {                
                //  Invoke the azure api funcation in order to fetch the illegal locations close to the specified location
                IEnumerable<LegalLocationItem> result = await _databaseManager.FetchClientService().InvokeApiAsync<IEnumerable<LegalLocationItem>>("Legality/IsLocationLegal", System.Net.Http.HttpMethod.Get, new Dictionary<string, string>() { { "latitude", latitude }, { "longitude", longitude } });

                //  Update any listening UI components of the legal locations that were found; no
                //  content (a null result) means none were found
                IllegalLocations = result ?? new List<LegalLocationItem>();

                //  If no illegal locations are found it must mean the aircraft is in a legal location
                IsLegalLocation = !IllegalLocations.Any();
                ProblemEstablishingIfLegalLocation = false;
            }
            catch 
            {
                // Any exception from the service call ends here; the finally block still clears
                // CheckingLegalLocations so later calls are not blocked.
                IllegalLocations = new List<LegalLocationItem>();
                ProblemEstablishingIfLegalLocation = true;
            }
            finally
            {
                CheckingLegalLocations = false;
            }
        }

        /// <summary>
        /// Rebuilds the check from locally stored flight records; every stored airport and zone is
        /// listed, and the flight counts as legal only when all of them have permission.
        /// </summary>
        public void FetchIllegalLocationsFromFlight(string aircraftFlightId)
        {
            Collection<LegalLocationItem> illegalLocations = new Collection<LegalLocationItem>();
            bool anyIllegalLocations = false;

            //	Check if any of the airports are illegal for the given flight
            IEnumerable<AircraftFlightAirportItem> airports = _databaseManager.Fetch_AircraftFlightAirportItemList().Where(x => x.AircraftFlightId == aircraftFlightId);
            foreach (AircraftFlightAirportItem item in airports)
            {
                AirportItem airportItem = new AirportItem
                {
                    AirportType = item.AirportType,
                    Description = item.Description,
                    ElevationMetres = item.ElevationMetres,
                    HavePermission = item.HasAgreed,
                    HasScheduledServices = item.HasScheduledServices,
                    Identifier = item.Identifier,
                    Latitude = item.Latitude,
                    Longitude = item.Longitude,
                    RangeAllowedKilometres = item.RangeAllowedKilometres,
                    RangeInKilometres = item.RangeKilometres
                };
                //  If any of the airports do not have permission, then the flight is illegal
                if (!airportItem.HavePermission)
                {
                    anyIllegalLocations = true;
                }
                // ItemType 1 marks an airport entry and 2 marks a no-fly zone entry; consumers
                // pick AirportItem or NoFlyZoneItem by this value.
                LegalLocationItem legalLocationItem = new LegalLocationItem { AirportItem = airportItem, ItemType = 1 };
                illegalLocations.Add(legalLocationItem);
            }

            //  Check if any of the no fly zones are illegal for the given flight
            IEnumerable<AircraftFlightNoFlyZoneItem> noFlyZoneItems = _databaseManager.Fetch_AircraftFlightNoFlyZoneItemList().Where(x => x.AircraftFlightId == aircraftFlightId);
            foreach (AircraftFlightNoFlyZoneItem item in noFlyZoneItems)
            {
                NoFlyZoneItem noFlyZoneItem = new NoFlyZoneItem
                {

                    Description = item.Description,
                    Authority = item.Authority,
                    ElevationMetres = item.ElevationMetres,
                    HavePermission = item.HasAgreed,
                    AbsolutelyNoFly = item.IsAbsoluteNoFly,
                    ValidFrom = item.ValidFrom,
                    ValidTo = item.ValidTo,
                    ZoneCategory = item.ZoneCategory,
                    ZoneType = item.ZoneType
                };
                //  If any of the no fly zones do not have permission, then the flight is illegal
                if (!noFlyZoneItem.HavePermission)
                {
                    anyIllegalLocations = true;
                }

                // Only zone type 0 gets a centre point and allowed range; other types rely on the
                // polygon points alone.
                if (item.ZoneType == 0)
                {
                    noFlyZoneItem.Position.Latitude = item.Latitude;
                    noFlyZoneItem.Position.Longitude = item.Longitude;
                    noFlyZoneItem.RangeAllowed = item.RangeAllowedMetres;
                }

                //	Fetch all the geo-positions which make up the polygon
                IEnumerable<AircraftFlightNoFlyZoneItemPolygon> noFlyZoneItemPolygons = _databaseManager.Fetch_AircraftFlightNoFlyZoneItemPolygonList().Where(x => x.AircraftFlightNoFlyZoneItemId == item.Id).OrderBy(x => x.SequenceNumber);
                foreach (AircraftFlightNoFlyZoneItemPolygon noFlyZoneItemPolygon in noFlyZoneItemPolygons)
                {
                    GeoPosition geoPosition = new GeoPosition { Elevation = noFlyZoneItemPolygon.ElevationMetres, Latitude = noFlyZoneItemPolygon.Latitude, Longitude = noFlyZoneItemPolygon.Longitude, SequenceNumber = noFlyZoneItemPolygon.SequenceNumber };
                    noFlyZoneItem.AreaPolygon.Add(geoPosition);
                }

                LegalLocationItem legalLocationItem = new LegalLocationItem { NoFlyZoneItem = noFlyZoneItem, ItemType = 2 };
                illegalLocations.Add(legalLocationItem);
            }

            // Unlike the online check, this path never changes ProblemEstablishingIfLegalLocation
            // or CheckingLegalLocations.
            IllegalLocations = illegalLocations;
            IsLegalLocation = !anyIllegalLocations;
        }

        public IEnumerable<LegalLocationItem> GetIllegalLocations()
        {
            return _illegalLocations;
        }

        /// <summary>
        /// Private setter wrapper so every assignment raises IllegalLocationsChanged.
        /// </summary>
        private IEnumerable<LegalLocationItem> IllegalLocations
        {
            get => _illegalLocations;
            set 
            {
                _illegalLocations = value;
                IllegalLocationsChanged?.Invoke();
            }
        }

        public delegate void SelectionEventHandler();
    }
}
