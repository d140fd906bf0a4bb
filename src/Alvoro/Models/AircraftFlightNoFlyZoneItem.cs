/*
 * Describes a no-fly zone attached to a flight as bindable properties. Each property raises
 * PropertyChanged via NotifyPropertyChanged only after a differing value has been stored. The zone
 * has text coordinates, a range in metres, an optional elevation, two short codes and a validity
 * period as two DateTime values. None of these are validated or related to one another here. Every
 * setter returns early on an equal value, so repeated assignments stay silent.
 */
using System;
using System.ComponentModel;

namespace Alvoro.Models
{
    // ReSharper disable once RedundantExtendsListEntry
    public class AircraftFlightNoFlyZoneItem : INotifyPropertyChanged
    {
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

        private string _authority;

        public string Authority
        {
            get => _authority;
            set
            {
                if (value == _authority) return;
                _authority = value;
                NotifyPropertyChanged(nameof(Authority));
            }
        }

        private string _description;

        public string Description
        {
            get => _description;
            set
            {
                if (value == _description) return;
                _description = value;
                NotifyPropertyChanged(nameof(Description));
            }
        }

        private int? _elevationMetres;

        /// <summary>
        /// Nullable, so null and 0 are different values: going from null to 0 raises an event,
        /// while null to null does not.
        /// </summary>
        public int? ElevationMetres
        {
            get => _elevationMetres;
            set
            {
                // Lifted == on int? is true when both sides are null or both hold the same number.
                if (value == _elevationMetres) return;
                _elevationMetres = value;
                NotifyPropertyChanged(nameof(ElevationMetres));
            }
        }

        private bool _hasAgreed;

        public bool HasAgreed
        {
            get => _hasAgreed;
            set
            {
                if (value == _hasAgreed) return;
                _hasAgreed = value;
                NotifyPropertyChanged(nameof(HasAgreed));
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

        private bool _isAbsoluteNoFly;

        /// <summary>
        /// A plain flag; setting it changes no other property here.
        /// </summary>
        public bool IsAbsoluteNoFly
        {
            get => _isAbsoluteNoFly;
            set
            {
                if (value == _isAbsoluteNoFly) return;
                _isAbsoluteNoFly = value;
                NotifyPropertyChanged(nameof(IsAbsoluteNoFly));
            }
        }

        private string _latitude;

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

        private long _rangeAllowedMetres;

        /// <summary>
        /// Held as long metres, so a value like 3,000,000,000 fits without overflow where an int
        /// would not.
        /// </summary>
        public long RangeAllowedMetres
        {
            get => _rangeAllowedMetres;
            set
            {
                if (value == _rangeAllowedMetres) return;
                _rangeAllowedMetres = value;
                NotifyPropertyChanged(nameof(RangeAllowedMetres));
            }
        }

        private DateTime _validFrom;

        public DateTime ValidFrom
        {
            get => _validFrom;
            set
            {
                // DateTime == compares ticks only and ignores Kind, so assigning the same instant
                // with a different Kind returns early and the stored Kind stays as it was.
                if (value == _validFrom) return;
                _validFrom = value;
                NotifyPropertyChanged(nameof(ValidFrom));
            }
        }

        private DateTime _validTo;

        /// <summary>
        /// No ordering with ValidFrom is enforced; a ValidTo earlier than ValidFrom is stored as
        /// given.
        /// </summary>
        public DateTime ValidTo
        {
            get => _validTo;
            set
            {
                if (value == _validTo) return;
                _validTo = value;
                NotifyPropertyChanged(nameof(ValidTo));
            }
        }

        private short _zoneCategory;

        /// <summary>
        /// Both zone codes are raw 16-bit numbers; no range or list of allowed values is checked.
        /// </summary>
        public short ZoneCategory
        {
            get => _zoneCategory;
            set
            {
                if (value == _zoneCategory) return;
                _zoneCategory = value;
                NotifyPropertyChanged(nameof(ZoneCategory));
            }
        }

        private short _zoneType;

        public short ZoneType
        {
            get => _zoneType;
            set
            {
                if (value == _zoneType) return;
                _zoneType = value;
                NotifyPropertyChanged(nameof(ZoneType));
            }
        }

        /// <summary>
        /// Handlers receive the nameof string of the property, so renaming a property also changes
        /// the name subscribers see.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the call is skipped; otherwise handlers run synchronously on the
            // setter's thread.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
