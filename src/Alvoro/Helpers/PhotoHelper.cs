using System;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Enumerations;
using GarveRen;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Alvoro.Helpers
{
    /// <summary>
    /// Takes or picks the photo of an aircraft or battery, the way RootPage does for the user's own
    /// photo.
    /// </summary>
    public static class PhotoHelper
    {
        private const int PhotoWidth = 75;

        /// <summary>
        /// Returns an empty string on success or when the user cancels, and a message for the user
        /// otherwise. A new photo is saved on the device under a new GUID, handed to photoSaved and
        /// queued for upload with defaultImage as its fallback.
        /// </summary>
        public static async Task<string> GetPhotoAsync(IIocContainer iocContainer, PhotoEnumerations.PhotoSource photoSource, string defaultImage, Action<string> photoSaved)
        {
            await CrossMedia.Current.Initialize();
            var gallery = photoSource == PhotoEnumerations.PhotoSource.Gallery;
            if (gallery ? !CrossMedia.Current.IsPickPhotoSupported : !CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return gallery ? "Gallery not available" : "No camera available";
            }

            var permission = gallery ? Permission.Storage : Permission.Camera;
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(permission) != PermissionStatus.Granted &&
                (await CrossPermissions.Current.RequestPermissionsAsync(permission))[permission] != PermissionStatus.Granted)
            {
                return gallery ? "Permission denied - Unable to access photo gallery" : "Permission denied - Unable to access camera";
            }

            var file = gallery
                ? await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { CompressionQuality = 100, PhotoSize = PhotoSize.Full })
                : await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { CompressionQuality = 100, PhotoSize = PhotoSize.Full });
            // No file means the user cancelled, which is not an error.
            if (file == null)
            {
                return "";
            }

            try
            {
                var photo = iocContainer.PhotoManager.LoadAndResizePhoto(file.Path, PhotoWidth);
                file.Dispose();
                if (photo.Length == 0)
                {
                    return "";
                }

                if (photo.Length > ClientConstants.MaxPhotoSizeInBytes)
                {
                    return "Photo is too large - choose / take another photo.";
                }

                var guid = Guid.NewGuid().ToString();
                iocContainer.PhotoManager.SavePhotoToDevice(photo, guid);
                photoSaved(guid);
                iocContainer.AlvoroMobileClient.InsertPhotoModification(guid, defaultImage);
                return "";
            }
            catch
            {
                return "Unknown error";
            }
        }
    }
}
