/*
 * Holds one flight's record as a bindable object, so a UI or other listener can track each field
 * as it changes. Each property setter returns early when the value is unchanged; otherwise it
 * stores the value and raises PropertyChanged with a literal name. The constructor fills in
 * starting values through those setters: placeholder text, the current local time as StartTime,
 * and fixed landing and operation codes. AircraftId, OwnerId and the aircraft-related fields are
 * plain copies with no link to an Aircraft object, so the caller keeps them in step.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Alvoro.Models
{
    /// <summary>
    /// Listeners subscribe to PropertyChanged and read the named property back to get the new
    /// value.
    /// </summary>
    public class AircraftFlight : INotifyPropertyChanged
    {
        private string _aircraftDescription;
        private string _aircraftId;
        private short _cloudCover;
        private int _compliancePercentage;
        private string _description;
        private bool _flightIsOpen;
        private int _fuelConsumed;
        private bool _hadConnectivity;
        private bool _hasBlackBox;
        private long _hobbsMeter;
        private string _id;
        private string _insuranceCompany;
        private string _insurancePolicyNumber;

        private bool _isDeletedByUser;

        private short _landingType;

        private string _location;

        private short _operationType;

        private string _ownerId;
        private string _propellor;

        /// <summary>
        /// StartTime is a non-nullable DateTime and always holds a value, while StopTime is
        /// nullable and stays null until something assigns it.
        /// </summary>
        private DateTime _startTime;

        private DateTime? _stopTime;

        private short _temperature;

        private string _transmitterLatitude;

        private string _transmitterLongitude;

        private bool _wasCrossWindLanding;

        private bool _wasDeadStickLanding;

        private short _windDirection;

        private short _windSpeed;

        private short _wingType;

        /// <summary>
        /// Assignments of 0 or false (HasBlackBox, HobbsMeter, Temperature, WasDeadStickLanding,
        /// WasCrossWindLanding, FuelConsumed, IsDeletedByUser, CompliancePercentage) hit the early
        /// return and change nothing. The string defaults, StartTime, LandingType 8 and
        /// OperationType 5 do change fields. Nothing can listen yet, so no event reaches anyone.
        /// </summary>
        public AircraftFlight()
        {
            HasBlackBox = false;
            HobbsMeter = 0;
            OperationType = 5;
            Temperature = 0;
            WasDeadStickLanding = false;
            LandingType = 8;
            WasCrossWindLanding = false;
            FuelConsumed = 0;
            IsDeletedByUser = false;
            // DateTime.Now gives local time with Kind Local. Each instance records the moment it
            // was built, so two flights created in turn usually get different start times.
            StartTime = DateTime.Now;
            // The coordinates start as the text "Unknown" rather than null, so code reading them
            // gets a string even before a position is set.
            Transmitter_Latitude = "Unknown";
            Transmitter_Longitude = "Unknown";
            Description = "New Flight";
            Location = "LOCATION";
            CompliancePercentage = 0;
        }

        /// <summary>
        /// AircraftDescription is copied in by the caller; changing an Aircraft's Description later
        /// does not update it here.
        /// </summary>
        public string AircraftDescription
        {
            get => _aircraftDescription;
            set
            {
                if (value == _aircraftDescription)
                    return;

                _aircraftDescription = value;

                NotifyPropertyChanged("AircraftDescription");
            }
        }

        public string AircraftId
        {
            get => _aircraftId;
            set
            {
                if (value == _aircraftId)
                    return;

                _aircraftId = value;

                NotifyPropertyChanged("AircraftId");
            }
        }

        public short CloudCover
        {
            get => _cloudCover;
            set
            {
                if (value == _cloudCover)
                    return;

                _cloudCover = value;

                NotifyPropertyChanged("CloudCover");
            }
        }

        /// <summary>
        /// Stored as an int with no clamping, so values below 0 or above 100 are kept as given.
        /// </summary>
        public int CompliancePercentage
        {
            get => _compliancePercentage;
            set
            {
                if (value == _compliancePercentage)
                    return;

                _compliancePercentage = value;

                NotifyPropertyChanged("CompliancePercentage");
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (value == _description)
                    return;

                _description = value;

                NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Not set in the constructor, so a new flight starts with FlightIsOpen false until a
        /// setter changes it.
        /// </summary>
        public bool FlightIsOpen
        {
            get => _flightIsOpen;
            set
            {
                if (value == _flightIsOpen)
                    return;

                _flightIsOpen = value;
                NotifyPropertyChanged("FlightIsOpen");
            }
        }

        public int FuelConsumed
        {
            get => _fuelConsumed;
            set
            {
                if (value == _fuelConsumed)
                    return;

                _fuelConsumed = value;

                NotifyPropertyChanged("FuelConsumed");
            }
        }

        public bool HadConnectivity
        {
            get => _hadConnectivity;
            set
            {
                if (value == _hadConnectivity)
                    return;

                _hadConnectivity = value;

                NotifyPropertyChanged("HadConnectivity");
            }
        }

        public bool HasBlackBox
        {
            get => _hasBlackBox;
            set
            {
                if (value == _hasBlackBox)
                    return;

                _hasBlackBox = value;

                NotifyPropertyChanged("HasBlackBox");
            }
        }

        /// <summary>
        /// Block-bodied getter, but the same pattern applies: an unchanged meter value raises no
        /// event.
        /// </summary>
        public long HobbsMeter
        {
            get
            {
                return _hobbsMeter;
            }
            set
            {
                if (value == _hobbsMeter)
                    return;
                _hobbsMeter = value;

                NotifyPropertyChanged("HobbsMeter");

            }
        }

        public string Id
        {
            get => _id;
            set
            {
                if (value == _id)
                    return;

                _id = value;

                NotifyPropertyChanged("Id");
            }
        }

        public string InsuranceCompany
        {
            get => _insuranceCompany;
            set
            {
                if (value == _insuranceCompany)
                    return;

                _insuranceCompany = value;

                NotifyPropertyChanged("InsuranceCompany");
            }
        }

        public string InsurancePolicyNumber
        {
            get => _insurancePolicyNumber;
            set
            {
                if (value == _insurancePolicyNumber)
                    return;

                _insurancePolicyNumber = value;

                NotifyPropertyChanged("InsurancePolicyNumber");
            }
        }

        public bool IsDeletedByUser
        {
            get => _isDeletedByUser;
            set
            {
                if (value == _isDeletedByUser)
                    return;

                _isDeletedByUser = value;

                NotifyPropertyChanged("IsDeletedByUser");
            }
        }

        /// <summary>
        /// Starts at 8 from the constructor, so assigning 8 again raises nothing while any other
        /// value notifies listeners.
        /// </summary>
        public short LandingType
        {
            get => _landingType;
            set
            {
                if (value == _landingType)
                    return;

                _landingType = value;

                NotifyPropertyChanged("LandingType");
            }
        }

        public string Location
        {
            get => _location;
            set
            {
                if (value == _location)
                    return;

                _location = value;

                NotifyPropertyChanged("Location");
            }
        }

        public short OperationType
        {
            get => _operationType;
            set
            {
                if (value == _operationType)
                    return;
                _operationType = value;

                NotifyPropertyChanged("OperationType");
            }
        }

        public string OwnerId
        {
            get => _ownerId;
            set
            {
                if (value == _ownerId)
                    return;

                _ownerId = value;

                NotifyPropertyChanged("OwnerId");
            }
        }

        public string Propellor
        {
            get => _propellor;
            set
            {
                if (value == _propellor)
                    return;

                _propellor = value;

                NotifyPropertyChanged("Propellor");
            }
        }

        /// <summary>
        /// DateTime equality compares ticks and ignores Kind. Replacing a local StartTime with a
        /// UTC value of the same ticks counts as unchanged.
        /// </summary>
        public DateTime StartTime
        {
            get => _startTime;
            set
            {
                if (value == _startTime)
                    return;

                _startTime = value;

                NotifyPropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// Setting null while already null, or the same tick value twice, returns early; going from
        /// a time to null is a change and raises the event.
        /// </summary>
        public DateTime? StopTime
        {
            get => _stopTime;
            set
            {
                if (value == _stopTime)
                    return;

                _stopTime = value;

                NotifyPropertyChanged("StopTime");
            }
        }

        public short Temperature
        {
            get => _temperature;
            set
            {
                if (value == _temperature)
                    return;

                _temperature = value;

                NotifyPropertyChanged("Temperature");
            }
        }

        /// <summary>
        /// Replacing the default "Unknown" with a real reading raises the event, while assigning
        /// "Unknown" again does not.
        /// </summary>
        public string Transmitter_Latitude
        {
            get => _transmitterLatitude;
            set
            {
                if (value == _transmitterLatitude)
                    return;

                _transmitterLatitude = value;

                NotifyPropertyChanged("Transmitter_Latitude");
            }
        }

        public string Transmitter_Longitude
        {
            get => _transmitterLongitude;
            set
            {
                if (value == _transmitterLongitude)
                    return;

                _transmitterLongitude = value;

                NotifyPropertyChanged("Transmitter_Longitude");
            }
        }

        public bool WasCrossWindLanding
        {
            get => _wasCrossWindLanding;
            set
            {
                if (value == _wasCrossWindLanding)
                    return;

                _wasCrossWindLanding = value;

                NotifyPropertyChanged("WasCrossWindLanding");
            }
        }

        public bool WasDeadStickLanding
        {
            get => _wasDeadStickLanding;
            set
            {
                if (value == _wasDeadStickLanding)
                    return;

                _wasDeadStickLanding = value;

                NotifyPropertyChanged("WasDeadStickLanding");
            }
        }

        public short WindDirection
        {
            get => _windDirection;
            set
            {
                if (value == _windDirection)
                    return;

                _windDirection = value;

                NotifyPropertyChanged("WindDirection");
            }
        }

        public short WindSpeed
        {
            get => _windSpeed;
            set
            {
                if (value == _windSpeed)
                    return;

                _windSpeed = value;

                NotifyPropertyChanged("WindSpeed");
            }
        }

        public short WingType
        {
            get => _wingType;
            set
            {
                if (value == _wingType)
                    return;

                _wingType = value;

                NotifyPropertyChanged("WingType");
            }
        }

        /// <summary>
        /// Null until subscribed; handlers are called in subscription order on whichever thread
        /// runs the setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Any caller can raise the event for an arbitrary name. With no subscribers the
        /// null-conditional call makes this a no-op.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The compiler supplies the caller's member name when the argument is omitted. Setters use
        /// NotifyPropertyChanged instead, so overriding this method does not intercept their
        /// notifications.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
