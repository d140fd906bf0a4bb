/*
 * Contract for cloud sync: one method for flights and one generic method that picks the record
 * kind by Type. Photo sync is opt-in through includePhotos, with optional delegate hooks for
 * saving photos to and loading them from the cloud.
 */
using System;
using System.Threading.Tasks;

using static Alvoro.Enumerations.EngagementEnumerations;

namespace Alvoro.Interfaces
{
    public interface IClientSyncManager
    {
        Task<EngageResult> AircraftFlight_SyncWithCloud(bool purgeOnSyncError);

        Task<EngageResult> SyncWithCloud(Type type, 
                                         bool purgeOnSyncError, 
                                         bool includePhotos = false, 
                                         MobileService.AlvoroMobileClient.MethodHandler savePhotosToCloudMethod = null,
                                         MobileService.AlvoroMobileClient.MethodHandler loadPhotosFromCloudMethod = null);
    }
}
