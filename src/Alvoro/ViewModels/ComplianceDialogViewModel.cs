using Alvoro.Helpers;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Shows what a logged flight was recorded with: connectivity, a GPS position and a legal
    /// location, each as a red or green row.
    /// </summary>
    public class ComplianceDialogViewModel : ViewModelBase
    {
        #region Private variables

        private readonly IconAndColorHelper _iconAndColorHelper = new IconAndColorHelper();

        #endregion

        #region Constructor

        public ComplianceDialogViewModel(bool hadConnectivity, bool hadGpsPosition, bool wasLegalLocation, string transmitterLatitude, string transmitterLongitude) : base(null)
        {
            HadConnectivity = hadConnectivity;
            HadGpsPosition = hadGpsPosition;
            WasLegalLocation = wasLegalLocation;
            TransmitterLatitude = transmitterLatitude;
            TransmitterLongitude = transmitterLongitude;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Colour of the connectivity row.
        /// </summary>
        public Color ConnectivityColor => _iconAndColorHelper.ConnectivityColor(HadConnectivity);

        /// <summary>
        /// Colour of the GPS row.
        /// </summary>
        public Color GpsColor => _iconAndColorHelper.GpsColor(HadGpsPosition);

        /// <summary>
        /// True when the flight was recorded online.
        /// </summary>
        public bool HadConnectivity { get; }

        /// <summary>
        /// True when the flight was recorded with a transmitter position.
        /// </summary>
        public bool HadGpsPosition { get; }

        /// <summary>
        /// Colour of the safe location row.
        /// </summary>
        public Color LegalLocationColor => _iconAndColorHelper.LegalLocationColor(WasLegalLocation);

        /// <summary>
        /// The flight's transmitter latitude.
        /// </summary>
        public string TransmitterLatitude { get; }

        /// <summary>
        /// The flight's transmitter longitude.
        /// </summary>
        public string TransmitterLongitude { get; }

        /// <summary>
        /// True when every restricted place near the flight had permission.
        /// </summary>
        public bool WasLegalLocation { get; }

        #endregion
    }
}
