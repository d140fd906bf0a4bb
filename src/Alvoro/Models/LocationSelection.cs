/*
 * A bindable model of a map location selection: a center point held as latitude and longitude
 * strings, a range, a map type, a camera position and zoom, and description, id and owner id
 * strings. Every property setter compares the new value with the stored one. Only when they differ
 * does it store the value and raise PropertyChanged with that property's name, so bindings refresh
 * without redundant notifications.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Alvoro.Models
{
    public class LocationSelection : INotifyPropertyChanged
    {
        private decimal _cameraZoom;

        private string _description;

        private string _id;

        /// <summary>
        /// Coordinates are strings, so equality is ordinal text comparison: changing "34.7559" to
        /// "34.75590" counts as a change and notifies, even though the number is the same.
        /// </summary>
        private string _latitude;

        private string _longitude;

        private string _ownerId;

        private int _range;

        private short _typeOfMap;

        private string _cameraLongitude;

        private string _cameraLatitude;

        /// <summary>
        /// Defaults go through the setters, but the event has no subscribers yet during
        /// construction, so none of these assignments notifies anyone.
        /// </summary>
        public LocationSelection()
        {
            Range = 500;
            CameraZoom = 1000;
            TypeOfMap = 0;
            Latitude = "34.755886";
            Longitude = "-95.084129";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string CameraLatitude
        {
            get => _cameraLatitude;
            set
            {
                if (value == _cameraLatitude) return;
                _cameraLatitude = value;
                NotifyPropertyChanged("CameraLatitude");
            }
        }

        public string CameraLongitude
        {
            get => _cameraLongitude;
            set
            {
                if (value == _cameraLongitude) return;
                _cameraLongitude = value;
                NotifyPropertyChanged("CameraLongitude");
            }
        }

        /// <summary>
        /// Decimal equality compares numeric value and ignores scale, so setting 1000.0 when 1000
        /// is stored returns early without notifying.
        /// </summary>
        public decimal CameraZoom 
        { 
            get
            {
                return _cameraZoom;
            }
            set
            {
                if (value == _cameraZoom) return;
                _cameraZoom = value;
                NotifyPropertyChanged("CameraZoom");
            }
        }

        public short TypeOfMap 
        {
            get
            {
                return _typeOfMap;
            }
            set
            {
                if (value == _typeOfMap) return;
                _typeOfMap = value;
                NotifyPropertyChanged("TypeOfMap");
            }
        }

        public string Description 
        {
            get
            {
                return _description;
            }
            set
            {
                if (value == _description) return;
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        public string Id 
        { 
            get
            {
                return _id;
            }
            set
            {
                if(value == _id) return;
                _id = value;
                NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Uses an inverted condition instead of an early return, but behaves the same as the other
        /// setters.
        /// </summary>
        public string Latitude
        {
            get 
            { 
                return _latitude; 
            }
            set 
            {
                if (value != _latitude)
                {
                    _latitude = value;
                    NotifyPropertyChanged("Latitude");
                }
            }
        }

        public string Longitude 
        { 
            get
            {
                return _longitude;
            }
            set
            {
                if (value != _longitude)
                {
                    _longitude = value;
                    NotifyPropertyChanged("Longitude");
                }
            }
        }

        public string OwnerId 
        {
            get
            {
                return _ownerId;
            }
            set 
            { 
                if(value == _ownerId) return;
                _ownerId = value;
                NotifyPropertyChanged("OwnerId");
            }
        }

        public int Range
        {
            get
            {
                return _range;
            }
            set
            {
                if (value == _range)
                {
                    return;
                }
                _range = value;
                NotifyPropertyChanged("Range");
            }
        }

        /// <summary>
        /// Setters pass their names as string literals. Renaming a property means updating its
        /// literal too, or bindings on the new name will never refresh. The null-conditional call
        /// does nothing when no handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the same event, filling in the calling member's name when no argument is given.
        /// Because it is virtual, a derived class can override it, but that does not change what
        /// NotifyPropertyChanged raises.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
