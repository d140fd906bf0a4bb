/*
 * Drives the logbook page. It selects the user's flights that fall between the model's start and
 * stop dates, drops flights whose aircraft is missing or whose wing type is switched off, and
 * turns the rest into list items carrying aircraft details. Load stores these, with pictures, as
 * MasterList, then computes the metrics panel (totals, averages, landing-type percentages,
 * longest, most and least flown aircraft, and accident rates) and finally writes the flight-total
 * caption. CalculateMetrics fetches the logbook again on its own, while SetFlightTotals reads
 * MasterList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.ViewModels;

namespace Alvoro.Helpers
{
    public class LogbookBrowseViewModelHelper : ILogbookBrowseViewModelHelper
    {
        private readonly LogbookBrowseViewModel _model;

        public LogbookBrowseViewModelHelper(LogbookBrowseViewModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Maps filter codes 0 to 5 to their captions, and any other code shows UNKNOWN. This only
        /// sets the caption; it does not touch StartDate or StopDate.
        /// </summary>
        public void SetFilterDescription(short filterType)
        {
            switch (filterType)
            {
                case 0:
                    _model.FilterDescription = "ALL TIME";
                    break;

                case 1:
                    _model.FilterDescription = "LAST 24 HRS";
                    break;

                case 2:
                    _model.FilterDescription = "LAST WEEK";
                    break;

                case 3:
                    _model.FilterDescription = "LAST MONTH";
                    break;

                case 4:
                    _model.FilterDescription = "LAST YEAR";
                    break;

                case 5:
                    _model.FilterDescription = "CUSTOM";
                    break;

                default:
                    _model.FilterDescription = "UNKNOWN";
                    break;
            }
        }

        public Collection<AircraftFlightListItem> FetchLogbook()
        {
            // Whole days are compared, so any time on the start day and on the stop day qualifies.
            IEnumerable<AircraftFlight> flights = _model.IocContainer.DatabaseManager.FetchUserLogbook()
                .Where(x => x.StartTime.Date >= _model.StartDate.Date && x.StartTime.Date <= _model.StopDate);

            Collection<AircraftFlightListItem> LogbookList = new Collection<AircraftFlightListItem>();
            // Each flight needs one aircraft lookup, and flights whose aircraft cannot be found
            // are dropped rather than shown without details.
            foreach (AircraftFlight flight in flights)
            {
                Aircraft aircraft = _model.IocContainer.DatabaseManager.FetchAircraft(flight.AircraftId);

                if (aircraft == null)
                {
                    continue;
                }

                // Only wing types 3, 2 and 1 are gated, each by its own switch; a flight whose
                // aircraft has any other wing type is always kept.
                if (aircraft.WingType == 3 && !_model.IncludeAircraft)
                {
                    continue;
                }

                if (aircraft.WingType == 2 && !_model.IncludeRotaryWing)
                {
                    continue;
                }

                if (aircraft.WingType == 1 && !_model.IncludeMultiRotor)
                {
                    continue;
                }

                // Most fields come from the flight, but AircraftDescription, WingType and
                // PhotoGuid come from the aircraft, so the later picture lookup uses the
                // aircraft's photo.
                AircraftFlightListItem logbookListItem = new AircraftFlightListItem
                {
                    AircraftDescription = aircraft.Description,
                    WingType = aircraft.WingType,
                    AircraftId = flight.AircraftId,
                    CloudCover = flight.CloudCover,
                    Description = flight.Description,
                    FlightIsOpen = flight.FlightIsOpen,
                    InsuranceCompany = flight.InsuranceCompany,
                    InsurancePolicyNumber = flight.InsurancePolicyNumber,
                    FuelConsumed = flight.FuelConsumed,
                    HasBlackBox = flight.HasBlackBox,
                    HobbsMeter = flight.HobbsMeter,
                    Id = flight.Id,
                    IsDeletedByUser = flight.IsDeletedByUser,
                    LandingType = flight.LandingType,
                    Location = flight.Location,
                    OperationType = flight.OperationType,
                    OwnerId = flight.OwnerId,
                    Propellor = flight.Propellor,
                    StartTime = flight.StartTime,
                    StopTime = flight.StopTime,
                    Temperature = flight.Temperature,
                    Transmitter_Latitude = flight.Transmitter_Latitude,
                    Transmitter_Longitude = flight.Transmitter_Longitude,
                    WasCrossWindLanding = flight.WasCrossWindLanding,
                    WasDeadStickLanding = flight.WasDeadStickLanding,
                    WindDirection = flight.WindDirection,
                    WindSpeed = flight.WindSpeed,
                    PhotoGuid = aircraft.PhotoGuid,
                };

                LogbookList.Add(logbookListItem);
            }

            return LogbookList;
        }

        /// <summary>
        /// Fills every metrics property on the model from a fresh FetchLogbook result.
        /// MetricsTotalFlights is set early because AddLandingDataPoint and the percentage steps
        /// below divide by it.
        /// </summary>
        public void CalculateMetrics()
        {
            double totalLandingRate = 0;

            Collection<AircraftFlightListItem> logbook = FetchLogbook();

            _model.HasFlights = logbook.Any();
            _model.HasNoFlights = !logbook.Any();

            // Durations are summed as long HobbsMeter values and formatted by DurationHelper. The
            // average uses integer division, so 3 flights totalling 10 give 3.
            long duration = logbook.Sum(x => x.HobbsMeter);
            _model.MetricsTotalDuration = DurationHelper.DurationToString(duration);

            _model.MetricsTotalFlights = logbook.Count;

            int averageDuration = 0;
            if (_model.MetricsTotalFlights > 0)
            {
                averageDuration = (int)(duration / _model.MetricsTotalFlights);
            }

            _model.MetricsAverageDuration = DurationHelper.DurationToString(averageDuration);

            // Counts the distinct aircraft ids among the listed flights.
            int createDistinctStats = logbook.GroupBy(x => x.AircraftId).Count();
            _model.MetricsAircraftFlown = createDistinctStats;

            // The ten landing-type percentages, plus the cross-wind and dead-stick percentages,
            // are added only to test whether any landing data exists. The sum can exceed 100 and
            // is not stored on the model.
            totalLandingRate += AddLandingDataPoint(1, logbook, "Accident");
            totalLandingRate += AddLandingDataPoint(2, logbook, "Autorotation");
            totalLandingRate += AddLandingDataPoint(3, logbook, "Greaser");
            totalLandingRate += AddLandingDataPoint(4, logbook, "Belly");
            totalLandingRate += AddLandingDataPoint(5, logbook, "Bouncer");
            totalLandingRate += AddLandingDataPoint(6, logbook, "Hard");
            totalLandingRate += AddLandingDataPoint(7, logbook, "Long");
            totalLandingRate += AddLandingDataPoint(8, logbook, "Normal");
            totalLandingRate += AddLandingDataPoint(9, logbook, "Short");
            totalLandingRate += AddLandingDataPoint(10, logbook, "Water");
            int totalCrossWindLandings = logbook.Count(x => x.WasCrossWindLanding);
            double crossWindLandingPercent = 0;
            if (_model.MetricsTotalFlights > 0)
            {
                crossWindLandingPercent = (((double)totalCrossWindLandings / _model.MetricsTotalFlights) * 100);
            }

            totalLandingRate += crossWindLandingPercent;
            // The dead-stick share is added to the same running total; for example, 1 dead-stick
            // landing in 4 flights adds 25.
            int totalDeadStickLandings = logbook.Count(x => x.WasDeadStickLanding);
            crossWindLandingPercent = 0;
            if (_model.MetricsTotalFlights > 0)
            {
                crossWindLandingPercent = (((double)totalDeadStickLandings / _model.MetricsTotalFlights) * 100);
            }

            totalLandingRate += crossWindLandingPercent;

            // When AppSource() returns 3, both flags end up false, hiding both the metrics and the
            // no-metrics message. Otherwise exactly one of them is true until the multirotor check
            // below.
            _model.HasLandingMetrics = totalLandingRate > 0 && _model.IocContainer.AppContextManager.AppSource() != 3;
            _model.HasNoLandingMetrics = !_model.HasLandingMetrics;

            if (_model.IocContainer.AppContextManager.AppSource() == 3)
            {
                _model.HasNoLandingMetrics = false;   
            }

            // don't display the landing rate if the user has only multirotors.
            int totalInLogbook = _model.IocContainer.DatabaseManager.FetchAircraftList().Count;
            // This counts the user's whole aircraft list, not just the aircraft in the filtered
            // logbook. An empty aircraft list also counts as all-multirotor because 0 equals 0, so
            // both landing flags go false.
            int totalInLogbookAndMultirotor =
                _model.IocContainer.DatabaseManager.FetchAircraftList().Count(x => x.WingType == 1);
            bool logbookHasOnlyMultirotors = totalInLogbook == totalInLogbookAndMultirotor;
            if (logbookHasOnlyMultirotors)
            {
                _model.HasLandingMetrics = false;
                _model.HasNoLandingMetrics = false;
            }

            // These three run after MetricsTotalFlights is set. Most flown and least flown both
            // use GetFlightTotals, which also includes aircraft with no flights in the range.
            SetupLongestFlight(logbook);

            SetupMostFlown(logbook);

            SetupLeastFlown(logbook);

            //accident rates
            _model.AccidentRateFlights = "No accidents";
            _model.AccidentRateDuration = "No accidents";
            // Landing type 1 is the one captioned Accident above. Both rates use integer division:
            // 10 flights with 3 accidents give "3 flights / accident", and the summed duration is
            // divided the same way.
            int totalAccidents = logbook.Count(x => x.LandingType == 1);
            _model.HasAccidents = false;
            if (totalAccidents > 0)
            {
                _model.HasAccidents = true;
                _model.AccidentRateFlights = (_model.MetricsTotalFlights / totalAccidents) + " flights / accident";
                long durationInMilliSecs = duration / totalAccidents;
                _model.AccidentRateDuration = DurationHelper.DurationToString(durationInMilliSecs) + " / accident";
            }

            _model.HasNoAccidents = !_model.HasAccidents;
        }

        /// <summary>
        /// Returns the share of flights with the given landing type as a percentage, or 0 when
        /// MetricsTotalFlights is 0; for example, 2 of 8 flights gives 25. It reads that count from
        /// the model, so CalculateMetrics must set it first.
        /// </summary>
        public double AddLandingDataPoint(int landingType, Collection<AircraftFlightListItem> logbook, string caption)
        {
            int landingCount = logbook.Count(x => x.LandingType == landingType);
            double landingPercent = 0;
            if (_model.MetricsTotalFlights > 0)
            {
                landingPercent = (((double)landingCount / _model.MetricsTotalFlights) * 100);
            }

            return landingPercent;
        }

        /// <summary>
        /// Picks the aircraft with the fewest flights from GetFlightTotals, starting from 1000000
        /// and using a strict comparison so that among ties the earlier-enumerated entry stays.
        /// Aircraft in the user's list with no flights are included at 0, so whenever one exists,
        /// least becomes 0 and the caption reads Never flown.
        /// </summary>
        private void SetupLeastFlown(IEnumerable<AircraftFlight> logbook)
        {
            Dictionary<string, int> totals = GetFlightTotals(logbook);

            string aircraftId = null;

            int least = 1000000;
            foreach (KeyValuePair<string, int> keyvalue in totals)
            {
                if (keyvalue.Value >= least)
                {
                    continue;
                }

                least = keyvalue.Value;
                aircraftId = keyvalue.Key;
            }

            // Description, photo id and picture are set only when the aircraft is found; otherwise
            // the model keeps whatever values it had.
            Aircraft aircraftdb = _model.IocContainer.DatabaseManager.FetchAircraft(aircraftId);
            if (aircraftdb != null)
            {
                _model.LeastFlownAircraftDescription = aircraftdb.Description;
                _model.LeastFlownPhotoId = aircraftdb.PhotoGuid;
                switch (aircraftdb.WingType)
                {
                    case 1:
                        _model.LeastFlownPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                            aircraftdb.PhotoGuid,
                            "drone.png");
                        break;
                    case 2:
                        _model.LeastFlownPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                            aircraftdb.PhotoGuid,
                            "helicopter.png");
                        break;
                    default:
                        _model.LeastFlownPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                            aircraftdb.PhotoGuid,
                            "aircraft.png");
                        break;
                }
            }

            _model.LeastFlownDescription = "Never flown";
            if (least > 0)
            {
                _model.LeastFlownDescription = least + " time/s";
            }
        }

        /// <summary>
        /// Finds the flight with the largest HobbsMeter; the strict comparison keeps the first of
        /// equal flights. A flight with 0 or negative HobbsMeter is never chosen, so a logbook of
        /// only such flights leaves every field Unknown.
        /// </summary>
        private void SetupLongestFlight(IEnumerable<AircraftFlight> logbook)
        {
            AircraftFlight longestFlight = null;
            long longestInterval = 0;
            foreach (AircraftFlight record in logbook)
            {
                if (record.HobbsMeter <= longestInterval)
                {
                    continue;
                }

                longestInterval = record.HobbsMeter;
                longestFlight = record;
            }

            // These fields are reset on each call so an earlier result does not linger;
            // LongestFlightPicture is not reset here.
            _model.LongestFlightAircraftDescription = "Unknown";
            _model.LongestFlightLocation = "Unknown";
            _model.LongestFlightDuration = "Unknown";
            _model.LongestFlightStartTime = "Unknown";
            _model.LongestFlightPhotoId = null;

            if (longestFlight == null)
            {
                return;
            }

            _model.LongestFlightLocation = longestFlight.Location;
            _model.LongestFlightDuration = DurationHelper.DurationToString(longestFlight.HobbsMeter);
            // The start time is shown as the current culture's long date pattern followed by its
            // long time pattern.
            _model.LongestFlightStartTime = longestFlight.StartTime.ToString("D") + " " + longestFlight.StartTime.ToString("T");

            // If the flight's aircraft is missing, location, duration and start time remain set,
            // while the aircraft description stays Unknown.
            Aircraft longestflightAircraft = _model.IocContainer.DatabaseManager.FetchAircraft(longestFlight.AircraftId);
            if (longestflightAircraft == null)
            {
                return;
            }

            _model.LongestFlightAircraftDescription = longestflightAircraft.Description;
            _model.LongestFlightPhotoId = longestflightAircraft.PhotoGuid;
            switch (longestflightAircraft.WingType)
            {
                case 1:
                    _model.LongestFlightPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                        longestflightAircraft.PhotoGuid,
                        "drone.png");
                    break;

                case 2:
                    _model.LongestFlightPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                        longestflightAircraft.PhotoGuid,
                        "helicopter.png");
                    break;

                default:
                    _model.LongestFlightPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                        longestflightAircraft.PhotoGuid,
                        "aircraft.png");
                    break;
            }
        }

        /// <summary>
        /// Chooses the aircraft with the most flights. Because mostTimes starts at 0 and the
        /// comparison is strict, a logbook with no flights leaves aircraftId null and the caption
        /// Never flown, and ties keep the earlier-enumerated aircraft.
        /// </summary>
        private void SetupMostFlown(IEnumerable<AircraftFlight> logbook)
        {
            // first we get a list of flight totals per aircraft from logbook
            Dictionary<string, int> totals = GetFlightTotals(logbook);

            //now we determin the aircraft with the highest number of flights
            string aircraftId = null;
            int mostTimes = 0;
            foreach (KeyValuePair<string, int> keyvalue in totals)
            {
                if (keyvalue.Value <= mostTimes)
                {
                    continue;
                }

                mostTimes = keyvalue.Value;
                aircraftId = keyvalue.Key;
            }

            Aircraft aircraftdb = _model.IocContainer.DatabaseManager.FetchAircraft(aircraftId);
            if (aircraftdb != null)
            {
                _model.MostFlownAircraftDescription = aircraftdb.Description;
                _model.MostFlownPhotoId = aircraftdb.PhotoGuid;
                switch (aircraftdb.WingType)
                {
                    case 1:
                        _model.MostFlownPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                            aircraftdb.PhotoGuid,
                            "drone.png");
                        break;

                    case 2:
                        _model.MostFlownPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                            aircraftdb.PhotoGuid,
                            "helicopter.png");
                        break;

                    default:
                        _model.MostFlownPicture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(
                            aircraftdb.PhotoGuid,
                            "aircraft.png");
                        break;
                }
            }

            _model.MostFlownDescription = "Never flown";
            if (mostTimes > 0)
            {
                _model.MostFlownDescription = mostTimes + " time/s";
            }
        }

        /// <summary>
        /// Counts flights per AircraftId, then adds a zero entry for each aircraft in the user's
        /// list that has none. Example: flights for A, A and B with an aircraft list of A, B and C
        /// give A=2, B=1, C=0. Aircraft that appear in flights but not in the list keep their
        /// counts.
        /// </summary>
        private Dictionary<string, int> GetFlightTotals(IEnumerable<AircraftFlight> logbook)
        {
            Dictionary<string, int> totals = new Dictionary<string, int>();
            foreach (AircraftFlight record in logbook)
            {
                if (!totals.ContainsKey(record.AircraftId))
                {
                    totals.Add(record.AircraftId, 0);
                }

                totals[record.AircraftId] = totals[record.AircraftId] + 1;
            }

            // now add the aircraft which has no flights - inspite being in the user list
            Collection<Aircraft> aircraftdblist = _model.IocContainer.DatabaseManager.FetchAircraftList();
            foreach (Aircraft aircraft in aircraftdblist)
            {
                if (!totals.ContainsKey(aircraft.Id))
                {
                    totals.Add(aircraft.Id, 0);
                }
            }

            return totals;
        }

        public void SetFlightTotals()
        {
            // Reads MasterList, so it must run after Load assigns it. The caption is the summed
            // HobbsMeter duration followed by the flight count.
            long duration = _model.MasterList.Sum(x => x.HobbsMeter);
            _model.FlightTotals = DurationHelper.DurationToString(duration) + " : " + _model.MasterList.Count + " flight/s";
        }

        /// <summary>
        /// Wing type 2 pairs the photo guid with helicopter.png, 1 with drone.png, and every other
        /// value with aircraft.png, the same choices made in the longest, most and least flown
        /// steps.
        /// </summary>
        public byte[] LoadPictureFromDevice(short wingType, string photoGuid)
        {
            switch (wingType)
            {
                case 2:
                    return _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(photoGuid, "helicopter.png");

                case 1:
                    return _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(photoGuid, "drone.png");
            }

            return _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(photoGuid, "aircraft.png");
        }

        /// <summary>
        /// Sets Picture on each item in place, using the wing type and photo guid that FetchLogbook
        /// copied from the aircraft.
        /// </summary>
        public void PopulateAircraftFlightsWithAircraftPhotos(Collection<AircraftFlightListItem> aircraftFlights)
        {
            foreach (AircraftFlightListItem x in aircraftFlights)
            {
                x.Picture =
                    LoadPictureFromDevice(x.WingType, x.PhotoGuid);
            }
        }

        /// <summary>
        /// CalculateMetrics runs its own FetchLogbook, so it applies the same date and wing-type
        /// filter but does not see the pictures attached here; SetFlightTotals must come after
        /// MasterList is assigned.
        /// </summary>
        public void Load()
        {
            Collection<AircraftFlightListItem> result = FetchLogbook();

            PopulateAircraftFlightsWithAircraftPhotos(result);

            _model.MasterList = new ObservableCollection<AircraftFlightListItem>(result);

            CalculateMetrics();

            SetFlightTotals();
        }
    }
}
