using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the photo filter dialog: two switches, each with its switch image, and
    /// the aircraft row worded for the app.
    /// </summary>
    public class PhotoFilterDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private bool _onlyAircraftWithPhotos;

        private bool _onlyUsersWithPhotos;

        #endregion

        #region Constructor

        public PhotoFilterDialogViewModel(IIocContainer iocContainer, bool onlyUsersWithPhotos, bool onlyAircraftWithPhotos) : base(iocContainer)
        {
            OnlyUsersWithPhotos = onlyUsersWithPhotos;
            OnlyAircraftWithPhotos = onlyAircraftWithPhotos;
            OnlyAircraftWithPhotosMenuImage = IocContainer.AppContextManager.AircraftMenuImage();
            OnlyAircraftWithPhotosText = "Only " + IocContainer.AppContextManager.AircraftPluralText() + " With Photos";
        }

        #endregion

        #region Public properties

        /// <summary>
        /// True when only aircraft with a photo are shown.
        /// </summary>
        public bool OnlyAircraftWithPhotos
        {
            get => _onlyAircraftWithPhotos;
            set
            {
                if (value == _onlyAircraftWithPhotos) return;
                _onlyAircraftWithPhotos = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(OnlyAircraftWithPhotosSwitchImage));
            }
        }

        /// <summary>
        /// The app's aircraft menu image.
        /// </summary>
        public string OnlyAircraftWithPhotosMenuImage { get; }

        /// <summary>
        /// The aircraft switch's image.
        /// </summary>
        public string OnlyAircraftWithPhotosSwitchImage => OnlyAircraftWithPhotos ? "yes.png" : "noSubtle.png";

        /// <summary>
        /// The aircraft row's text in the app's wording.
        /// </summary>
        public string OnlyAircraftWithPhotosText { get; }

        /// <summary>
        /// True when only pilots with a photo are shown.
        /// </summary>
        public bool OnlyUsersWithPhotos
        {
            get => _onlyUsersWithPhotos;
            set
            {
                if (value == _onlyUsersWithPhotos) return;
                _onlyUsersWithPhotos = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(OnlyUsersWithPhotosSwitchImage));
            }
        }

        /// <summary>
        /// The pilot switch's image.
        /// </summary>
        public string OnlyUsersWithPhotosSwitchImage => OnlyUsersWithPhotos ? "yes.png" : "noSubtle.png";

        #endregion

        #region Methods

        /// <summary>
        /// Flips the aircraft switch.
        /// </summary>
        public void ToggleOnlyAircraftWithPhotos()
        {
            OnlyAircraftWithPhotos = !OnlyAircraftWithPhotos;
        }

        /// <summary>
        /// Flips the pilot switch.
        /// </summary>
        public void ToggleOnlyUsersWithPhotos()
        {
            OnlyUsersWithPhotos = !OnlyUsersWithPhotos;
        }

        #endregion
    }
}
