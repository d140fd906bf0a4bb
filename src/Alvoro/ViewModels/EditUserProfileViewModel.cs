using System;
using System.Linq;
using System.Threading.Tasks;

using Alvoro.Core;
using Alvoro.Enumerations;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.Validators;
using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the profile page: the signed-in user's record, edited in place, and
    /// its photo.
    /// </summary>
    public class EditUserProfileViewModel : ViewModelBase
    {
        #region Private variables

        private const String UserPhotoFilename = "user.png";

        private readonly String _userId;

        private LoginUser _model;

        private Byte[] _picture;

        #endregion

        #region Constructor

        public EditUserProfileViewModel(IIocContainer iocContainer, String userId) : base(iocContainer)
        {
            _userId = userId;
            Load();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The user record the page edits.
        /// </summary>
        public LoginUser Model
        {
            get => _model;
            set
            {
                if (value == _model) return;
                _model = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The user's photo, or the default user picture when none is on the device.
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

        #endregion

        #region Methods

        /// <summary>
        /// Takes the stored record of the user and its photo.
        /// </summary>
        public void Load()
        {
            var loginUser = IocContainer.DatabaseManager.CurrentUser();
            Model = loginUser != null && loginUser.Id == _userId ? loginUser : null;
            Picture = IocContainer.PhotoSyncManager.LoadPictureFromDevice(Model?.PhotoGuid, UserPhotoFilename);
        }

        /// <summary>
        /// Switches whether the user's private information is shown to others.
        /// </summary>
        public void TogglePrivacy()
        {
            Model.ExposePrivateInformation = !Model.ExposePrivateInformation;
        }

        /// <summary>
        /// Adds one item to the notification for each profile field that breaks its rule.
        /// </summary>
        public Task Validate(Notification notification)
        {
            var validator = new LoginUserValidator(Model.SocialSecurityNumber, Model.ContactNumber, Model.MobileNumber, Model.PhysicalAddress, Model.PhysicalAddressPostalCode, Model.PostalAddress, Model.PostalAddressPostalCode);
            validator.SetValidationValue("Description", Model.Description);
            foreach (var error in validator.GetValidations().Select(validator.Validate).Where(error => !String.IsNullOrEmpty(error)))
            {
                notification.Add(new NotificationItem { Message = error });
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Saves a valid profile to the local store, which queues it for the next sync. The
        /// notification holds the validation problems or the failed write, if any.
        /// </summary>
        public async Task<Notification> Save()
        {
            var result = new Notification();
            await Validate(result);
            if (!result.IsValid())
            {
                return result;
            }

            return await InsertOrSave(Model, false);
        }

        /// <summary>
        /// Takes a photo with the camera or picks one from the gallery, keeps it on the device and
        /// queues it for upload. Returns an empty string on success or cancellation, otherwise a
        /// message for the user. The profile itself is stored by the next Save.
        /// </summary>
        public Task<String> GetPhotoAsync(PhotoEnumerations.PhotoSource photoSource)
        {
            return PhotoHelper.GetPhotoAsync(IocContainer, photoSource, UserPhotoFilename, guid =>
            {
                Model.PhotoGuid = guid;
                Picture = IocContainer.PhotoSyncManager.LoadPictureFromDevice(guid, UserPhotoFilename);
            });
        }

        #endregion
    }
}
