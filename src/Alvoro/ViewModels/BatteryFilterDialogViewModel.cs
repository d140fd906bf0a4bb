using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the battery filter dialog: status and chemistry switches, each with its
    /// switch image, starting from the filter saved on the user's profile.
    /// </summary>
    public class BatteryFilterDialogViewModel : ViewModelBase
    {
        #region Private variables

        private bool _active = true;
        private bool _graphene = true;
        private bool _life = true;
        private bool _lipo = true;
        private bool _nicad = true;
        private bool _niMH = true;
        private bool _retired;

        #endregion

        #region Constructor

        public BatteryFilterDialogViewModel(IIocContainer iocContainer) : base(iocContainer)
        {
            LoadCurrentSettingsFromUserProfile();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Show active batteries.
        /// </summary>
        public bool Active
        {
            get => _active;
            set
            {
                if (value == _active) return;
                _active = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(ActiveSwitchImage));
            }
        }

        /// <summary>
        /// The active switch's image.
        /// </summary>
        public string ActiveSwitchImage => SwitchImage(Active);

        /// <summary>
        /// Show graphene LiPo batteries.
        /// </summary>
        public bool Graphene
        {
            get => _graphene;
            set
            {
                if (value == _graphene) return;
                _graphene = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(GrapheneSwitchImage));
            }
        }

        /// <summary>
        /// The graphene switch's image.
        /// </summary>
        public string GrapheneSwitchImage => SwitchImage(Graphene);

        /// <summary>
        /// Show LiFePo4 batteries.
        /// </summary>
        public bool Life
        {
            get => _life;
            set
            {
                if (value == _life) return;
                _life = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LifeSwitchImage));
            }
        }

        /// <summary>
        /// The LiFePo4 switch's image.
        /// </summary>
        public string LifeSwitchImage => SwitchImage(Life);

        /// <summary>
        /// Show LiPo batteries.
        /// </summary>
        public bool Lipo
        {
            get => _lipo;
            set
            {
                if (value == _lipo) return;
                _lipo = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LipoSwitchImage));
            }
        }

        /// <summary>
        /// The LiPo switch's image.
        /// </summary>
        public string LipoSwitchImage => SwitchImage(Lipo);

        /// <summary>
        /// Show NiCad batteries.
        /// </summary>
        public bool Nicad
        {
            get => _nicad;
            set
            {
                if (value == _nicad) return;
                _nicad = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(NicadSwitchImage));
            }
        }

        /// <summary>
        /// The NiCad switch's image.
        /// </summary>
        public string NicadSwitchImage => SwitchImage(Nicad);

        /// <summary>
        /// Show NiMH batteries.
        /// </summary>
        public bool NiMH
        {
            get => _niMH;
            set
            {
                if (value == _niMH) return;
                _niMH = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(NiMHSwitchImage));
            }
        }

        /// <summary>
        /// The NiMH switch's image.
        /// </summary>
        public string NiMHSwitchImage => SwitchImage(NiMH);

        /// <summary>
        /// Show retired batteries.
        /// </summary>
        public bool Retired
        {
            get => _retired;
            set
            {
                if (value == _retired) return;
                _retired = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(RetiredSwitchImage));
            }
        }

        /// <summary>
        /// The retired switch's image.
        /// </summary>
        public string RetiredSwitchImage => SwitchImage(Retired);

        #endregion

        #region Methods

        /// <summary>
        /// Reads the saved battery filter. A profile with neither status selected has never been
        /// set, so every switch is turned on, as the battery list does.
        /// </summary>
        private void LoadCurrentSettingsFromUserProfile()
        {
            if (CurrentUser == null) return;

            Active = CurrentUser.BBS_Active;
            Retired = CurrentUser.BBS_Retired;
            Nicad = CurrentUser.BBS_Nicad;
            NiMH = CurrentUser.BBS_NiMH;
            Lipo = CurrentUser.BBS_Lipo;
            Life = CurrentUser.BBS_Life;
            Graphene = CurrentUser.BBS_Graphene;
            if (Active || Retired) return;

            Active = Retired = Nicad = NiMH = Lipo = Life = Graphene = true;
        }

        private static string SwitchImage(bool on) => on ? "yes.png" : "noSubtle.png";

        #endregion
    }
}
