using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alvoro.Constants;
using Alvoro.DataObjects;
using Alvoro.Interfaces;
using GarveRen.Managers;
using Newtonsoft.Json;
using Xamarin.Forms;

[assembly: Dependency(typeof(FileManager))]

namespace GarveRen.Managers
{
    /// <summary>
    /// The app's files, kept in its folder under the user's local application data.
    /// </summary>
    public class FileManager : IFileManager
    {
        #region public methods

        /// <summary>
        /// Queues a photo for upload as a "guid,defaultImage" line of the photo modification file.
        /// </summary>
        public void AddPhotoModification(string guid, string defaultImage)
        {
            File.AppendAllLines(PathOf(ClientConstants.LocalPhotoModificationFileName), new[] { guid + "," + defaultImage });
        }

        /// <summary>
        /// Deletes the last known system status and weather.
        /// </summary>
        public void DestroyLocalCache()
        {
            File.Delete(PathOf(ClientConstants.LocalSystemStatusFileName));
            File.Delete(PathOf(ClientConstants.LocalWeatherFileName));
        }

        /// <summary>
        /// Deletes the local database file.
        /// </summary>
        public void DestroyLocalDatabase()
        {
            File.Delete(LocalDatabasePath());
        }

        /// <summary>
        /// Path of the local database file.
        /// </summary>
        public string LocalDatabasePath()
        {
            return PathOf(ClientConstants.LocalDbFilename);
        }

        /// <summary>
        /// Lines of the last known system status; none before the first fetch.
        /// </summary>
        public List<string> ReadLastKnownSystemStatus()
        {
            var path = PathOf(ClientConstants.LocalSystemStatusFileName);
            return File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
        }

        /// <summary>
        /// The last known weather; null before the first fetch.
        /// </summary>
        public WeatherItem ReadLastKnownWeatherStatus()
        {
            var path = PathOf(ClientConstants.LocalWeatherFileName);
            return File.Exists(path) ? JsonConvert.DeserializeObject<WeatherItem>(File.ReadAllText(path)) : null;
        }

        /// <summary>
        /// Lines of the photo modification file.
        /// </summary>
        public IEnumerable<string> ReadPhotoModifications()
        {
            var path = PathOf(ClientConstants.LocalPhotoModificationFileName);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        /// <summary>
        /// Empties the photo modification file.
        /// </summary>
        public void ResetPhotoModificationFile()
        {
            File.Delete(PathOf(ClientConstants.LocalPhotoModificationFileName));
        }

        /// <summary>
        /// Saves the document in the app's folder and has the platform open it in a viewer.
        /// </summary>
        public void SaveAndDisplayPdf(string filename, string contentType, MemoryStream stream)
        {
            var path = PathOf(filename);
            File.WriteAllBytes(path, stream.ToArray());
            Device.OpenUri(new Uri(path));
        }

        /// <summary>
        /// Saves the system status lines.
        /// </summary>
        public void WriteLastKnownSystemStatus(List<string> systemStatus)
        {
            File.WriteAllLines(PathOf(ClientConstants.LocalSystemStatusFileName), systemStatus);
        }

        /// <summary>
        /// Saves the weather.
        /// </summary>
        public void WriteLastKnownWeatherStatus(WeatherItem weatherItem)
        {
            File.WriteAllText(PathOf(ClientConstants.LocalWeatherFileName), JsonConvert.SerializeObject(weatherItem));
        }

        /// <summary>
        /// The app's folder under the user's local application data, created when missing.
        /// </summary>
        public static string AppFolder()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GarveRen");
            Directory.CreateDirectory(folder);
            return folder;
        }

        #endregion

        #region private methods

        private static string PathOf(string fileName)
        {
            return Path.Combine(AppFolder(), fileName);
        }

        #endregion
    }
}
