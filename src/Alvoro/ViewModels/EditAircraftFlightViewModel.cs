using System.Threading.Tasks;
using Alvoro.Core;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.Validators;
using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// A logged flight, loaded by id, or a new one for an aircraft: its edits, validation, save,
    /// close and delete. A flight recorded with a transmitter position is historical.
    /// </summary>
    public class EditAircraftFlightViewModel : ViewModelBase
    {
        #region Private variables

        private readonly AircraftFlightHelper _aircraftFlightHelper = new AircraftFlightHelper();
        private string _flightStatusDescription;
        private bool _isClosing;

        #endregion

        #region Constructor

        public EditAircraftFlightViewModel(IIocContainer iocContainer, string aircraftFlightId, string aircraftId) : base(iocContainer)
        {
            if (!string.IsNullOrEmpty(aircraftFlightId))
            {
                Model = IocContainer.DatabaseManager.FetchAircraftFlight(aircraftFlightId);
                // The places stored with the flight, not the last live check, decide its
                // compliance.
                IocContainer.LegalLocationManager.FetchIllegalLocationsFromFlight(aircraftFlightId);
                IsLegalLocation = IocContainer.LegalLocationManager.IsLegalLocation;
            }
            else
            {
                Model = new AircraftFlight();
                _aircraftFlightHelper.SetDefaultsFromCurrentUserForNewFlight(CurrentUser, Model);
                Model.OwnerId = CurrentUser?.Id;
                AircraftSelected(string.IsNullOrEmpty(aircraftId) ? Model.AircraftId : aircraftId);
            }

            FlightStatusDescription = Model.FlightIsOpen ? "FLIGHT IS OPEN" : string.Empty;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Same as HasGpsPosition: the flight is historical and read only.
        /// </summary>
        public bool DoesHaveGpsPosition => HasGpsPosition;

        /// <summary>
        /// No transmitter position: the map is hidden and the flight may be edited.
        /// </summary>
        public bool DoesNotHaveGpsPosition => !HasGpsPosition;

        /// <summary>
        /// The flight's open / closing state as the page shows it.
        /// </summary>
        public string FlightStatusDescription
        {
            get => _flightStatusDescription;
            set
            {
                if (value == _flightStatusDescription) return;
                _flightStatusDescription = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// True when the flight holds a transmitter position (not empty, not "Unknown").
        /// </summary>
        public bool HasGpsPosition => !string.IsNullOrEmpty(Model.Transmitter_Latitude) && !string.IsNullOrEmpty(Model.Transmitter_Longitude) && Model.Transmitter_Latitude != "Unknown" && Model.Transmitter_Longitude != "Unknown";

        /// <summary>
        /// True while the flight is being closed.
        /// </summary>
        public bool IsClosing
        {
            get => _isClosing;
            set
            {
                if (value == _isClosing) return;
                _isClosing = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// True when every place stored with the flight had permission.
        /// </summary>
        public bool IsLegalLocation { get; }

        /// <summary>
        /// The landing as text: type, dead-stick, cross-wind.
        /// </summary>
        public string LandingDescription => IocContainer.FlightHelper.LandingDescription(Model.LandingType, Model.WasCrossWindLanding, Model.WasDeadStickLanding);

        /// <summary>
        /// The flight being edited.
        /// </summary>
        public AircraftFlight Model { get; }

        /// <summary>
        /// The operation type's name.
        /// </summary>
        public string OperationDescription => IocContainer.OperationHelper.OperationTypeDescription(Model.OperationType);

        #endregion

        #region Methods

        /// <summary>
        /// Puts the aircraft, its description and wing type on the flight.
        /// </summary>
        public void AircraftSelected(string aircraftId)
        {
            Model.AircraftId = aircraftId;
            var aircraft = _aircraftFlightHelper.FetchAircraft(IocContainer.DatabaseManager, aircraftId);
            if (aircraft == null) return;
            Model.AircraftDescription = aircraft.Description;
            Model.WingType = aircraft.WingType;
        }

        /// <summary>
        /// Drops unsaved edits: the page edits the cached flight, so the cache is read again.
        /// </summary>
        public async Task Cancel()
        {
            await IocContainer.DatabaseManager.RefreshInternalList_AircraftFlight();
        }

        /// <summary>
        /// Closes an open flight and stores it; on failure the flight stays open.
        /// </summary>
        public async Task<Notification> CloseAircraftFlight()
        {
            Model.FlightIsOpen = false;
            var result = await Store();
            Model.FlightIsOpen = !result.IsValid();
            return result;
        }

        /// <summary>
        /// Marks the flight deleted by the user, which hides it from the logbook, and stores it.
        /// </summary>
        public async Task<Notification> DeleteAircraftFlight()
        {
            Model.IsDeletedByUser = true;
            var result = await Store();
            Model.IsDeletedByUser = result.IsValid();
            return result;
        }

        /// <summary>
        /// Checks the flight (owner, description, aircraft, location), then adds or updates it.
        /// </summary>
        public async Task<Notification> Save()
        {
            var error = new AircraftFlightValidator(Model.OwnerId ?? string.Empty, Model.Description ?? string.Empty, Model.AircraftId ?? string.Empty, Model.Location ?? string.Empty).Validate();
            if (string.IsNullOrEmpty(error))
            {
                var stored = await Store();
                if (stored.IsValid())
                    await _aircraftFlightHelper.SetDefaultsForNextFlight(IocContainer.AlvoroMobileClient, IocContainer.DatabaseManager, Model);
                return stored;
            }

            var result = new Notification();
            result.Add(new NotificationItem { Message = error });
            return result;
        }

        /// <summary>
        /// Takes the values chosen in the landing dialog.
        /// </summary>
        public void SetLanding(short? landingType, bool? wasCrossWindLanding, bool? wasDeadStickLanding)
        {
            if (landingType.HasValue) Model.LandingType = landingType.Value;
            if (wasCrossWindLanding.HasValue) Model.WasCrossWindLanding = wasCrossWindLanding.Value;
            if (wasDeadStickLanding.HasValue) Model.WasDeadStickLanding = wasDeadStickLanding.Value;
            NotifyPropertyChanged(nameof(LandingDescription));
        }

        /// <summary>
        /// Takes the location chosen in the location dialog.
        /// </summary>
        public void SetLocation(string location)
        {
            Model.Location = location;
        }

        /// <summary>
        /// Sets the operation type from its name in the operation list.
        /// </summary>
        public void SetOperation(string operation)
        {
            if (!IocContainer.OperationHelper.OperationTypes().TryGetValue(operation, out var operationType)) return;
            Model.OperationType = operationType;
            NotifyPropertyChanged(nameof(OperationDescription));
        }

        private Task<Notification> Store()
        {
            return InsertOrSave(Model, string.IsNullOrEmpty(Model.Id));
        }

        #endregion
    }
}
