using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// The landing of a flight: its type (from the types the wing type allows) and whether it was
    /// a cross-wind or dead-stick landing.
    /// </summary>
    public class LandingSelectionDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private short _landingType;
        private bool _wasCrossWindLanding;
        private bool _wasDeadStickLanding;

        #endregion

        #region Constructor

        public LandingSelectionDialogViewModel(IIocContainer iocContainer, short landingType, bool wasCrossWindLanding, bool wasDeadStickLanding, short wingType, bool isReadOnly) : base(iocContainer)
        {
            LandingType = landingType;
            WasCrossWindLanding = wasCrossWindLanding;
            WasDeadStickLanding = wasDeadStickLanding;
            WingType = wingType;
            IsNotReadOnly = !isReadOnly;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Switch image of the cross-wind row.
        /// </summary>
        public string CrossWindSwitchImage => WasCrossWindLanding ? "yes.png" : "noSubtle.png";

        /// <summary>
        /// Switch image of the dead-stick row.
        /// </summary>
        public string DeadStickSwitchImage => WasDeadStickLanding ? "yes.png" : "noSubtle.png";

        /// <summary>
        /// False when the landing may only be looked at.
        /// </summary>
        public bool IsNotReadOnly { get; }

        /// <summary>
        /// The landing type code.
        /// </summary>
        public short LandingType
        {
            get => _landingType;
            private set
            {
                if (value == _landingType) return;
                _landingType = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LandingTypeDescription));
            }
        }

        /// <summary>
        /// The landing type's name.
        /// </summary>
        public string LandingTypeDescription => IocContainer.FlightHelper.LandingTypeDescription(LandingType);

        /// <summary>
        /// True for a cross-wind landing.
        /// </summary>
        public bool WasCrossWindLanding
        {
            get => _wasCrossWindLanding;
            private set
            {
                if (value == _wasCrossWindLanding) return;
                _wasCrossWindLanding = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(CrossWindSwitchImage));
            }
        }

        /// <summary>
        /// True for a dead-stick landing.
        /// </summary>
        public bool WasDeadStickLanding
        {
            get => _wasDeadStickLanding;
            private set
            {
                if (value == _wasDeadStickLanding) return;
                _wasDeadStickLanding = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(DeadStickSwitchImage));
            }
        }

        /// <summary>
        /// The aircraft's wing type, which decides the landing types offered.
        /// </summary>
        public short WingType { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the landing type from its name.
        /// </summary>
        public void SetLandingType(string landingType)
        {
            LandingType = IocContainer.FlightHelper.LandingType(landingType);
        }

        /// <summary>
        /// Flips the cross-wind flag.
        /// </summary>
        public void ToggleCrossWind()
        {
            WasCrossWindLanding = !WasCrossWindLanding;
        }

        /// <summary>
        /// Flips the dead-stick flag.
        /// </summary>
        public void ToggleDeadStick()
        {
            WasDeadStickLanding = !WasDeadStickLanding;
        }

        #endregion
    }
}
