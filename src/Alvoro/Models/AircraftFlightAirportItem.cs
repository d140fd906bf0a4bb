/*
 * Holds one airport entry linked to a flight as bindable properties. Each property is backed by a
 * private field and raises PropertyChanged through NotifyPropertyChanged when a new value differs
 * from the stored one. Every setter runs in the same order: compare, return early on an equal
 * value, store, then notify. Handlers therefore read the new value, and assigning the same value
 * again raises nothing. No setter validates or converts input, so coordinates stay as text and
 * numbers keep whatever range the caller supplies.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Alvoro.Models
{
    // ReSharper disable once RedundantExtendsListEntry
    public class AircraftFlightAirportItem:INotifyPropertyChanged
    {
        private string _aircraftFlightId;
        public string AircraftFlightId
        {
            get => _aircraftFlightId;
            set
            {
                // String == compares characters, not instances, so an equal string in a new object
                // raises no event; going from null to any text does raise one.
                if (value == _aircraftFlightId) return;
                _aircraftFlightId = value;
                NotifyPropertyChanged(nameof(AircraftFlightId));
            }
        }

        private short _airportType;
        /// <summary>
        /// A raw 16-bit code with no allowed values checked here; in an unchecked context, casting
        /// an int such as 40000 to short yields -25536 before it ever reaches this setter.
        /// </summary>
        public short AirportType
        {
            get => _airportType;
            set
            {
                if (value == _airportType) return;
                _airportType = value;
                NotifyPropertyChanged(nameof(AirportType));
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

        private int _elevationMetres;
        public int ElevationMetres
        {
            get => _elevationMetres;
            set
            {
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

        private bool _hasScheduledServices;
        public bool HasScheduledServices
        {
            get => _hasScheduledServices;
            set
            {
                if (value == _hasScheduledServices) return;
                _hasScheduledServices = value;
                NotifyPropertyChanged(nameof(HasScheduledServices));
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

        private string _identifier;
        public string Identifier
        {
            get => _identifier;
            set
            {
                if (value == _identifier) return;
                _identifier = value;
                NotifyPropertyChanged(nameof(Identifier));
            }
        }

        private string _latitude;
        /// <summary>
        /// Kept as text with no parsing, so "51.5" followed by "51.50" counts as a change and
        /// raises an event.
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

        private int _rangeAllowedKilometres;
        /// <summary>
        /// No check against RangeKilometres is made; a RangeAllowedKilometres below RangeKilometres
        /// is stored as given.
        /// </summary>
        public int RangeAllowedKilometres
        {
            get => _rangeAllowedKilometres;
            set
            {
                if (value == _rangeAllowedKilometres) return;
                _rangeAllowedKilometres = value;
                NotifyPropertyChanged(nameof(RangeAllowedKilometres));
            }
        }

        private int _rangeKilometres;
        public int RangeKilometres
        {
            get => _rangeKilometres;
            set
            {
                if (value == _rangeKilometres) return;
                _rangeKilometres = value;
                NotifyPropertyChanged(nameof(RangeKilometres));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so code outside the class can raise the event for any name, including one that
        /// matches no property.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional call reads the delegate once: with no subscribers nothing
            // happens, and handlers run synchronously before the setter returns.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// When this is called with no argument from inside an accessor, the compiler passes that
        /// member's name; it raises the same event as NotifyPropertyChanged.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
