using System;
using System.Collections.Generic;
using System.IO;
using Alvoro.Interfaces;
using GarveRen.Managers;
using SkiaSharp;
using Xamarin.Forms;

[assembly: Dependency(typeof(PhotoManager))]

namespace GarveRen.Managers
{
    /// <summary>
    /// Photos on the device, one file per photo GUID in the app's photo folder.
    /// </summary>
    public class PhotoManager : IPhotoManager
    {
        #region private fields

        /// <summary>
        /// Photos already read from the device, by GUID.
        /// </summary>
        private readonly Dictionary<string, byte[]> _photoCache = new Dictionary<string, byte[]>();

        #endregion

        #region public methods

        /// <summary>
        /// Forgets the photos already read, so the next read comes from the device again.
        /// </summary>
        public void ClearLocalPhotoCache()
        {
            lock (_photoCache)
            {
                _photoCache.Clear();
            }
        }

        /// <summary>
        /// Reads an image file and scales it to the width asked, keeping its proportions; PNG
        /// bytes, or none when the file holds no image.
        /// </summary>
        public byte[] LoadAndResizePhoto(string filePath, int width)
        {
            using (var original = SKBitmap.Decode(filePath))
            {
                if (original == null)
                    return new byte[0];

                var height = Math.Max(1, (int)Math.Round((double)original.Height * width / original.Width));
                using (var resized = original.Resize(new SKImageInfo(width, height), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear)))
                using (var image = SKImage.FromBitmap(resized))
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }

        /// <summary>
        /// Bytes of the photo saved under the GUID.
        /// </summary>
        public byte[] LoadPictureFromDevice(string photoGuid, string defaultPhoto)
        {
            lock (_photoCache)
            {
                if (!_photoCache.TryGetValue(photoGuid, out var photo))
                {
                    photo = File.ReadAllBytes(PhotoPath(photoGuid));
                    _photoCache[photoGuid] = photo;
                }
                return photo;
            }
        }

        /// <summary>
        /// True when a photo is saved under the GUID.
        /// </summary>
        public bool PhotoExistsOnDevice(string photoGuid)
        {
            return File.Exists(PhotoPath(photoGuid));
        }

        /// <summary>
        /// Saves the photo under the GUID.
        /// </summary>
        public bool SavePhotoToDevice(byte[] blob, string photoGuid)
        {
            File.WriteAllBytes(PhotoPath(photoGuid), blob);
            lock (_photoCache)
            {
                _photoCache.Remove(photoGuid);
            }
            return true;
        }

        #endregion

        #region private methods

        private static string PhotoPath(string photoGuid)
        {
            var folder = Path.Combine(FileManager.AppFolder(), "photos");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, photoGuid);
        }

        #endregion
    }
}
