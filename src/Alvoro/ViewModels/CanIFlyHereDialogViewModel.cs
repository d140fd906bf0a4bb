using GarveRen;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Answers "can I fly here?" for the device's own position: each GPS fix, and each return of
    /// the network, starts the legal location check for that position.
    /// </summary>
    public class CanIFlyHereDialogViewModel : CanIFlyHereFutureDialogViewModel
    {
        #region Constructor

        public CanIFlyHereDialogViewModel(IIocContainer iocContainer) : base(iocContainer)
        {
            IocContainer.GpsManager.GpsPositionChanged += CheckPosition;
            IocContainer.GpsManager.GpsAvailabilityChanged += CheckPosition;
            IocContainer.NetworkManager.NetworkAvailabilityChanged += CheckPosition;
            CheckPosition();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Colour of the GPS row.
        /// </summary>
        public Color GpsColor => IconAndColorHelper.GpsColor(HasGpsPosition);

        /// <summary>
        /// True once the GPS has a fix.
        /// </summary>
        public bool HasGpsPosition => IocContainer.GpsManager.HasLockOn;

        #endregion

        #region Methods

        /// <summary>
        /// Without a fix there is no answer, after the network and before a failed check.
        /// </summary>
        protected override string NoResultText()
        {
            var reason = base.NoResultText();
            if (reason == null || reason == "Unable to check")
            {
                return HasGpsPosition ? reason : "No GPS position";
            }
            return reason;
        }

        public override void ReleaseUnmanagedResources()
        {
            base.ReleaseUnmanagedResources();
            IocContainer.GpsManager.GpsPositionChanged -= CheckPosition;
            IocContainer.GpsManager.GpsAvailabilityChanged -= CheckPosition;
            IocContainer.NetworkManager.NetworkAvailabilityChanged -= CheckPosition;
        }

        private void CheckPosition()
        {
            if (HasGpsPosition)
            {
                Latitude = IocContainer.GpsManager.LatitudeText;
                Longitude = IocContainer.GpsManager.LongitudeText;
                IocContainer.LegalLocationManager.FetchIllegalLocations(Latitude, Longitude);
            }
            NotifyPropertyChanged(nameof(HasGpsPosition));
            NotifyPropertyChanged(nameof(GpsColor));
            Refresh();
        }

        #endregion
    }
}
