using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Holds the flight position the violated location map centres on and pins.
    /// </summary>
    public class ViolatedLocationMapViewModel : ViewModelBase
    {
        #region Constructor

        public ViolatedLocationMapViewModel(IIocContainer iocContainer, string latitude, string longitude) : base(iocContainer)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The flight's latitude, as text.
        /// </summary>
        public string Latitude { get; }

        /// <summary>
        /// The flight's longitude, as text.
        /// </summary>
        public string Longitude { get; }

        #endregion
    }
}
