namespace Alvoro.Interfaces
{
    /// <summary>
    /// Interface IPhotoManager
    /// </summary>
    public interface IPhotoManager
    {
        /// <summary>
        /// Clears the local photo cache.
        /// </summary>
        void ClearLocalPhotoCache();

        /// <summary>
        /// Loads the and resize photo.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="width">The width.</param>
        /// <returns>System.Byte[].</returns>
        byte[] LoadAndResizePhoto(string filePath, int width);

        /// <summary>
        /// Loads the picture from device.
        /// </summary>
        /// <param name="photoGuid">The photo unique identifier.</param>
        /// <param name="defaultPhoto">The default photo.</param>
        /// <returns>System.Byte[].</returns>
        byte[] LoadPictureFromDevice(string photoGuid, string defaultPhoto);

        /// <summary>
        /// Photoes the exists on device.
        /// </summary>
        /// <param name="photoGuid">The photo unique identifier.</param>
        /// <returns>True or false.</returns>
        bool PhotoExistsOnDevice(string photoGuid);

        /// <summary>
        /// Saves the photo to device.
        /// </summary>
        /// <param name="blob">The BLOB.</param>
        /// <param name="photoGuid">The photo unique identifier.</param>
        /// <returns>True or false.</returns>
        bool SavePhotoToDevice(byte[] blob, string photoGuid);
    }
}
