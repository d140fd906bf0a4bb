using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.Core;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.Validators;
using GarveRen;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// A real-time flight, shared by the live flight, progress and safety dialogs: the aircraft
    /// and flight plan, the once-a-second GPS, network and legal location checks, the safety
    /// index, and the flight from start to save or cancel.
    /// </summary>
    public class LiveFlightDialogViewModel : ViewModelBase
    {
        #region Private variables

        private Aircraft _aircraft;
        private string _aircraftDescription;
        private IAircraftFlightHelper _aircraftFlightHelper;
        private string _aircraftId;
        private TimeSpan _duration;
        private string _flightPlanDescription;
        private readonly IconAndColorHelper _iconAndColorHelper = new IconAndColorHelper();
        private bool _isDisposed;
        private bool _isFlying;
        private bool _isLegalLocation;
        private bool _isOnline;
        private ILiveFlightDialogViewModelHelper _liveFlightDialogViewModelHelper;
        private bool _locationComplianceSaved;
        private AircraftFlight _model;
        private byte[] _picture;
        private readonly SafetyIndexHelper _safetyIndexHelper = new SafetyIndexHelper();
        private short _wingType;

        #endregion

        #region Constructor

        public LiveFlightDialogViewModel(IIocContainer iocContainer, string aircraftId) : base(iocContainer)
        {
            AircraftId = aircraftId;
            Reset();
            IocContainer.LegalLocationManager.CheckingLegalLocationsChanged += LegalLocationManagerCheckingLegalLocationsChanged;
            IocContainer.LegalLocationManager.IsLegalLocationChanged += LegalLocationManagerIsLegalLocationChanged;
            IocContainer.LegalLocationManager.IllegalLocationsChanged += Refresh;
            IocContainer.LegalLocationManager.ProblemEstablishingIfLegalLocationChanged += Refresh;
            ChecksPerSecond();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The aircraft flown.
        /// </summary>
        public Aircraft Aircraft
        {
            get => _aircraft;
            set
            {
                if (value == _aircraft) return;
                _aircraft = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The aircraft's description.
        /// </summary>
        public string AircraftDescription
        {
            get => _aircraftDescription;
            set
            {
                if (value == _aircraftDescription) return;
                _aircraftDescription = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Looks the aircraft up.
        /// </summary>
        public IAircraftFlightHelper AircraftFlightHelper => _aircraftFlightHelper ?? (_aircraftFlightHelper = new AircraftFlightHelper());

        /// <summary>
        /// Id of the aircraft flown.
        /// </summary>
        public string AircraftId
        {
            get => _aircraftId;
            set
            {
                if (value == _aircraftId) return;
                _aircraftId = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// GPS altitude, in whole metres, with the transmitter position.
        /// </summary>
        public int Altitude { get; private set; }

        /// <summary>
        /// Cloud cover of the flight.
        /// </summary>
        public short CloudCover
        {
            get => Model.CloudCover;
            set => Model.CloudCover = value;
        }

        /// <summary>
        /// Colour of the connectivity row.
        /// </summary>
        public Color ConnectivityColor => _iconAndColorHelper.ConnectivityColor(_isOnline);

        /// <summary>
        /// Icon of the connectivity indicator.
        /// </summary>
        public string ConnectivityIcon => _iconAndColorHelper.ConnectivityIcon(false, _isOnline);

        /// <summary>
        /// Time flown so far.
        /// </summary>
        public TimeSpan Duration
        {
            get => _duration;
            set
            {
                if (value == _duration) return;
                _duration = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(DurationDescription));
            }
        }

        /// <summary>
        /// Time flown as "hh:mm:ss".
        /// </summary>
        public string DurationDescription => DurationHelper.DurationToString((long)Duration.TotalSeconds);

        /// <summary>
        /// Colour of the flight plan row.
        /// </summary>
        public Color FlightPlanColor => _iconAndColorHelper.FlightPlanColor(FlightPlanDescription, Location, OperationType);

        /// <summary>
        /// Operation type and location as one line.
        /// </summary>
        public string FlightPlanDescription
        {
            get => _flightPlanDescription;
            set
            {
                if (value == _flightPlanDescription) return;
                _flightPlanDescription = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(FlightPlanColor));
            }
        }

        /// <summary>
        /// Colour of the GPS row.
        /// </summary>
        public Color GpsColor => _iconAndColorHelper.GpsColor(HasGpsPosition);

        /// <summary>
        /// Icon of the GPS indicator.
        /// </summary>
        public string GpsIcon => _iconAndColorHelper.GpsIcon(HasGpsPosition);

        /// <summary>
        /// True once the GPS has a fix.
        /// </summary>
        public bool HasGpsPosition { get; private set; }

        /// <summary>
        /// The restricted places found by the last check; their permissions are shared.
        /// </summary>
        public List<LegalLocationItem> IllegalLocations => IocContainer.LegalLocationManager.GetIllegalLocations().ToList();

        /// <summary>
        /// Shows the counter while flying.
        /// </summary>
        public bool IsBusyFlying => IsFlying;

        /// <summary>
        /// True while the legal location check runs.
        /// </summary>
        public bool IsCheckingLegalLocation => IocContainer.LegalLocationManager.CheckingLegalLocations;

        /// <summary>
        /// True between start and end of the flight.
        /// </summary>
        public bool IsFlying
        {
            get => _isFlying;
            set
            {
                if (value == _isFlying) return;
                _isFlying = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(IsBusyFlying));
            }
        }

        /// <summary>
        /// True when the position is legal, or the pilot holds every permission.
        /// </summary>
        public bool IsLegalLocation
        {
            get => _isLegalLocation;
            set
            {
                if (value == _isLegalLocation) return;
                _isLegalLocation = value;
                NotifyPropertyChanged();
                Refresh();
            }
        }

        /// <summary>
        /// True until the flight is first saved.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// The pilot's latest earlier flight.
        /// </summary>
        public AircraftFlight LastFlight { get; set; }

        /// <summary>
        /// Latitude where the last legal location check started.
        /// </summary>
        public string LastLatitude { get; private set; }

        /// <summary>
        /// Longitude where the last legal location check started.
        /// </summary>
        public string LastLongitude { get; private set; }

        /// <summary>
        /// Colour of the safe location row.
        /// </summary>
        public Color LegalLocationColor => _iconAndColorHelper.LegalLocationColor(IsCheckingLegalLocation, IsLegalLocation);

        /// <summary>
        /// Icon of the legal location indicator.
        /// </summary>
        public string LegalLocationIcon => _iconAndColorHelper.LegalLocationIcon(IsCheckingLegalLocation, IsLegalLocation);

        /// <summary>
        /// The steps of the live flight: defaults, checks, end, cancel and compliance rows.
        /// </summary>
        public ILiveFlightDialogViewModelHelper LiveFlightDialogViewModelHelper => _liveFlightDialogViewModelHelper ?? (_liveFlightDialogViewModelHelper = new LiveFlightDialogViewModelHelper(this));

        /// <summary>
        /// Location of the flight.
        /// </summary>
        public string Location
        {
            get => Model.Location;
            set => Model.Location = value;
        }

        /// <summary>
        /// The flight.
        /// </summary>
        public AircraftFlight Model
        {
            get => _model;
            private set
            {
                if (value == _model) return;
                _model = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Type of operation of the flight.
        /// </summary>
        public short OperationType
        {
            get => Model.OperationType;
            set => Model.OperationType = value;
        }

        /// <summary>
        /// The aircraft's photo.
        /// </summary>
        public byte[] Picture
        {
            get => _picture;
            set
            {
                if (value == _picture) return;
                _picture = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// True when the last check failed.
        /// </summary>
        public bool ProblemEstablishingIfLegalLocation => IocContainer.LegalLocationManager.ProblemEstablishingIfLegalLocation;

        /// <summary>
        /// 0 to 100 from flight plan, connectivity, GPS and legal location; 100 is fully safe.
        /// </summary>
        public int SafetyIndex => _safetyIndexHelper.SafetyIndex(OperationType, Location, _isOnline, HasGpsPosition, IsLegalLocation, ProblemEstablishingIfLegalLocation);

        /// <summary>
        /// Colour of the safety row: green only at 100.
        /// </summary>
        public Color SafetyIndexColor => _iconAndColorHelper.SafetyIndexColor(SafetyIndex);

        /// <summary>
        /// The safety index as a percentage.
        /// </summary>
        public string SafetyIndexDescription => SafetyIndex + "%";

        /// <summary>
        /// When the flight started.
        /// </summary>
        public DateTime StartTime => Model.StartTime;

        /// <summary>
        /// Hint under the aircraft.
        /// </summary>
        public string TapToChangeAircraftText => "Tap to change " + IocContainer.AppContextManager.AircraftSingularText().ToLowerInvariant();

        /// <summary>
        /// Latitude of the pilot's GPS fix.
        /// </summary>
        public string TransmitterLatitude { get; private set; }

        /// <summary>
        /// Longitude of the pilot's GPS fix.
        /// </summary>
        public string TransmitterLongitude { get; private set; }

        /// <summary>
        /// Wind direction of the flight.
        /// </summary>
        public short WindDirection
        {
            get => Model.WindDirection;
            set => Model.WindDirection = value;
        }

        /// <summary>
        /// Wind speed of the flight.
        /// </summary>
        public short WindSpeed
        {
            get => Model.WindSpeed;
            set => Model.WindSpeed = value;
        }

        /// <summary>
        /// The aircraft's wing type; 1 is a multi rotor.
        /// </summary>
        public short WingType
        {
            get => _wingType;
            set
            {
                if (value == _wingType) return;
                _wingType = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the aircraft chosen in the aircraft dialog with its defaults.
        /// </summary>
        public void AircraftSelected(string aircraftId)
        {
            AircraftId = aircraftId;
            LiveFlightDialogViewModelHelper.FetchAircraftAndDefaults();
            LiveFlightDialogViewModelHelper.SetFlightPlanDescription();
            Refresh();
        }

        /// <summary>
        /// Runs once a second: network, GPS, the legal location check when the fix moves, and the
        /// flight time. Returns false once the model is disposed, which stops the timer.
        /// </summary>
        public bool ChecksPerSecond()
        {
            if (_isDisposed) return false;
            _isOnline = IocContainer.NetworkManager.NetworkAvailability();
            HasGpsPosition = IocContainer.GpsManager.HasLockOn;
            if (HasGpsPosition && (TransmitterLatitude != IocContainer.GpsManager.LatitudeText || TransmitterLongitude != IocContainer.GpsManager.LongitudeText))
            {
                TransmitterLatitude = IocContainer.GpsManager.LatitudeText;
                TransmitterLongitude = IocContainer.GpsManager.LongitudeText;
                Altitude = (int)IocContainer.GpsManager.Altitude;
                LiveFlightDialogViewModelHelper.CheckLocation();
            }

            if (IsFlying) Duration = DateTime.Now - StartTime;
            Refresh();
            return true;
        }

        public override void ReleaseUnmanagedResources()
        {
            base.ReleaseUnmanagedResources();
            _isDisposed = true;
            IocContainer.LegalLocationManager.CheckingLegalLocationsChanged -= LegalLocationManagerCheckingLegalLocationsChanged;
            IocContainer.LegalLocationManager.IsLegalLocationChanged -= LegalLocationManagerIsLegalLocationChanged;
            IocContainer.LegalLocationManager.IllegalLocationsChanged -= Refresh;
            IocContainer.LegalLocationManager.ProblemEstablishingIfLegalLocationChanged -= Refresh;
        }

        /// <summary>
        /// Starts over with a new flight and its defaults.
        /// </summary>
        public void Reset()
        {
            Model = new AircraftFlight();
            IsNew = true;
            IsFlying = false;
            _locationComplianceSaved = false;
            LiveFlightDialogViewModelHelper.SetDefaults();
            Refresh();
        }

        /// <summary>
        /// Stores the flight, and once per flight the airports and zones near it with the pilot's
        /// permissions.
        /// </summary>
        public async Task<Notification> Save()
        {
            var result = await InsertOrSave(Model, false);
            if (!result.IsValid()) return result;
            await AircraftFlightHelper.SetDefaultsForNextFlight(IocContainer.AlvoroMobileClient, IocContainer.DatabaseManager, Model);
            if (_locationComplianceSaved) return result;
            result = await LiveFlightDialogViewModelHelper.SaveLocationCompliance();
            _locationComplianceSaved = result.IsValid();
            return result;
        }

        /// <summary>
        /// Takes the operation type and location chosen in the flight plan dialog.
        /// </summary>
        public void SetFlightPlan(short? operationType, string location)
        {
            if (operationType.HasValue) OperationType = operationType.Value;
            Location = location;
            LiveFlightDialogViewModelHelper.SetFlightPlanDescription();
            Refresh();
        }

        /// <summary>
        /// Takes the values chosen in the landing dialog.
        /// </summary>
        public void SetLanding(short? landingType, bool? wasCrossWindLanding, bool? wasDeadStickLanding)
        {
            if (landingType.HasValue) Model.LandingType = landingType.Value;
            if (wasCrossWindLanding.HasValue) Model.WasCrossWindLanding = wasCrossWindLanding.Value;
            if (wasDeadStickLanding.HasValue) Model.WasDeadStickLanding = wasDeadStickLanding.Value;
        }

        /// <summary>
        /// Opens the flight: stamps the start, aircraft, pilot, position and what was known of
        /// its safety, and stores it as an open flight.
        /// </summary>
        public async Task StartFlight()
        {
            // The id is given here so the start can be reported with it before the insert ends.
            Model.Id = Guid.NewGuid().ToString();
            Model.OwnerId = CurrentUser?.Id;
            Model.AircraftId = AircraftId;
            Model.AircraftDescription = AircraftDescription;
            Model.WingType = WingType;
            Model.StartTime = DateTime.Now;
            Model.FlightIsOpen = true;
            Model.HadConnectivity = _isOnline;
            Model.CompliancePercentage = SafetyIndex;
            if (HasGpsPosition)
            {
                Model.Transmitter_Latitude = TransmitterLatitude;
                Model.Transmitter_Longitude = TransmitterLongitude;
            }

            IsFlying = true;
            await IocContainer.AlvoroMobileClient.InsertAsync(Model);
        }

        /// <summary>
        /// The first broken flight rule (pilot, aircraft, location), or an empty string.
        /// </summary>
        public string ValidateForNewFlight()
        {
            return new AircraftFlightValidator(CurrentUser?.Id ?? string.Empty, Model.Description ?? string.Empty, AircraftId ?? string.Empty, Location ?? string.Empty).Validate();
        }

        private void LegalLocationManagerCheckingLegalLocationsChanged()
        {
            // A check starting marks the position it was made for.
            if (IocContainer.LegalLocationManager.CheckingLegalLocations)
            {
                LastLatitude = TransmitterLatitude;
                LastLongitude = TransmitterLongitude;
            }
            Refresh();
        }

        private void LegalLocationManagerIsLegalLocationChanged()
        {
            IsLegalLocation = IocContainer.LegalLocationManager.IsLegalLocation;
        }

        private void Refresh()
        {
            foreach (var name in new[] { nameof(ConnectivityColor), nameof(ConnectivityIcon), nameof(FlightPlanColor), nameof(GpsColor), nameof(GpsIcon), nameof(HasGpsPosition), nameof(IllegalLocations), nameof(IsCheckingLegalLocation), nameof(LegalLocationColor), nameof(LegalLocationIcon), nameof(Location), nameof(OperationType), nameof(SafetyIndex), nameof(SafetyIndexColor), nameof(SafetyIndexDescription) })
            {
                NotifyPropertyChanged(name);
            }
        }

        #endregion
    }
}
