using System;

using Alvoro.Helpers;
using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the main menu: the user's photo and the community counts.
    /// </summary>
    public class MainMenuViewModel : ViewModelBase
    {
        #region Private variables

        private const String UserPhotoFilename = "user.png";

        private Byte[] _picture;

        private String _pilotCount;

        #endregion

        #region Constructor

        public MainMenuViewModel(IIocContainer iocContainer) : base(iocContainer)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The signed-in user's photo, or the default user picture when none is on the device.
        /// </summary>
        public Byte[] Picture
        {
            get => _picture;
            set
            {
                if (value == _picture) return;
                _picture = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The pilot, aircraft and flight counts, combined into one line.
        /// </summary>
        public String PilotCount
        {
            get => _pilotCount;
            set
            {
                if (value == _pilotCount) return;
                _pilotCount = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the photo of the current user and the last known counts.
        /// </summary>
        public void Load()
        {
            var loginUser = IocContainer.DatabaseManager.CurrentUser();
            Picture = IocContainer.PhotoSyncManager.LoadPictureFromDevice(loginUser?.PhotoGuid, UserPhotoFilename);
            PilotCount = SystemStatusHelper.StatusCountDescription(IocContainer.AlvoroMobileClient.GetPilotCount(), IocContainer.AlvoroMobileClient.GetAircraftCount(), IocContainer.AlvoroMobileClient.GetAircraftFlightCount());
        }

        #endregion
    }
}
