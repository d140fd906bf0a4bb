using Alvoro.Validators;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// The location name of a flight, typed or picked from earlier flights, checked by the flight
    /// location rule.
    /// </summary>
    public class LocationSelectionDialogViewModel : ViewModelBase
    {
        #region Private variables

        private string _location;

        #endregion

        #region Constructor

        public LocationSelectionDialogViewModel(string location) : base(null)
        {
            Location = location;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The location name.
        /// </summary>
        public string Location
        {
            get => _location;
            set
            {
                if (value == _location) return;
                _location = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes a location picked from the list.
        /// </summary>
        public void SetLocation(string location)
        {
            Location = location;
        }

        /// <summary>
        /// Returns the first broken rule for the location, or an empty string.
        /// </summary>
        public string Validate()
        {
            return new AircraftFlightValidator().Validate("Location", Location ?? string.Empty);
        }

        #endregion
    }
}
