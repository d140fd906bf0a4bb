/*
 * Builds the aircraft list for the browse page. Aircraft records from the database are copied into
 * list items, filtered by the view model's active/retired and wing-type switches, given a picture,
 * and stored as the model's MasterList. After the list is stored, the filter caption is rebuilt
 * with the item count, and each listed aircraft gets its flight count and summed HobbsMeter from
 * the flight table. All state lives on the view model passed to the constructor: the helper reads
 * its filter flags and writes its list and caption.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.ViewModels;
using Xamarin.Forms;

namespace Alvoro.Helpers
{
    public class AircraftBrowseViewModelHelper : IAircraftBrowseViewModelHelper
    {
        /// <summary>
        /// View model whose filter flags are read and whose MasterList and FilterDescription are
        /// written; every method reaches the database and photo services through its IocContainer.
        /// </summary>
        private readonly AircraftBrowseViewModel _model;

        public AircraftBrowseViewModelHelper(AircraftBrowseViewModel model)
        {
            _model = model;
        }

        public void Load()
        {
            // On load - the Aircraft List Page gets its information from the local sqlite database.
            IEnumerable<AircraftListItem> dbAircraftList = FetchAircraft(_model.IocContainer.DatabaseManager.FetchAircraftList());

            ObservableCollection<AircraftListItem> aircraftList = new ObservableCollection<AircraftListItem>();

            // An aircraft is added only if it passes both the status check and the wing-type
            // check; with both the active and retired switches off, nothing passes and the list is
            // empty.
            foreach (AircraftListItem aircraft in dbAircraftList)
            {
                if (aircraft.IsRetired && !_model.FilterIncludeRetiredAircraft)
                {
                    continue;
                }

                if (!aircraft.IsRetired && !_model.FilterIncludeActiveAircraft)
                {
                    continue;
                }

                // Wing type 2 is gated by the rotary-wing switch, 1 by the multi-rotor switch, and
                // every other value by the fixed-wing switch. Inside the switch, continue skips to
                // the next aircraft, while break leaves the switch and reaches the Add below.
                switch (aircraft.WingType)
                {
                    case 2:
                        if (!_model.FilterIncludeRotaryWing)
                        {
                            continue;
                        }

                        break;
                    case 1:
                        if (!_model.FilterIncludeMultiRotor)
                        {
                            continue;
                        }

                        break;
                    default:
                        if (!_model.FilterIncludeFixedWing)
                        {
                            continue;
                        }

                        break;
                }

                aircraftList.Add(aircraft);
            }

            // Pictures are loaded only for aircraft that survived filtering, and the image file
            // name sent with the photo guid follows the same wing-type split as the filter above.
            foreach (AircraftListItem aircraft in aircraftList)
            {
                switch (aircraft.WingType)
                {
                    case 2:
                        aircraft.Picture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(aircraft.PhotoGuid, "helicopter.png");
                        break;
                    case 1:
                        aircraft.Picture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(aircraft.PhotoGuid, "drone.png");
                        break;
                    default:
                        aircraft.Picture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(aircraft.PhotoGuid, "aircraft.png");
                        break;
                }
            }

            // MasterList must be assigned before the next two calls, because the caption reads its
            // Count and the totals loop iterates it.
            _model.MasterList = aircraftList;

            SetFilterDescription();

            UpdateAircraftFlightTotals();
        }

        public void SetFilterDescription()
        {
            // Stays UNKNOWN when neither status switch is on. Example: with only active included
            // and 4 listed items, the caption is "ACTIVE " plus the upper-cased plural text, then
            // " (4)".
            string description = "UNKNOWN";
            if (_model.FilterIncludeActiveAircraft && _model.FilterIncludeRetiredAircraft)
            {
                description = "ALL " + _model.IocContainer.AppContextManager.AircraftPluralText().ToUpperInvariant();
            }
            else if (_model.FilterIncludeActiveAircraft)
            {
                description = "ACTIVE " + _model.IocContainer.AppContextManager.AircraftPluralText().ToUpperInvariant();
            }
            else if (_model.FilterIncludeRetiredAircraft)
            {
                description = "RETIRED " + _model.IocContainer.AppContextManager.AircraftPluralText().ToUpperInvariant();
            }

            // When MasterList is null, the count suffix is left off and only the status text is
            // shown.
            if (_model.MasterList != null)
            {
                _model.FilterDescription = description + " (" + _model.MasterList.Count + ")";
            }
            else
            {
                _model.FilterDescription = description;
            }
        }

        /// <summary>
        /// Overwrites HobbsMeter and TotalNumberOfFlights on every item in MasterList, so
        /// MasterList must already be set. The flight list is fetched again for each aircraft and
        /// narrowed to that aircraft's flights not deleted by the user.
        /// </summary>
        public void UpdateAircraftFlightTotals()
        {
            foreach (AircraftListItem aircraft in _model.MasterList)
            {
                long hobbsMeter = 0;
                int totalNumberOfFlights = 0;

                IEnumerable<AircraftFlight> Flights = _model.IocContainer.DatabaseManager.Fetch_AircraftFlightList().Where(x => x.AircraftId == aircraft.Id && x.IsDeletedByUser == false);
                foreach (AircraftFlight Flight in Flights)
                {
                    // Every matching flight is counted, but only positive HobbsMeter values are
                    // summed; flights of 30, 0 and -5 give 3 flights and a total of 30.
                    totalNumberOfFlights += 1;
                    if (Flight.HobbsMeter <= 0)
                    {
                        continue;
                    }

                    hobbsMeter += Flight.HobbsMeter;
                }

                aircraft.HobbsMeter = hobbsMeter;
                aircraft.TotalNumberOfFlights = totalNumberOfFlights;
            }
        }

        /// <summary>
        /// Copies each database Aircraft field by field into a new AircraftListItem, keeping source
        /// order. Picture, HobbsMeter and TotalNumberOfFlights are not set here; Load fills them
        /// afterwards.
        /// </summary>
        private IEnumerable<AircraftListItem> FetchAircraft(IEnumerable<Aircraft> dbAircraft)
        {
            ObservableCollection<AircraftListItem> aircraftList = new ObservableCollection<AircraftListItem>();

            foreach (Aircraft aircraft in dbAircraft)
            {
                AircraftListItem aircraftListItem = new AircraftListItem
                {
                    AirframeSerialNumber = aircraft.AirframeSerialNumber,
                    ApplicationType = aircraft.ApplicationType,
                    CurrentFlightId = aircraft.CurrentFlightId,
                    Description = aircraft.Description,
                    EngineSerialNumber = aircraft.EngineSerialNumber,
                    EngineType = aircraft.EngineType,
                    FlyingWeight = aircraft.FlyingWeight,
                    Hd_Latitude = aircraft.Hd_Latitude,
                    Hd_Longitude = aircraft.Hd_Longitude,
                    Hd_TimeStamp = aircraft.Hd_TimeStamp,
                    InsuranceCompany = aircraft.InsuranceCompany,
                    InsurancePolicyNumber = aircraft.InsurancePolicyNumber,
                    Id = aircraft.Id,
                    IsActive = aircraft.IsActive,
                    IsDeletedByUser = aircraft.IsDeletedByUser,
                    IsRetired = aircraft.IsRetired,
                    LandNowTimer = aircraft.LandNowTimer,
                    LastLocation = aircraft.LastLocation,
                    LastPropellor = aircraft.LastPropellor,
                    Manufacturer = aircraft.Manufacturer,
                    Model = aircraft.Model,
                    OperationType = aircraft.OperationType,
                    OwnerId = aircraft.OwnerId,
                    PhotoGuid = aircraft.PhotoGuid,
                    RegistrationNumber = aircraft.RegistrationNumber,
                    Transmitter_Latitude = aircraft.Transmitter_Latitude,
                    Transmitter_Longitude = aircraft.Transmitter_Longitude,
                    Transmitter_TimeStamp = aircraft.Transmitter_TimeStamp,
                    UniqueIdentifier = aircraft.UniqueIdentifier,
                    UsesBlackBox = aircraft.UsesBlackBox,
                    WarningTimer = aircraft.WarningTimer,
                    WingType = aircraft.WingType,
                };
                aircraftList.Add(aircraftListItem);
            }

            return aircraftList;
        }
    }
}
