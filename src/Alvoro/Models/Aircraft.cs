/*
 * Holds one aircraft's record as a bindable object, so a UI or other listener can track each field
 * as it changes. Every property is backed by a private field. Each setter returns early when the
 * new value equals the stored one; otherwise it stores the value and raises PropertyChanged with
 * the property's name written as a string literal. The constructor sets its starting values
 * through these same setters. No handler can be attached before construction ends, so those first
 * assignments notify nobody. Nothing here checks ranges, so any short, long, string or null is
 * accepted.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace Alvoro.Models
{
    /// <summary>
    /// Listeners subscribe to PropertyChanged and read the new value back from the property named
    /// in the event arguments.
    /// </summary>
    public class Aircraft : INotifyPropertyChanged

    {
        /// <summary>
        /// Backing fields start at the CLR defaults (null, 0, false) until the constructor or a
        /// setter writes them; only the setters raise notifications.
        /// </summary>
        private string _airframeSerialNumber;

        private short _applicationType;

        private string _currentFlightId;

        private string _description;

        private string _engineSerialNumber;
        private short _engineType;
        /// <summary>
        /// Stored as a long, unlike the short codes and timers below, so FlyingWeight accepts any
        /// 64-bit value with no unit or range check.
        /// </summary>
        private long _flyingWeight;

        private string _hdLatitude;


        private string _hdLongitude;


        /// <summary>
        /// Nullable, so null can stand for having no timestamp; the two latitude and longitude
        /// pairs are plain strings with no parsing or format check.
        /// </summary>
        private DateTime? _hdTimeStamp;


        private string _id;


        private string _insuranceCompany;


        private string _insurancePolicyNumber;


        private bool _isActive;


        private bool _isDeletedByUser;


        private bool _isRetired;


        private short _landNowTimer;


        private string _lastLocation;


        private string _lastPropellor;


        private string _manufacturer;


        private string _model;

        private short _operationType;


        private string _ownerId;


        private string _photoGuid;


        private string _registrationNumber;


        private string _transmitterLatitude;


        private string _transmitterLongitude;


        private DateTime? _transmitterTimeStamp;


        private string _uniqueIdentifier;


        private bool _usesBlackBox;


        private short _warningTimer;


        private short _wingType;


        /// <summary>
        /// Fields already hold 0 or false, so setting IsRetired, WarningTimer, LandNowTimer,
        /// UsesBlackBox and IsDeletedByUser to those values hits each setter's early return and
        /// changes nothing. Only WingType, EngineType, ApplicationType, OperationType and IsActive
        /// actually change state here.
        /// </summary>
        public Aircraft()

        {
            WingType = 1;

            EngineType = 1;
            ApplicationType = 1;
            // OperationType starts at 5, while the other three type codes start at 1; a new
            // AircraftFlight also starts its OperationType at 5.
            OperationType = 5;
            IsActive = true;
            IsRetired = false;
            WarningTimer = 0;
            LandNowTimer = 0;
            UsesBlackBox = false;
            IsDeletedByUser = false;
        }


        /// <summary>
        /// Every property below follows the same compare, store, notify pattern, so a change to
        /// that pattern has to be repeated in each setter.
        /// </summary>
        public string AirframeSerialNumber

        {
            get => _airframeSerialNumber;
            set

            {
                // String == compares contents ordinally. Setting "N1" over "n1" counts as a change
                // and raises the event, while null over null or "N1" over an equal string does
                // not.
                if (value == _airframeSerialNumber)

                    return;

                _airframeSerialNumber = value;

                // The literal must match the property name exactly, since listeners look the
                // property up by this string. Renaming the property without updating the literal
                // leaves them watching a name that no longer exists.
                NotifyPropertyChanged("AirframeSerialNumber");
            }
        }


        public short ApplicationType

        {
            get => _applicationType;
            set

            {
                if (value == _applicationType)

                    return;

                _applicationType = value;

                NotifyPropertyChanged("ApplicationType");
            }
        }


        public string CurrentFlightId

        {
            get => _currentFlightId;
            set

            {
                if (value == _currentFlightId)

                    return;

                _currentFlightId = value;

                NotifyPropertyChanged("CurrentFlightId");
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


        public string EngineSerialNumber

        {
            get => _engineSerialNumber;

            set
            {
                if (value == _engineSerialNumber)

                    return;

                _engineSerialNumber = value;

                NotifyPropertyChanged("EngineSerialNumber");
            }
        }

        public short EngineType

        {
            get => _engineType;
            set

            {
                if (value == _engineType)

                    return;

                _engineType = value;

                NotifyPropertyChanged("EngineType");
            }
        }

        /// <summary>
        /// Written with a block-bodied getter instead of an arrow, but it behaves like the other
        /// properties: assigning the current weight again raises nothing.
        /// </summary>
        public long FlyingWeight
        {
            get
            {
                return _flyingWeight;
            }
            set
            {
                if (value == _flyingWeight)
                    return;

                _flyingWeight = value;

                NotifyPropertyChanged("FlyingWeight");

            }
        }

        public string Hd_Latitude

        {
            get => _hdLatitude;
            set
            {
                if (value == _hdLatitude)

                    return;

                _hdLatitude = value;

                NotifyPropertyChanged("Hd_Latitude");
            }
        }


        public string Hd_Longitude

        {
            get => _hdLongitude;
            set

            {
                if (value == _hdLongitude)

                    return;

                _hdLongitude = value;

                NotifyPropertyChanged("Hd_Longitude");
            }
        }


        /// <summary>
        /// Lifted DateTime? equality: null equals null, null never equals a value, and two values
        /// compare by ticks only, ignoring DateTimeKind. A UTC and a local time with the same ticks
        /// therefore count as unchanged and raise no event.
        /// </summary>
        public DateTime? Hd_TimeStamp

        {
            get => _hdTimeStamp;
            set

            {
                if (value == _hdTimeStamp)

                    return;

                _hdTimeStamp = value;

                NotifyPropertyChanged("Hd_TimeStamp");
            }
        }


        /// <summary>
        /// Id is a plain settable string with no format or uniqueness check. Changing it raises
        /// PropertyChanged like any other field.
        /// </summary>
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


        /// <summary>
        /// Starts true from the constructor, so the first assignment of false is a real change and
        /// notifies listeners.
        /// </summary>
        public bool IsActive

        {
            get => _isActive;
            set

            {
                if (value == _isActive)

                    return;

                _isActive = value;

                NotifyPropertyChanged("IsActive");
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

        public bool IsRetired
        {
            get => _isRetired;
            set
            {
                if (value == _isRetired)
                    return;

                _isRetired = value;

                NotifyPropertyChanged("IsRetired");
            }
        }


        /// <summary>
        /// Starts at 0 by default, like WarningTimer, so an assignment of 0 after construction
        /// raises no event.
        /// </summary>
        public short LandNowTimer
        {
            get => _landNowTimer;
            set

            {
                if (value == _landNowTimer)

                    return;

                _landNowTimer = value;

                NotifyPropertyChanged("LandNowTimer");
            }
        }

        public string LastLocation
        {
            get => _lastLocation;
            set
            {
                if (value == _lastLocation)

                    return;

                _lastLocation = value;

                NotifyPropertyChanged("LastLocation");
            }
        }

        public string LastPropellor

        {
            get => _lastPropellor;

            set
            {
                if (value == _lastPropellor)

                    return;

                _lastPropellor = value;

                NotifyPropertyChanged("LastPropellor");
            }
        }


        public string Manufacturer

        {
            get => _manufacturer;
            set
            {
                if (value == _manufacturer)

                    return;

                _manufacturer = value;

                NotifyPropertyChanged("Manufacturer");
            }
        }


        public string Model

        {
            get => _model;

            set

            {
                if (value == _model)

                    return;

                _model = value;

                NotifyPropertyChanged("Model");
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

        public string PhotoGuid

        {
            get => _photoGuid;

            set

            {
                if (value == _photoGuid)

                    return;

                _photoGuid = value;

                NotifyPropertyChanged("PhotoGuid");
            }
        }


        public string RegistrationNumber

        {
            get => _registrationNumber;

            set
            {
                if (value == _registrationNumber)
                    return;

                _registrationNumber = value;

                NotifyPropertyChanged("RegistrationNumber");
            }
        }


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

        public DateTime? Transmitter_TimeStamp
        {
            get => _transmitterTimeStamp;

            set
            {
                if (value == _transmitterTimeStamp)

                    return;

                _transmitterTimeStamp = value;

                NotifyPropertyChanged("Transmitter_TimeStamp");
            }
        }

        public string UniqueIdentifier
        {
            get => _uniqueIdentifier;

            set
            {
                if (value == _uniqueIdentifier)

                    return;

                _uniqueIdentifier = value;

                NotifyPropertyChanged("UniqueIdentifier");
            }
        }

        public bool UsesBlackBox
        {
            get => _usesBlackBox;
            set
            {
                if (value == _usesBlackBox)

                    return;

                _usesBlackBox = value;

                NotifyPropertyChanged("UsesBlackBox");
            }
        }

        public short WarningTimer
        {
            get => _warningTimer;
            set
            {
                if (value == _warningTimer)

                    return;

                _warningTimer = value;

                NotifyPropertyChanged("WarningTimer");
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
        /// Stays null until a handler subscribes, which is why both raising methods use the
        /// null-conditional call.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Public, so outside code can raise the event for any name, even one matching no property.
        /// With no subscribers the call does nothing. Handlers run synchronously on the calling
        /// thread before the setter returns.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)

        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is given. The
        /// setters call NotifyPropertyChanged directly, so a subclass overriding this method does
        /// not see their notifications.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)

        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
