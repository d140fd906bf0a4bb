using Alvoro.Enumerations;

using System.Threading.Tasks;

namespace Alvoro.Interfaces
{
    /// <summary>
    /// Client for local storage and cloud sync. Write operations report an EngageResult instead of
    /// a bare Task.
    /// </summary>
    public interface IAlvoroMobileClient
    {
        Task<EngagementEnumerations.EngageResult> DeleteAsync<T>(T model);

        Task FetchLatestLicenseExpiryFromServer();

        Task FetchSystemStatusFromCloud();

        /// <summary>
        /// Counts are read and set as longs through matching Get and Set methods.
        /// </summary>
        long GetAircraftCount();

        long GetAircraftFlightCount();

        long GetPilotCount();

        /// <summary>
        /// updateInternalList defaults to true.
        /// </summary>
        Task<EngagementEnumerations.EngageResult> InsertAsync<T>(T model, bool updateInternalList = true);

        void InsertPhotoModification(string guid, string defaultImage);

        Task LoadLoginUserPhotoFromCloud(); // Initial function used to first fetch any image for the Login User to a device

        bool LocalStorageIsBusy();

        Task<EngagementEnumerations.EngageResult> PushToCloud();

        Task<EngagementEnumerations.EngageResult> SaveAsync<T>(T model);
   
        Task SaveLoginUserPhotosToCloud(); // Initial function used to first save any users' images to the cloud

        void SetAircraftCount(long aircraftCount);

        void SetAircraftFlightCount(long aircraftFlightCount);

        void SetPilotCount(long pilotCount);

        /// <summary>
        /// includePhotos adds photos to the sync. onlyIfPendingOperations and purgeIfErrors decide
        /// when to sync and what happens after an error.
        /// </summary>
        Task<EngagementEnumerations.EngageResult> SyncWithCloud(bool includePhotos, bool onlyIfPendingOperations, bool purgeIfErrors);
    }
}
