/*
 * Represents one vertex of a zone polygon as bindable properties: coordinates, an optional
 * elevation and a SequenceNumber. Each property raises PropertyChanged after a differing value is
 * stored. Nothing here orders vertices or checks numbers for uniqueness, so any ordering has to
 * come from the SequenceNumber values a caller sets.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Alvoro.Models
{
    // ReSharper disable once RedundantExtendsListEntry
    public class AircraftFlightNoFlyZoneItemPolygon:INotifyPropertyChanged
    {
        private string _aircraftFlightNoFlyZoneItemId;
        /// <summary>
        /// Holds an id string only; no lookup or existence check is made on assignment.
        /// </summary>
        public string AircraftFlightNoFlyZoneItemId
        {
            get => _aircraftFlightNoFlyZoneItemId;
            set
            {
                if (value == _aircraftFlightNoFlyZoneItemId) return;
                _aircraftFlightNoFlyZoneItemId = value;
                NotifyPropertyChanged(nameof(AircraftFlightNoFlyZoneItemId));
            }
        }

        private long? _elevationMetres;
        /// <summary>
        /// long? keeps null distinct from 0, so clearing the elevation raises an event.
        /// </summary>
        public long? ElevationMetres
        {
            get => _elevationMetres;
            set
            {
                if (value == _elevationMetres) return;
                _elevationMetres = value;
                NotifyPropertyChanged(nameof(ElevationMetres));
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

        private int _sequenceNumber;
        /// <summary>
        /// Duplicates and gaps are accepted; two vertices may both hold 1.
        /// </summary>
        public int SequenceNumber
        {
            get => _sequenceNumber;
            set
            {
                if (value == _sequenceNumber) return;
                _sequenceNumber = value;
                NotifyPropertyChanged(nameof(SequenceNumber));
            }
        }

        /// <summary>
        /// The event and NotifyPropertyChanged share this line; the method is public, so outside
        /// code can raise the event for any name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// When the argument is omitted inside an accessor, the compiler supplies that member's
        /// name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
