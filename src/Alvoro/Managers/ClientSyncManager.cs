/*
 * Pulls cloud data into the local database for a table type while holding a shared lock, with an
 * optional one-time recovery that purges the local table and pulls again. Both methods follow the
 * same path: check the network, engage the lock, pull, then release the lock in finally. An
 * engaged flag makes sure the lock is released only when it was actually taken. On failure with
 * purging enabled, the catch purges, releases the lock itself and calls the method once more with
 * purging off, so a second failure returns Error instead of recursing again.
 */
using System;
using System.Threading.Tasks;
using Alvoro.Enumerations;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.MobileService;

namespace Alvoro.Managers
{
    public class ClientSyncManager : IClientSyncManager
    {
        private readonly IDatabaseManager _databaseManager;
        private readonly ILockManager _lockManager;
        private readonly INetworkManager _networkManager;

        public ClientSyncManager(INetworkManager networkManager, ILockManager lockManager,
            IDatabaseManager databaseManager)
        {
            _networkManager = networkManager;
            _lockManager = lockManager;
            _databaseManager = databaseManager;
        }

        public async Task<EngagementEnumerations.EngageResult> AircraftFlight_SyncWithCloud(bool purgeOnSyncError)
        {
            // When offline this returns NothingPerformed, whereas SyncWithCloud returns
            // NoConnectivity for the same case.
            if (!_networkManager.NetworkAvailability()) return EngagementEnumerations.EngageResult.NothingPerformed;

            var engaged = false;
            try
            {
                // Engage sits inside the try so a failure in Engage reaches the catch; the finally
                // block calls Disengage only once the lock is held.
                var engageResult = _lockManager.Engage();

                // On TimeOut the lock was not taken, so engaged stays false and the finally block
                // does not release it.
                if (engageResult == EngagementEnumerations.EngageResult.TimeOut) return engageResult;
                engaged = true;

                //Pull from cloud.
                await _databaseManager.PullAsync(typeof(AircraftFlight));
            }
            catch (Exception)
            {
                if (!purgeOnSyncError) return EngagementEnumerations.EngageResult.Error;

                // The retry runs inside this catch, so the outer lock is released after the purge
                // and before the nested Engage.
                await _databaseManager.PurgeAsync(typeof(AircraftFlight));
                if (engaged) _lockManager.Disengage();
                // Clearing the flag stops the finally block, which runs after the retry returns,
                // from releasing the lock a second time.
                engaged = false;
                return await AircraftFlight_SyncWithCloud(false);
            }
            finally
            {
                if (engaged) _lockManager.Disengage();
            }

            return EngagementEnumerations.EngageResult.Successful;
        }

        /// <summary>
        /// Uses the same lock and purge-retry flow as AircraftFlight_SyncWithCloud for any table
        /// type, with an optional photo step after the pull.
        /// </summary>
        public async Task<EngagementEnumerations.EngageResult> SyncWithCloud(Type type, bool purgeOnSyncError, bool includePhotos = false, AlvoroMobileClient.MethodHandler savePhotosToCloudMethod = null, AlvoroMobileClient.MethodHandler loadPhotosFromCloudMethod = null)
        {
            if (!_networkManager.NetworkAvailability()) return EngagementEnumerations.EngageResult.NoConnectivity;

            var engaged = false;
            try
            {
                var engageResult = _lockManager.Engage();

                if (engageResult == EngagementEnumerations.EngageResult.TimeOut) return engageResult;
                engaged = true;

                //Pull from cloud.
                await _databaseManager.PullAsync(type);

                // Without photos the result is Successful right after the pull, and the finally
                // block still releases the lock.
                if (!includePhotos) return EngagementEnumerations.EngageResult.Successful;

                //Push all pictures to cloud.
                if (savePhotosToCloudMethod != null) await savePhotosToCloudMethod();

                //Pull back any new pictures
                loadPhotosFromCloudMethod?.Invoke();

                return EngagementEnumerations.EngageResult.Successful;
            }
            catch (Exception)
            {
                if (!purgeOnSyncError) return EngagementEnumerations.EngageResult.Error;

                await _databaseManager.PurgeAsync(type);
                if (engaged) _lockManager.Disengage();
                engaged = false;
                // The retry passes only the type and false, so includePhotos takes its default of
                // false and the retried sync pulls data without the photo step.
                return await SyncWithCloud(type, false);
            }
            finally
            {
                if (engaged) _lockManager.Disengage();
            }
        }
    }
}
