using System.Threading.Tasks;

namespace Alvoro.Interfaces
{
    /// <summary>
    /// Interface IPhotoSyncManager
    /// </summary>
    public interface IPhotoSyncManager
    {
        /// <summary>
        /// Loads the photo from cloud.
        /// </summary>
        /// <param name="photoGuid">The photo unique identifier.</param>
        /// <returns>Task.</returns>
        Task LoadPhotoFromCloud(string photoGuid);

        /// <summary>
        /// Loads the picture from device.
        /// </summary>
        /// <param name="photoGuid">The photo unique identifier.</param>
        /// <param name="defaultPhoto">The default photo.</param>
        /// <returns>System.Byte[].</returns>
        byte[] LoadPictureFromDevice(string photoGuid, string defaultPhoto);

        /// <summary>
        /// Loads the picture from embedded resource.
        /// </summary>
        /// <param name="photoName">Name of the photo.</param>
        /// <returns>System.Byte[].</returns>
        byte[] LoadPictureFromEmbeddedResource(string photoName);

        /// <summary>
        /// Pushes all modified photos to cloud.
        /// </summary>
        /// <returns>Task.</returns>
        Task PushAllModifiedPhotosToCloud();

        /// <summary>
        /// Saves the photo to cloud.
        /// </summary>
        /// <param name="photoGuid">The photo unique identifier.</param>
        /// <param name="defaultPhoto">The default photo.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        Task<bool> SavePhotoToCloud(string photoGuid, string defaultPhoto);
    }
}
