using System.Collections.Generic;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using GarveRen;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Answers "can I fly there?" for a chosen point. The check itself runs in the legal location
    /// manager; this model follows its events and turns its state into the result line, colours
    /// and icon.
    /// </summary>
    public class CanIFlyHereFutureDialogViewModel : ViewModelBase
    {
        #region Private variables

        private bool _isLegalLocation;
        private string _latitude;
        private Color _legalLocationColor;
        private string _longitude;

        #endregion

        #region Constructor

        public CanIFlyHereFutureDialogViewModel(IIocContainer iocContainer) : base(iocContainer)
        {
            CanFlyHereDescription = "Yes, you can fly here";
            CannotFlyHereDescription = "No, you cannot fly here";
            LocationManagerHelper = new LocationManagerHelper();
            IocContainer.LegalLocationManager.CheckingLegalLocationsChanged += Refresh;
            IocContainer.LegalLocationManager.IllegalLocationsChanged += Refresh;
            IocContainer.LegalLocationManager.IsLegalLocationChanged += LegalLocationManagerIsLegalLocationChanged;
            IocContainer.LegalLocationManager.ProblemEstablishingIfLegalLocationChanged += Refresh;
            IocContainer.NetworkManager.NetworkAvailabilityChanged += Refresh;
            Refresh();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The answer shown when the point is legal.
        /// </summary>
        public string CanFlyHereDescription { get; set; }

        /// <summary>
        /// The result line: why there is no answer yet, or the answer.
        /// </summary>
        public string CanFlyHereText => NoResultText() ?? (IsLegalLocation ? CanFlyHereDescription : CannotFlyHereDescription);

        /// <summary>
        /// Red for no, green for yes, yellow while there is no answer.
        /// </summary>
        public Color CanIFlyHereColor => IconAndColorHelper.CanIFlyHereColor(NoResultText() != null ? (short)2 : IsLegalLocation ? (short)1 : (short)0);

        /// <summary>
        /// The answer shown when the point is not legal.
        /// </summary>
        public string CannotFlyHereDescription { get; set; }

        /// <summary>
        /// Colour of the connectivity row.
        /// </summary>
        public Color ConnectivityColor => IconAndColorHelper.ConnectivityColor(IocContainer.NetworkManager.NetworkAvailability());

        /// <summary>
        /// The restricted places found by the last check.
        /// </summary>
        public IEnumerable<LegalLocationItem> IllegalLocations => IocContainer.LegalLocationManager.GetIllegalLocations();

        /// <summary>
        /// Picks the status colours and icons.
        /// </summary>
        protected IconAndColorHelper IconAndColorHelper { get; } = new IconAndColorHelper();

        /// <summary>
        /// Shows the busy indicator while the check runs.
        /// </summary>
        public bool IsBusyIndicatorVisible => IsCheckingLegalLocation;

        /// <summary>
        /// True while the legal location check runs.
        /// </summary>
        public bool IsCheckingLegalLocation => IocContainer.LegalLocationManager.CheckingLegalLocations;

        /// <summary>
        /// Hides the regulations row while the disclaimer is shown.
        /// </summary>
        public bool IsDisclaimerNotVisible => !IsDisclaimerVisible;

        /// <summary>
        /// Shows the disclaimer once the answer is yes.
        /// </summary>
        public bool IsDisclaimerVisible => NoResultText() == null && IsLegalLocation;

        /// <summary>
        /// True when the point was found legal, or when the pilot holds every permission.
        /// </summary>
        public bool IsLegalLocation
        {
            get => _isLegalLocation;
            set
            {
                if (value == _isLegalLocation) return;
                _isLegalLocation = value;
                NotifyPropertyChanged();
                Refresh();
            }
        }

        /// <summary>
        /// Latitude of the point, as text.
        /// </summary>
        public string Latitude
        {
            get => _latitude;
            set
            {
                if (value == _latitude) return;
                _latitude = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Colour of the safe location row.
        /// </summary>
        public Color LegalLocationColor
        {
            get => _legalLocationColor;
            set
            {
                if (value == _legalLocationColor) return;
                _legalLocationColor = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Starts the check for the point.
        /// </summary>
        public ILocationManagerHelper LocationManagerHelper { get; }

        /// <summary>
        /// Longitude of the point, as text.
        /// </summary>
        public string Longitude
        {
            get => _longitude;
            set
            {
                if (value == _longitude) return;
                _longitude = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// True when the last check failed.
        /// </summary>
        public bool ProblemEstablishingIfLegalLocation => IocContainer.LegalLocationManager.ProblemEstablishingIfLegalLocation;

        /// <summary>
        /// Black while there is no answer, white behind an answer.
        /// </summary>
        public Color ResultBackgroundColor => NoResultText() != null ? Color.Black : Color.White;

        /// <summary>
        /// Yellow, green or red map icon for the result.
        /// </summary>
        public string ResultIcon => IconAndColorHelper.LegalLocationIcon(NoResultText() != null, IsLegalLocation);

        #endregion

        #region Methods

        /// <summary>
        /// Why there is no answer yet, checked in the dialog's order; null once there is one.
        /// </summary>
        protected virtual string NoResultText()
        {
            if (IsCheckingLegalLocation) return "Checking...";
            if (!IocContainer.NetworkManager.NetworkAvailability()) return "No connectivity";
            return ProblemEstablishingIfLegalLocation ? "Unable to check" : null;
        }

        /// <summary>
        /// Raises every derived value again after a change in the check or the network.
        /// </summary>
        protected void Refresh()
        {
            LegalLocationColor = IconAndColorHelper.LegalLocationColor(IsCheckingLegalLocation, IsLegalLocation);
            foreach (var name in new[] { nameof(CanFlyHereText), nameof(CanIFlyHereColor), nameof(ConnectivityColor), nameof(IllegalLocations), nameof(IsBusyIndicatorVisible), nameof(IsCheckingLegalLocation), nameof(IsDisclaimerNotVisible), nameof(IsDisclaimerVisible), nameof(ProblemEstablishingIfLegalLocation), nameof(ResultBackgroundColor), nameof(ResultIcon) })
            {
                NotifyPropertyChanged(name);
            }
        }

        public override void ReleaseUnmanagedResources()
        {
            base.ReleaseUnmanagedResources();
            IocContainer.LegalLocationManager.CheckingLegalLocationsChanged -= Refresh;
            IocContainer.LegalLocationManager.IllegalLocationsChanged -= Refresh;
            IocContainer.LegalLocationManager.IsLegalLocationChanged -= LegalLocationManagerIsLegalLocationChanged;
            IocContainer.LegalLocationManager.ProblemEstablishingIfLegalLocationChanged -= Refresh;
            IocContainer.NetworkManager.NetworkAvailabilityChanged -= Refresh;
        }

        private void LegalLocationManagerIsLegalLocationChanged()
        {
            IsLegalLocation = IocContainer.LegalLocationManager.IsLegalLocation;
        }

        #endregion
    }
}
