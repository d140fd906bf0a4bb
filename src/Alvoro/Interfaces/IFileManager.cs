/*
 * Groups device file tasks. Paired read and write methods cover the last known system status, held
 * as a string list, and the last known weather item. Photo modification entries keyed by guid have
 * an add, read and reset cycle. The remaining methods write a PDF from a MemoryStream, remove the
 * local cache and the local database, and report the database path.
 */
using Alvoro.DataObjects;
using System.Collections.Generic;
using System.IO;

namespace Alvoro.Interfaces
{
    public interface IFileManager
    {
        void AddPhotoModification(string guid, string defaultImage);

        void DestroyLocalCache();

        void DestroyLocalDatabase();

        string LocalDatabasePath();

        List<string> ReadLastKnownSystemStatus();

        WeatherItem ReadLastKnownWeatherStatus();

        IEnumerable<string> ReadPhotoModifications();

        void ResetPhotoModificationFile();

        void SaveAndDisplayPdf(string filename, string contentType, MemoryStream stream);

        void WriteLastKnownSystemStatus(List<string> systemStatus);

        void WriteLastKnownWeatherStatus(WeatherItem weatherItem);
    }
}
