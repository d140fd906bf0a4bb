/*
 * Carries out the live flight dialog's actions on the LiveFlightDialogViewModel passed to the
 * constructor. It reads and writes the model's properties and reaches the database, the mobile
 * client and other services through its IocContainer. Cancelling logs the flight and deletes it
 * with its dependent records; ending a flight fixes its recorded duration and stop time.
 * SetDefaults fills a new flight from the aircraft, the current user and a recent previous flight,
 * in an order where later steps rely on earlier ones. SaveLocationCompliance records the flight's
 * illegal locations and stops at the first failed insert.
 */
#region Using Directives

using Alvoro.Models;
using Alvoro.Enumerations;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using GarveRen.Helpers;
using Alvoro.Core;
using System.Globalization;

#endregion

namespace Alvoro.Helpers
{
    public class LiveFlightDialogViewModelHelper : ILiveFlightDialogViewModelHelper
    {
        #region Private Fields
        /// <summary>
        /// The view model every method reads and writes; it is never replaced after construction.
        /// </summary>
        private readonly LiveFlightDialogViewModel _model;
        #endregion

        #region Constructor
        public LiveFlightDialogViewModelHelper(LiveFlightDialogViewModel model)
        {
            _model = model;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Each step is awaited in turn. The cancellation is logged, then the flight is deleted,
        /// then the airport items and no-fly zone items whose AircraftFlightId matches the flight's
        /// Id. For each zone item, the polygon rows keyed to that item's Id follow. An exception
        /// from any await stops the sequence, leaving later records undeleted and skipping the
        /// state reset at the end.
        /// </summary>
        public async Task CancelAndDeleteFlight()
        {
            await _model.IocContainer.CommunicationsManager.LogCancelledFlight();
            await _model.IocContainer.AlvoroMobileClient.DeleteAsync<AircraftFlight>(_model.Model);
            var aircraftFlightAirportItems =
                from x in _model.IocContainer.DatabaseManager.Fetch_AircraftFlightAirportItemList()
                where x.AircraftFlightId == _model.Model.Id
                select x;

            foreach (var aircraftFlightAirportItem in aircraftFlightAirportItems)
            {
                await _model.IocContainer.AlvoroMobileClient.DeleteAsync<AircraftFlightAirportItem>(aircraftFlightAirportItem);
            }

            var aircraftFlightNoFlyZoneItems =
                from x in _model.IocContainer.DatabaseManager.Fetch_AircraftFlightNoFlyZoneItemList()
                where x.AircraftFlightId == _model.Model.Id
                select x;

            foreach (var aircraftFlightNoFlyZoneItem in aircraftFlightNoFlyZoneItems)
            {
                await _model.IocContainer.AlvoroMobileClient.DeleteAsync<AircraftFlightNoFlyZoneItem>(aircraftFlightNoFlyZoneItem);
                var aircraftFlightNoFlyZoneItemPolygons =
                    from x in _model.IocContainer.DatabaseManager.Fetch_AircraftFlightNoFlyZoneItemPolygonList()
                    where x.AircraftFlightNoFlyZoneItemId == aircraftFlightNoFlyZoneItem.Id
                    select x;

                foreach (var aircraftFlightNoFlyZoneItemPolygon in aircraftFlightNoFlyZoneItemPolygons)
                {
                    await _model.IocContainer.AlvoroMobileClient.DeleteAsync<AircraftFlightNoFlyZoneItemPolygon>(aircraftFlightNoFlyZoneItemPolygon);
                }
            }

            _model.IsFlying = false;
            _model.Duration = new TimeSpan(0);
            _model.Reset();
        }

        /// <summary>
        /// With no last position, illegal locations are fetched for the transmitter position.
        /// Otherwise the distance in metres to the last position decides: beyond 30 m a new fetch
        /// starts, and within 30 m IsLegalLocation is set true exactly when the manager's current
        /// illegal-location list is empty. The fetch branches leave IsLegalLocation unchanged here.
        /// Coordinates are parsed with the invariant culture, so they need a period decimal
        /// separator, and an unparsable string throws FormatException.
        /// </summary>
        public void CheckLocation()
        {
            if (string.IsNullOrEmpty(_model.LastLatitude) || string.IsNullOrEmpty(_model.LastLongitude))
            {
                _model.IocContainer.LegalLocationManager.FetchIllegalLocations(_model.TransmitterLatitude, _model.TransmitterLongitude);
            }
            else
            {
                double distanceInMetres = GeoHelper.DistanceTo(
                    Convert.ToDouble(_model.TransmitterLatitude, CultureInfo.InvariantCulture),
                    Convert.ToDouble(_model.TransmitterLongitude, CultureInfo.InvariantCulture),
                    Convert.ToDouble(_model.LastLatitude, CultureInfo.InvariantCulture),
                    Convert.ToDouble(_model.LastLongitude, CultureInfo.InvariantCulture),
                    'm'
                    );

                if (distanceInMetres > 30)
                {
                    _model.IocContainer.LegalLocationManager.FetchIllegalLocations(_model.TransmitterLatitude, _model.TransmitterLongitude);
                }
                else
                {
                    _model.IsLegalLocation = !_model.IocContainer.LegalLocationManager.GetIllegalLocations().Any();
                }
            }
        }

        /// <summary>
        /// HobbsMeter takes the whole seconds of Duration, truncated so 90.9 s becomes 90. StopTime
        /// is StartTime plus exactly those seconds, so the two stay consistent.
        /// </summary>
        public void EndFlight()
        {
            _model.Model.FlightIsOpen = false;
            _model.Model.HobbsMeter = (long)_model.Duration.TotalSeconds;
            _model.Model.StopTime = _model.Model.StartTime.AddSeconds(_model.Model.HobbsMeter);
            _model.IsFlying = false;
        }

        /// <summary>
        /// Does nothing without an AircraftId, and returns after the lookup when no aircraft is
        /// found, leaving earlier values in place. _model.Aircraft must be assigned before
        /// LoadPictureFromDevice, which reads its WingType. Location and propellor are copied only
        /// when the aircraft's value is non-empty, so a blank value keeps the flight's existing
        /// one. OperationType is always overwritten.
        /// </summary>
        public void FetchAircraftAndDefaults()
        {
            if (string.IsNullOrEmpty(_model.AircraftId))
            {
                return;
            }

            _model.Aircraft = _model.AircraftFlightHelper.FetchAircraft(_model.IocContainer.DatabaseManager, _model.AircraftId);
            if (_model.Aircraft == null)
            {
                return;
            }

            _model.AircraftDescription = _model.Aircraft.Description;
            _model.WingType = _model.Aircraft.WingType;
            _model.Picture = LoadPictureFromDevice(_model.Aircraft.PhotoGuid);

            if (!string.IsNullOrEmpty(_model.Aircraft.LastLocation))
            {
                _model.Model.Location = _model.Aircraft.LastLocation.ToUpperInvariant();
            }

            if (!string.IsNullOrEmpty(_model.Aircraft.LastPropellor))
            {
                _model.Model.Propellor = _model.Aircraft.LastPropellor;
            }

            _model.Model.OperationType = _model.Aircraft.OperationType;
        }

        /// <summary>
        /// For each illegal location, an airport entry and a no-fly zone entry are each inserted
        /// when present, as new records linked to the flight and carrying its OwnerId. After each
        /// insert the engage result is merged into the notification, and the method returns as soon
        /// as it is invalid, so records inserted before a failure remain. An empty list returns a
        /// fresh Notification unchanged.
        /// </summary>
        public async Task<Notification> SaveLocationCompliance()
        {
            var result = new Notification();
            foreach (var illegalLocation in _model.IllegalLocations)
            {
                if (illegalLocation.AirportItem != null)
                {
                    var airportItem = new AircraftFlightAirportItem()
                    {
                        AircraftFlightId = _model.Model.Id,
                        AirportType = illegalLocation.AirportItem.AirportType,
                        Description = illegalLocation.AirportItem.Description,
                        ElevationMetres = illegalLocation.AirportItem.ElevationMetres,
                        HasAgreed = illegalLocation.AirportItem.HavePermission,
                        HasScheduledServices = illegalLocation.AirportItem.HasScheduledServices,
                        Identifier = illegalLocation.AirportItem.Identifier,
                        Latitude = illegalLocation.AirportItem.Latitude,
                        Longitude = illegalLocation.AirportItem.Longitude,
                        OwnerId = _model.Model.OwnerId,
                        RangeAllowedKilometres = illegalLocation.AirportItem.RangeAllowedKilometres,
                        RangeKilometres = illegalLocation.AirportItem.RangeInKilometres
                    };

                    var engagementResult = await _model.IocContainer.AlvoroMobileClient.InsertAsync<AircraftFlightAirportItem>(airportItem, true);
                    NotificationHelper.AddEngageResultToResultIfNecessary(engagementResult, result);
                    if (!result.IsValid())
                    {
                        return result;
                    }
                }

                if (illegalLocation.NoFlyZoneItem != null)
                {
                    var noFlyZoneItem = new AircraftFlightNoFlyZoneItem()
                    {
                        AircraftFlightId = _model.Model.Id,
                        Description = illegalLocation.NoFlyZoneItem.Description,
                        Authority = illegalLocation.NoFlyZoneItem.Authority,
                        ElevationMetres = illegalLocation.NoFlyZoneItem.ElevationMetres,
                        HasAgreed = illegalLocation.NoFlyZoneItem.HavePermission,
                        IsAbsoluteNoFly = illegalLocation.NoFlyZoneItem.AbsolutelyNoFly,
                        OwnerId = _model.Model.OwnerId,
                        ValidFrom = illegalLocation.NoFlyZoneItem.ValidFrom,
                        ValidTo = illegalLocation.NoFlyZoneItem.ValidTo,
                        ZoneCategory = illegalLocation.NoFlyZoneItem.ZoneCategory,
                        ZoneType = illegalLocation.NoFlyZoneItem.ZoneType,
                    };

                    // ZoneType 0 zones keep a centre position and allowed range on the zone record
                    // itself; other types leave these fields unset.
                    if (illegalLocation.NoFlyZoneItem.ZoneType == 0)
                    {
                        noFlyZoneItem.Latitude = illegalLocation.NoFlyZoneItem.Position.Latitude;
                        noFlyZoneItem.Longitude = illegalLocation.NoFlyZoneItem.Position.Longitude;
                        noFlyZoneItem.RangeAllowedMetres = illegalLocation.NoFlyZoneItem.RangeAllowed;
                    }

                    var engagementResult = await _model.IocContainer.AlvoroMobileClient.InsertAsync<AircraftFlightNoFlyZoneItem>(noFlyZoneItem, true);
                    NotificationHelper.AddEngageResultToResultIfNecessary(engagementResult, result);
                    if (!result.IsValid())
                    {
                        return result;
                    }

                    // ZoneType 1 zones store their outline as separate polygon rows. These are
                    // inserted only after the parent zone record, each carrying noFlyZoneItem.Id
                    // as its parent key and the vertex's SequenceNumber.
                    if (illegalLocation.NoFlyZoneItem.ZoneType == 1)
                    {
                        //this is a polygon
                        foreach (var position in illegalLocation.NoFlyZoneItem.AreaPolygon)
                        {
                            var noFlyZoneItemPolygon = new AircraftFlightNoFlyZoneItemPolygon()
                            {
                                AircraftFlightNoFlyZoneItemId = noFlyZoneItem.Id,
                                ElevationMetres = position.Elevation,
                                Latitude = position.Latitude,
                                Longitude = position.Longitude,
                                OwnerId = _model.Model.OwnerId,
                                SequenceNumber = position.SequenceNumber
                            };

                            engagementResult = await _model.IocContainer.AlvoroMobileClient.InsertAsync<AircraftFlightNoFlyZoneItemPolygon>(noFlyZoneItemPolygon, true);
                            NotificationHelper.AddEngageResultToResultIfNecessary(engagementResult, result);
                            if (!result.IsValid())
                            {
                                return result;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Order matters here. The user's last aircraft fills an empty AircraftId before the
        /// aircraft is fetched, and LastFlight is loaded before SetupFlightDefaultsFromLastFlight
        /// reads it. The flight plan description is built last, from the OperationType and Location
        /// that earlier steps may have set.
        /// </summary>
        public void SetDefaults()
        {
            if (string.IsNullOrEmpty(_model.AircraftId))
            {
                SetAircraftIdToCurrentUserLastAircraftId();
            }

            FetchAircraftAndDefaults();

            //the previous flight
            _model.LastFlight = _model.IocContainer.DatabaseManager.FetchLastFlight();

            //now the currentUser values get allocated if they exist
            SetupFlightDefaultsFromCurrentUser();

            //now the lastFlight items get allocated if they are recent enough
            SetupFlightDefaultsFromLastFlight();

            SetFlightPlanDescription();
        }

        /// <summary>
        /// Rebuilt from the current OperationType and Location, so call it again after either
        /// changes.
        /// </summary>
        public void SetFlightPlanDescription()
        {
            _model.FlightPlanDescription = _model.IocContainer.FlightHelper.FlightPlanDescription(_model.OperationType, _model.Location);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Chooses the file name passed to the photo manager by wing type: 2 gives helicopter.png,
        /// 1 drone.png, and any other value aircraft.png. _model.Aircraft must be set, since it is
        /// dereferenced without a check.
        /// </summary>
        public byte[] LoadPictureFromDevice(string photoId)
        {
            switch (_model.Aircraft.WingType)
            {
                case 2:
                    return _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(photoId, "helicopter.png");
                case 1:
                    return _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(photoId, "drone.png");
            }

            return _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(photoId, "aircraft.png");
        }

        /// <summary>
        /// Without a current user, AircraftId is left as it is.
        /// </summary>
        public void SetAircraftIdToCurrentUserLastAircraftId()
        {
            if (_model.CurrentUser == null)
            {
                return;
            }

            _model.AircraftId = _model.CurrentUser.LastAircraftId;
        }

        /// <summary>
        /// Fills Location from the user's last location only when the flight has none and the
        /// user's value is non-empty, so an existing Location is never overwritten.
        /// </summary>
        private void SetupFlightDefaultsFromCurrentUser()
        {
            if (_model.CurrentUser == null)
            {
                return;
            }

            if (_model.Location == null || _model.Location == "")
            {
                if (_model.CurrentUser.LastLocation != "" && _model.CurrentUser.LastLocation != null)
                {
                    _model.Location = _model.CurrentUser.LastLocation;
                }
            }
        }

        /// <summary>
        /// Copies the operation type and weather values only when the last flight started less than
        /// 45 minutes before the local DateTime.Now, for example 30 minutes ago; an older or
        /// missing last flight changes nothing.
        /// </summary>
        private void SetupFlightDefaultsFromLastFlight()
        {
            if (_model.LastFlight == null)
            {
                return;
            }

            if ((DateTime.Now - _model.LastFlight.StartTime).TotalMinutes < 45)
            {
                _model.OperationType = _model.LastFlight.OperationType;
                _model.WindDirection = _model.LastFlight.WindDirection;
                _model.WindSpeed = _model.LastFlight.WindSpeed;
                _model.CloudCover = _model.LastFlight.CloudCover;
            }
        }
        #endregion
    }
}
