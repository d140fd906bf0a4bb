// Stand-in for Plugin.Media (CrossMedia, IMedia, MediaFile and the option types): the device camera
// and gallery. Both return the photo file named by the setting GARVEREN_PHOTO; with the setting
// unset they return null, as when the user cancels.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// Size a photo is stored at.
    /// </summary>
    public enum PhotoSize
    {
        Full
    }

    /// <summary>
    /// Options for picking a photo from the gallery.
    /// </summary>
    public class PickMediaOptions
    {
        /// <summary>
        /// JPEG quality, 0 to 100.
        /// </summary>
        public int CompressionQuality { get; set; }

        /// <summary>
        /// Size the photo is stored at.
        /// </summary>
        public PhotoSize PhotoSize { get; set; }
    }

    /// <summary>
    /// Options for taking a photo with the camera.
    /// </summary>
    public class StoreCameraMediaOptions
    {
        /// <summary>
        /// JPEG quality, 0 to 100.
        /// </summary>
        public int CompressionQuality { get; set; }

        /// <summary>
        /// Size the photo is stored at.
        /// </summary>
        public PhotoSize PhotoSize { get; set; }
    }

    /// <summary>
    /// A photo file the user picked or took.
    /// </summary>
    public class MediaFile : IDisposable
    {
        /// <summary>
        /// Wraps the file at the path.
        /// </summary>
        public MediaFile(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Full path of the photo file.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Releases the file; it holds no open stream here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The device camera and gallery.
    /// </summary>
    public interface IMedia
    {
        /// <summary>
        /// Whether the gallery can be picked from.
        /// </summary>
        bool IsPickPhotoSupported { get; }

        /// <summary>
        /// Whether the device has a camera.
        /// </summary>
        bool IsCameraAvailable { get; }

        /// <summary>
        /// Whether the camera can take photos.
        /// </summary>
        bool IsTakePhotoSupported { get; }

        /// <summary>
        /// Prepares the camera and gallery.
        /// </summary>
        Task<bool> Initialize();

        /// <summary>
        /// Lets the user pick a photo; null when cancelled.
        /// </summary>
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        /// <summary>
        /// Lets the user take a photo; null when cancelled.
        /// </summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    /// <summary>
    /// Gives the device camera and gallery.
    /// </summary>
    public static class CrossMedia
    {
        /// <summary>
        /// The device camera and gallery.
        /// </summary>
        public static IMedia Current { get; } = new SettingMedia();

        private class SettingMedia : IMedia
        {
            public bool IsPickPhotoSupported => true;

            public bool IsCameraAvailable => true;

            public bool IsTakePhotoSupported => true;

            public Task<bool> Initialize()
            {
                return Task.FromResult(true);
            }

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                return Task.FromResult(SettingFile());
            }

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                return Task.FromResult(SettingFile());
            }

            private static MediaFile SettingFile()
            {
                var path = Environment.GetEnvironmentVariable("GARVEREN_PHOTO");
                return string.IsNullOrEmpty(path) ? null : new MediaFile(path);
            }
        }
    }
}
