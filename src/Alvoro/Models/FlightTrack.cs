/*
 * Stores one telemetry sample of a flight as bindable properties: position as text, attitude
 * angles, sensor axes, speeds, accelerations and a timestamp. Each setter stores a value and
 * raises PropertyChanged through NotifyPropertyChanged only if it differs from the current one.
 * When an instance is reused for successive samples, subscribers hear only about the properties
 * that changed. After construction every number is zero, strings are null and PointTimeStamp is
 * DateTime.MinValue. No setter converts units, wraps angles or clamps ranges.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Alvoro.Models
{
    // ReSharper disable once RedundantExtendsListEntry
    public class FlightTrack : INotifyPropertyChanged
    {
        /// <summary>
        /// Each assignment equals its field's default, so every setter returns early and no event
        /// is raised; HobbsMeter is not listed but is already 0 as an int field.
        /// </summary>
        public FlightTrack()
        {
            AccelerometerX = 0;
            AccelerometerY = 0;
            AccelerometerZ = 0;
            AltitudeAsl = 0;
            GroundSpeed = 0;
            GyroscopeX = 0;
            GyroscopeY = 0;
            GyroscopeZ = 0;
            Heading = 0;
            LateralAcceleration = 0;
            Pitch = 0;
            Roll = 0;
            VerticalAcceleration = 0;
            VerticalSpeed = 0;
            Yaw = 0;
        }

        private int _accelerometerX;
        /// <summary>
        /// Accelerometer and gyroscope axes are ints, so a fractional reading has to be cast first,
        /// and (int)1.9 stores 1 because the cast truncates.
        /// </summary>
        public int AccelerometerX
        {
            get => _accelerometerX;
            set
            {
                if (value == _accelerometerX) return;
                _accelerometerX = value;
                NotifyPropertyChanged(nameof(AccelerometerX));
            }
        }

        private int _accelerometerY;
        public int AccelerometerY
        {
            get => _accelerometerY;
            set
            {
                if (value == _accelerometerY) return;
                _accelerometerY = value;
                NotifyPropertyChanged(nameof(AccelerometerY));
            }
        }

        private int _accelerometerZ;
        public int AccelerometerZ
        {
            get => _accelerometerZ;
            set
            {
                if (value == _accelerometerZ) return;
                _accelerometerZ = value;
                NotifyPropertyChanged(nameof(AccelerometerZ));
            }
        }

        private string _aircraftFlightId;
        public string AircraftFlightId
        {
            get => _aircraftFlightId;
            set
            {
                if (value == _aircraftFlightId) return;
                _aircraftFlightId = value;
                NotifyPropertyChanged(nameof(AircraftFlightId));
            }
        }

        private int _altitudeAsl;
        /// <summary>
        /// No limit is applied; a negative altitude is stored as given.
        /// </summary>
        public int AltitudeAsl
        {
            get => _altitudeAsl;
            set
            {
                if (value == _altitudeAsl) return;
                _altitudeAsl = value;
                NotifyPropertyChanged(nameof(AltitudeAsl));
            }
        }

        private int _groundSpeed;
        public int GroundSpeed
        {
            get => _groundSpeed;
            set
            {
                if (value == _groundSpeed) return;
                _groundSpeed = value;
                NotifyPropertyChanged(nameof(GroundSpeed));
            }
        }

        private int _gyroscopeX;        
        public int GyroscopeX
        {
            get => _gyroscopeX;
            set
            {
                if (value == _gyroscopeX) return;
                _gyroscopeX = value;
                NotifyPropertyChanged(nameof(GyroscopeX));
            }
        }

        private int _gyroscopeY;
        public int GyroscopeY
        {
            get => _gyroscopeY;
            set
            {
                if (value == _gyroscopeY) return;
                _gyroscopeY = value;
                NotifyPropertyChanged(nameof(GyroscopeY));
            }
        }

        private int _gyroscopeZ;
        public int GyroscopeZ
        {
            get => _gyroscopeZ;
            set
            {
                if (value == _gyroscopeZ) return;
                _gyroscopeZ = value;
                NotifyPropertyChanged(nameof(GyroscopeZ));
            }
        }

        private int _heading;
        /// <summary>
        /// Heading is not wrapped: 370 is stored as 370, not 10.
        /// </summary>
        public int Heading
        {
            get => _heading;
            set
            {
                if (value == _heading) return;
                _heading = value;
                NotifyPropertyChanged(nameof(Heading));
            }
        }

        private int _hobbsMeter;
        public int HobbsMeter
        {
            get => _hobbsMeter;
            set
            {
                if (value == _hobbsMeter) return;
                _hobbsMeter = value;
                NotifyPropertyChanged(nameof(HobbsMeter));
            }
        }

        private string _id;
        public string Id
        {
            get => _id;
            set
            {
                if (value == _id) return;
                _id = value;
                NotifyPropertyChanged(nameof(Id));
            }
        }

        private decimal _lateralAcceleration;
        /// <summary>
        /// decimal, unlike the int axes; 0.50m after 0.5m compares equal, so the second assignment
        /// raises nothing.
        /// </summary>
        public decimal LateralAcceleration
        {
            get => _lateralAcceleration;
            set
            {
                if (value == _lateralAcceleration) return;
                _lateralAcceleration = value;
                NotifyPropertyChanged(nameof(LateralAcceleration));
            }
        }

        private string _latitude;
        /// <summary>
        /// Text with no parsing, so "10.0" followed by "10" counts as a change and raises an event.
        /// </summary>
        public string Latitude
        {
            get => _latitude;
            set
            {
                if (value == _latitude) return;
                _latitude = value;
                NotifyPropertyChanged(nameof(Latitude));
            }
        }

        private string _longitude;
        public string Longitude
        {
            get => _longitude;
            set
            {
                if (value == _longitude) return;
                _longitude = value;
                NotifyPropertyChanged(nameof(Longitude));
            }
        }

        private string _ownerId;
        public string OwnerId
        {
            get => _ownerId;
            set
            {
                if (value == _ownerId) return;
                _ownerId = value;
                NotifyPropertyChanged(nameof(OwnerId));
            }
        }

        private int _pitch;
        public int Pitch
        {
            get => _pitch;
            set
            {
                if(value == _pitch) return;
                _pitch = value;
                NotifyPropertyChanged(nameof(Pitch));
            }
        }

        private DateTime _pointTimeStamp;
        /// <summary>
        /// DateTime == compares ticks only, so a new value with the same instant but a different
        /// Kind returns early and the earlier Kind stays.
        /// </summary>
        public DateTime PointTimeStamp
        {
            get => _pointTimeStamp;
            set
            {
                if (value == _pointTimeStamp) return;
                _pointTimeStamp = value;
                NotifyPropertyChanged(nameof(PointTimeStamp));
            }
        }

        private int _roll;
        /// <summary>
        /// Pitch, Roll and Yaw are ints with no wrapping or clamping.
        /// </summary>
        public int Roll
        {
            get => _roll;
            set
            {
                if (value == _roll) return;
                _roll = value;
                NotifyPropertyChanged(nameof(Roll));
            }
        }

        private decimal _verticalAcceleration;
        public decimal VerticalAcceleration
        {
            get => _verticalAcceleration;
            set
            {
                if (value == _verticalAcceleration) return;
                _verticalAcceleration = value;
                NotifyPropertyChanged(nameof(VerticalAcceleration));
            }
        }

        private decimal _verticalSpeed;
        /// <summary>
        /// VerticalSpeed is decimal while GroundSpeed is int, so only vertical speed keeps
        /// fractions.
        /// </summary>
        public decimal VerticalSpeed
        {
            get => _verticalSpeed;
            set
            {
                if (value == _verticalSpeed) return;
                _verticalSpeed = value;
                NotifyPropertyChanged(nameof(VerticalSpeed));
            }
        }

        private int _yaw;
        public int Yaw
        {
            get => _yaw;
            set
            {
                if (value == _yaw) return;
                _yaw = value;
                NotifyPropertyChanged(nameof(Yaw));
            }
        }

        /// <summary>
        /// The public NotifyPropertyChanged lets other code raise the event for any name; handlers
        /// run synchronously on the caller's thread.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the same event; the compiler supplies the calling member's name when the argument
        /// is omitted.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
