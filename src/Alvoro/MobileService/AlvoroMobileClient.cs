/*
 * Runs the app's local-storage writes and its cloud synchronisation through managers taken from
 * one shared container. Each insert, save or delete waits for any offline sync, takes the lock
 * manager's lock, calls the database manager and releases the lock, reporting the outcome as an
 * EngageResult instead of throwing. PushToCloud uploads pending changes only after a chain of
 * precondition checks. SyncWithCloud syncs each record type in a fixed order and reports progress
 * as comma-separated messages. Both sync paths set the shared synchronisation flag and clear it in
 * a finally block. The private photo methods are passed to the per-type sync as save and load
 * callbacks, and the progress counters are shared state across one SyncWithCloud run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Alvoro.Models;
using System.Net.Http;
using GarveRen;
using Alvoro.Helpers;
using Alvoro.Enumerations;
using Alvoro.Interfaces;

namespace Alvoro.MobileService
{
    /// <summary>
    /// Keeps no cached data of its own apart from progress counters and three status counts; every
    /// other operation reaches storage, network, files or messaging through the container.
    /// </summary>
    public class AlvoroMobileClient : IAlvoroMobileClient
    {

        #region Initialize AlvoroMobileClient

        /// <summary>
        /// Base count of progress steps; SyncWithCloud adds 2 + 2 + 2 to it, giving a total of 12
        /// in each progress message.
        /// </summary>
        private const int TotalBasicSyncOperations = 6;
        private int _totalSyncOperations;
        /// <summary>
        /// Step number placed in the next progress message; SyncWithCloud resets it to 1, and every
        /// Send helper below increments it.
        /// </summary>
        private int _currentOperationNumber = 1;

        /// <summary>
        /// Pilot, aircraft and flight counts held in memory; FetchSystemStatusFromCloud fills them
        /// from the merged status lines.
        /// </summary>
        private long _pilotCount;
        private long _aircraftCount;
        private long _aircraftFlightCount;

        private readonly IIocContainer _iocContainer;

        /// <summary>
        /// Same shape as the parameterless async photo methods in this class.
        /// </summary>
        public delegate Task MethodHandler();

        public AlvoroMobileClient(IIocContainer iocContainer)
        {
            // Stored once and used for every operation; the class has no other dependencies.
            _iocContainer = iocContainer;
        }
        #endregion

        #region synchronisation

        /// <summary>
        /// Downloads the photo of every locally stored aircraft one after another, awaiting each
        /// before the next, with a single progress message and no sub-progress.
        /// </summary>
        private async Task LoadAircraftPhotosFromCloud()
        {
            SendProgressMessage($"{_iocContainer.AppContextManager.AircraftPluralText()}...");

            var localCollection = _iocContainer.DatabaseManager.Fetch_AircraftList();
            foreach (var record in localCollection)
            {
                await _iocContainer.PhotoSyncManager.LoadPhotoFromCloud(record.PhotoGuid);
            }
        }
        /// <summary>
        /// Uploads each aircraft photo, sending sub-progress as it goes, and closes the
        /// sub-progress in finally even if an upload throws. Each helper call also advances
        /// _currentOperationNumber, so five aircraft move it by 1 + 1 + 5 + 1 = 8.
        /// </summary>
        private async Task SaveAircraftPhotosToCloud()
        {
            SendProgressMessage($"{_iocContainer.AppContextManager.AircraftPluralText()}...");
            var collection = _iocContainer.DatabaseManager.Fetch_AircraftList();
            try
            {
                SendStartSubProgressMessage();
                var idx = 1;
                foreach (var record in collection)
                {
                    //to relieve stress, we only save aircraft type images; the rest is handled with each insert by iOCContainer PhotoSyncManager.
                    switch (record.WingType)
                    {
                        // WingType 1 pairs the photo with drone.png, 2 with helicopter.png, and
                        // any other value with aircraft.png.
                        case 1:
                            await _iocContainer.PhotoSyncManager.SavePhotoToCloud(record.PhotoGuid, "drone.png");
                            break;
                        case 2:
                            await _iocContainer.PhotoSyncManager.SavePhotoToCloud(record.PhotoGuid, "helicopter.png");
                            break;
                        default:
                            await _iocContainer.PhotoSyncManager.SavePhotoToCloud(record.PhotoGuid, "aircraft.png");
                            break;
                    }
                    SendProgressSubProgressMessage(idx, collection.Count);
                    idx++;
                }
            }
            finally
            {
                SendStopSubProgressMessage();
            }
        }
        /// <summary>
        /// Uploads each battery photo with battery.png as the second argument; unlike the aircraft
        /// upload it reports no sub-progress.
        /// </summary>
        private async Task SaveBatteryPhotosToCloud()
        {
            SendProgressMessage("Batteries...");
            var collection = _iocContainer.DatabaseManager.Fetch_BatteryList();
            foreach (var record in collection)
            {
                await _iocContainer.PhotoSyncManager.SavePhotoToCloud(record.PhotoGuid, "battery.png");
            }
        }
        /// <summary>
        /// Downloads every battery photo in order, reporting position and total after each one, and
        /// stops the sub-progress in finally even when a download throws.
        /// </summary>
        private async Task LoadBatteryPhotosFromCloud()
        {
            SendProgressMessage("Batteries...");
            var collection = _iocContainer.DatabaseManager.Fetch_BatteryList();
            try
            {
                SendStartSubProgressMessage();
                var idx = 1;
                foreach (var record in collection)
                {
                    await _iocContainer.PhotoSyncManager.LoadPhotoFromCloud(record.PhotoGuid);
                    SendProgressSubProgressMessage(idx, collection.Count);
                    idx++;
                }
            }
            finally
            {
                SendStopSubProgressMessage();
            }
        }
        #endregion

        #region O/S

        #region IAlvoroMobileClient

        public bool LocalStorageIsBusy()
        => _iocContainer.LockManager.IsLocked();

        /// <summary>
        /// Waits for any offline sync to finish, then takes the lock before writing. It returns
        /// TimeOut when the lock cannot be taken and Error on any exception, so callers must check
        /// the result; nothing is thrown. Once the lock is taken, the finally block calls
        /// Disengage on every path; a TimeOut leaves the other holder's lock alone.
        /// </summary>
        public async Task<EngagementEnumerations.EngageResult> InsertAsync<T>(T model, bool updateInternalList = true)
        {
            _iocContainer.LockManager.WaitForOfflineSyncIfNecessary();
            var lockedResult = _iocContainer.LockManager.Engage();
            if (lockedResult == EngagementEnumerations.EngageResult.TimeOut)
                return lockedResult;
            try
            {
                await _iocContainer.DatabaseManager.InsertAsync<T>(model, updateInternalList);
            }
            catch
            {
                return EngagementEnumerations.EngageResult.Error;
            }
            finally
            {
                _iocContainer.LockManager.Disengage();
            }

            return EngagementEnumerations.EngageResult.Successful;
        }

        /// <summary>
        /// Same lock pattern as InsertAsync: wait for any offline sync, engage, update and always
        /// disengage once engaged. Any Engage result other than TimeOut goes on to the write.
        /// </summary>
        public async Task<EngagementEnumerations.EngageResult> SaveAsync<T>(T model)
        {
            _iocContainer.LockManager.WaitForOfflineSyncIfNecessary();
            var lockedResult = _iocContainer.LockManager.Engage();
            if (lockedResult == EngagementEnumerations.EngageResult.TimeOut)
                return lockedResult;
            try
            {
                await _iocContainer.DatabaseManager.UpdateAsync<T>(model);
            }
            catch
            {
                return EngagementEnumerations.EngageResult.Error;
            }
            finally
            {
                _iocContainer.LockManager.Disengage();
            }

            return EngagementEnumerations.EngageResult.Successful;

        }

        /// <summary>
        /// After the delete, the AircraftFlight internal list is refreshed for any T while the lock
        /// is still held. An exception from either call returns Error, even when the delete itself
        /// already ran.
        /// </summary>
        public async Task<EngagementEnumerations.EngageResult> DeleteAsync<T>(T model)
        {
            _iocContainer.LockManager.WaitForOfflineSyncIfNecessary();
            var lockedResult = _iocContainer.LockManager.Engage();
            if (lockedResult == EngagementEnumerations.EngageResult.TimeOut)
                return lockedResult;
            try
            {
                await _iocContainer.DatabaseManager.DeleteAsync<T>(model);
                await _iocContainer.DatabaseManager.RefreshInternalList(typeof(AircraftFlight));
            }
            catch
            {
                return EngagementEnumerations.EngageResult.Error;
            }
            finally
            {
                _iocContainer.LockManager.Disengage();
            }

            return EngagementEnumerations.EngageResult.Successful;

        }

        /// <summary>
        /// Uploads pending local changes only when every check passes. Each failed check returns
        /// NothingPerformed and sends no message, so a caller cannot tell which check stopped it.
        /// The checks run in order: pending operations, licence, sync permission, client
        /// initialised, current user, client service, network, no sync in progress, and no storage
        /// lock.
        /// </summary>
        public async Task<EngagementEnumerations.EngageResult> PushToCloud()
        {
            // When FetchClientService returns null, the null-conditional gives null and the
            // comparison is false, so this returns NothingPerformed as well.
            if (!(_iocContainer.DatabaseManager.FetchClientService()?.SyncContext.PendingOperations > 0))
                return EngagementEnumerations.EngageResult.NothingPerformed;
            var licenseInfo = _iocContainer.DatabaseManager.CheckLicense();
            // A licence check result of 1 ends the push without any upload.
            if (licenseInfo == 1)
                return EngagementEnumerations.EngageResult.NothingPerformed;
            if (!_iocContainer.LockManager.SyncingIsAllowed())
                return EngagementEnumerations.EngageResult.NothingPerformed;
            if (!_iocContainer.DatabaseManager.IsClientInitialised())
                return EngagementEnumerations.EngageResult.NothingPerformed;
            if (_iocContainer.DatabaseManager.CurrentUser() == null)
                return EngagementEnumerations.EngageResult.NothingPerformed;
            if (_iocContainer.DatabaseManager.FetchClientService() == null)
                return EngagementEnumerations.EngageResult.NothingPerformed;
            var connected = _iocContainer.NetworkManager.NetworkAvailability();
            if (!connected)
                return EngagementEnumerations.EngageResult.NothingPerformed;
            if (_iocContainer.LockManager.IsBusySynchronising())
                return EngagementEnumerations.EngageResult.NothingPerformed;
            if (_iocContainer.LockManager.IsLocked())
                return EngagementEnumerations.EngageResult.NothingPerformed;
            try
            {
                // Set inside the outer try so the finally clears the flag on every return path,
                // including both Error returns.
                _iocContainer.LockManager.SetSynchronisationFlag(true);
                try
                {
                    _iocContainer.MessageManager.Send("Synchronising", "Synchronising", "");
                    try
                    {
                        // Data push, status refresh and modified-photo upload run in this order. A
                        // throw at any step skips the steps after it, sends RemainUnSycnhronised
                        // and returns Error.
                        await _iocContainer.DatabaseManager.PushAsync();
                        await FetchSystemStatusFromCloud();
                        await _iocContainer.PhotoSyncManager.PushAllModifiedPhotosToCloud();
                    }
                    catch (Exception)
                    {
                        _iocContainer.MessageManager.Send("RemainUnSycnhronised", "RemainUnSycnhronised", "");
                        return EngagementEnumerations.EngageResult.Error;
                    }
                    _iocContainer.MessageManager.Send("Synchronised", "Synchronised", "");
                    return EngagementEnumerations.EngageResult.Successful;
                }
                catch
                {
                    // Catches exceptions from the message sends themselves, which sit outside the
                    // inner try.
                    return EngagementEnumerations.EngageResult.Error;
                }
            }
            finally
            {
                _iocContainer.LockManager.SetSynchronisationFlag(false);
            }

        }

        /// <summary>
        /// Syncs every record type with the cloud in a fixed order and returns one combined result.
        /// includePhotos is forwarded only for user, aircraft and battery records; the other types
        /// always pass false with null callbacks. purgeIfErrors is forwarded to every per-type
        /// sync.
        /// </summary>
        public async Task<EngagementEnumerations.EngageResult> SyncWithCloud(bool includePhotos, bool onlyIfPendingOperations, bool purgeIfErrors)
        {

            // Resets the counters so each run numbers its progress messages from 1 out of 12. The
            // photo helpers' sub-progress calls can push the current number above the total.
            _currentOperationNumber = 1;
            _totalSyncOperations = TotalBasicSyncOperations;
            _totalSyncOperations += 2; //Aircraft (Full; excludes Logbook)
            _totalSyncOperations += 2; //Battery (Full; excludes Logbook)
            _totalSyncOperations += 2; //AircraftFlight (Full; excludes Battery Cycle History, Location Selection, AircraftFlightInfo)


            // Checks the database manager's own pending-operation count, not the client service's
            // SyncContext count that PushToCloud uses.
            if (onlyIfPendingOperations)
            {
                //allow only pending uploads to be checked up unless onlyIfPendingOperations=false 
                if (!(_iocContainer.DatabaseManager.PendingOperations() > 0))
                {
                    return EngagementEnumerations.EngageResult.NothingPerformed;
                }
            }

            EngagementEnumerations.EngageResult rvResult = EngagementEnumerations.EngageResult.Successful;

            // Connectivity is checked once, before any waiting; it is not checked again after the
            // wait loop below.
            if (!(_iocContainer.NetworkManager.NetworkAvailability()))
            {
                return EngagementEnumerations.EngageResult.NoConnectivity;
            }

            // While another sync or a storage write is active, it waits 3 seconds without blocking
            // the thread and then checks again. There is no retry limit, so this repeats for as long as
            // the other holder keeps the lock.
            while (_iocContainer.LockManager.IsBusySynchronising() || _iocContainer.LockManager.IsLocked())
            {
                await System.Threading.Tasks.Task.Delay(3000);
            }


            try
            {

                // Marks a sync as running, which makes PushToCloud return NothingPerformed and
                // holds other SyncWithCloud calls in their wait loop.
                _iocContainer.LockManager.SetSynchronisationFlag(true);

                SendProgressMessage("User Profile...");
                // The user profile is synced first because the remaining types run only when a
                // current user exists afterwards.
                var subResult_LoginUser = await _iocContainer.ClientSyncManager.SyncWithCloud(typeof(LoginUser), purgeIfErrors, includePhotos, SaveLoginUserPhotosToCloud, LoadLoginUserPhotoFromCloud);
                // A NothingPerformed result leaves rvResult as Successful; any other result from
                // the user sync replaces it.
                if(subResult_LoginUser != EngagementEnumerations.EngageResult.NothingPerformed)
                {
                    rvResult = subResult_LoginUser;
                }

                if (_iocContainer.DatabaseManager.CurrentUser() != null)
                {

                    SendProgressMessage($"{_iocContainer.AppContextManager.AircraftPluralText()}...");
                    var subResult_Aircraft = await _iocContainer.ClientSyncManager.SyncWithCloud(typeof(Aircraft), purgeIfErrors, includePhotos, SaveAircraftPhotosToCloud, LoadAircraftPhotosFromCloud);
                    if (subResult_Aircraft != EngagementEnumerations.EngageResult.NothingPerformed)
                    {
                        // Later results replace rvResult only while it is still Successful, so the
                        // first non-Successful result is kept. For example, Aircraft returning
                        // Error followed by Battery returning Successful still gives Error.
                        if (rvResult == EngagementEnumerations.EngageResult.Successful) rvResult = subResult_Aircraft;
                    }

                    SendProgressMessage($"Battery Cycle History...");
                    var subResult_BatteryCycleHistory = await _iocContainer.ClientSyncManager.SyncWithCloud(typeof(BatteryCycleHistory), purgeIfErrors, false, null, null);
                    if (subResult_BatteryCycleHistory != EngagementEnumerations.EngageResult.NothingPerformed)
                    {
                        if (rvResult == EngagementEnumerations.EngageResult.Successful) rvResult = subResult_BatteryCycleHistory;
                    }

                    SendProgressMessage($"Batteries...");
                    var subResult_Battery = await _iocContainer.ClientSyncManager.SyncWithCloud(typeof(Battery), purgeIfErrors, includePhotos, SaveBatteryPhotosToCloud, LoadBatteryPhotosFromCloud);
                    if (subResult_Battery != EngagementEnumerations.EngageResult.NothingPerformed)
                    {
                        if (rvResult == EngagementEnumerations.EngageResult.Successful) rvResult = subResult_Battery;
                    }

                    SendProgressMessage($"Location Selections...");
                    var subResult_LocationSelection = await _iocContainer.ClientSyncManager.SyncWithCloud(typeof(LocationSelection), purgeIfErrors, false, null, null);
                    if (subResult_LocationSelection != EngagementEnumerations.EngageResult.NothingPerformed)
                    {
                        if (rvResult == EngagementEnumerations.EngageResult.Successful) rvResult = subResult_LocationSelection;
                    }

                    SendProgressMessage("Logbook...");
                    // Logbook records use a dedicated sync call that takes only the purge flag,
                    // with no photo options.
                    var subResult_AircraftFlight = await _iocContainer.ClientSyncManager.AircraftFlight_SyncWithCloud(purgeIfErrors);
                    if (subResult_AircraftFlight != EngagementEnumerations.EngageResult.NothingPerformed)
                    {
                        if (rvResult == EngagementEnumerations.EngageResult.Successful) rvResult = subResult_AircraftFlight;
                    }

                    SendProgressMessage($"Logbook Airports...");
                    var subResult_AircraftFlightAirport = await _iocContainer.ClientSyncManager.SyncWithCloud(typeof(AircraftFlightAirportItem), purgeIfErrors, false, null, null);
                    if (subResult_AircraftFlightAirport != EngagementEnumerations.EngageResult.NothingPerformed)
                    {
                        if (rvResult == EngagementEnumerations.EngageResult.Successful) rvResult = subResult_AircraftFlightAirport;
                    }

                    SendProgressMessage($"Logbook No Fly Zones...");
                    var subResult_AircraftFlightNoFlyZoneItem = await _iocContainer.ClientSyncManager.SyncWithCloud(typeof(AircraftFlightNoFlyZoneItem), purgeIfErrors, false, null, null);
                    if (subResult_AircraftFlightNoFlyZoneItem != EngagementEnumerations.EngageResult.NothingPerformed)
                    {
                        if (rvResult == EngagementEnumerations.EngageResult.Successful) rvResult = subResult_AircraftFlightNoFlyZoneItem;
                    }

                    SendProgressMessage($"Logbook No Fly Zone Polygons...");
                    var subResult_AircraftFlightNoFlyZoneItemPolygon = await _iocContainer.ClientSyncManager.SyncWithCloud(typeof(AircraftFlightNoFlyZoneItemPolygon), purgeIfErrors, false, null, null);
                    if (subResult_AircraftFlightNoFlyZoneItemPolygon != EngagementEnumerations.EngageResult.NothingPerformed)
                    {
                        if (rvResult == EngagementEnumerations.EngageResult.Successful) rvResult = subResult_AircraftFlightNoFlyZoneItemPolygon;
                    }
                }


            }
            finally
            {
                // Both flags are reset in finally so an exception in any per-type sync cannot
                // leave syncing marked as running or disallowed. The exception itself still
                // propagates to the caller.
                _iocContainer.LockManager.SetSynchronisationFlag(false);
                _iocContainer.LockManager.SetSynchingIsAllowed(true);

            }

            return rvResult;
        }

        
        /// <summary>
        /// Downloads the current user's photo only when a user exists and has a non-empty
        /// PhotoGuid. Otherwise it does nothing apart from the progress message.
        /// </summary>
        public async Task LoadLoginUserPhotoFromCloud()
        {

            SendProgressMessage("User Profile...");
            var currentUser = _iocContainer.DatabaseManager.CurrentUser();
            if (!string.IsNullOrEmpty(currentUser?.PhotoGuid)) //we have a User with a photo guid
            {
                await _iocContainer.PhotoSyncManager.LoadPhotoFromCloud(currentUser.PhotoGuid);
            }

        }

        /// <summary>
        /// Uploads the current user's photo with user.png as the second argument, under the same
        /// user and PhotoGuid conditions as the load.
        /// </summary>
        public async Task SaveLoginUserPhotosToCloud()
        {

            SendProgressMessage("User Profile...");
            var currentUser = _iocContainer.DatabaseManager.CurrentUser();
            if (!string.IsNullOrEmpty(currentUser?.PhotoGuid)) //we have a User with a photo guid
            {
                await _iocContainer.PhotoSyncManager.SavePhotoToCloud(currentUser.PhotoGuid, "user.png");
            }

        }



        /// <summary>
        /// Merges the last known status lines from file with the server's lines, writes the merged
        /// list back and updates the three counts from it. When offline or when the server call
        /// fails, the server list stays empty and the merge uses only the local lines.
        /// </summary>
        public async Task FetchSystemStatusFromCloud()
        {

            List<string> localSystemStatus = _iocContainer.FileManager.ReadLastKnownSystemStatus();
            List<string> serverSystemStatus = new List<string>();

            if (_iocContainer.NetworkManager.NetworkAvailability())
            {
                try
                {
                    serverSystemStatus = await FetchSystemStatusFromServer();
                }
                catch
                { }
            }

            // Builds exactly three lines, one per key, so any other keys in the local file are
            // dropped when the file is rewritten.
            var newStatus = new List<string>()
            {
                SystemStatusHelper.BuildSystemStatusLine("[PilotCount]", localSystemStatus, serverSystemStatus),
                SystemStatusHelper.BuildSystemStatusLine("[AircraftCount]", localSystemStatus, serverSystemStatus),
                SystemStatusHelper.BuildSystemStatusLine("[AircraftFlightCount]", localSystemStatus, serverSystemStatus)
            };
            _iocContainer.FileManager.WriteLastKnownSystemStatus(newStatus);

            // The counts are set through the container's client instance rather than by assigning
            // the fields directly.
            _iocContainer.AlvoroMobileClient.SetPilotCount(SystemStatusHelper.GetKeyValue("[PilotCount]", newStatus));
            _iocContainer.AlvoroMobileClient.SetAircraftCount(SystemStatusHelper.GetKeyValue("[AircraftCount]", newStatus));
            _iocContainer.AlvoroMobileClient.SetAircraftFlightCount(SystemStatusHelper.GetKeyValue("[AircraftFlightCount]", newStatus));
        }

        /// <summary>
        /// Returns the server's status lines, or an empty list on any failure. A null client
        /// service also lands here, because the NullReferenceException it causes is caught.
        /// </summary>
        private async Task<List<string>> FetchSystemStatusFromServer()
        {
            var rvResult = new List<string>();

            //System/Status api needed on server to serve data this function *strictly* requires!
            try
            {
                rvResult = await _iocContainer.DatabaseManager.FetchClientService().InvokeApiAsync<List<string>>("System/Status", HttpMethod.Get, null);
            }
            catch
            { }
            return rvResult;

        }

        /// <summary>
        /// Fetches the subscription expiry for the user's lower-cased email and stores it on the
        /// current user when none is set or when the day, month or year differ. Differences only in
        /// time of day do not cause a save. Any exception, including one from a missing current
        /// user, is swallowed, and the result of SaveAsync is not checked.
        /// </summary>
        public async Task FetchLatestLicenseExpiryFromServer()
        {
            try
            {
                var datetimevalue = await _iocContainer.DatabaseManager.FetchClientService().InvokeApiAsync<System.DateTime>($"License/CheckVersion2", HttpMethod.Get, new Dictionary<string, string>()
                {
                    {"email", App.UserEmail.ToLowerInvariant()},
                    {"version2", "" }
                });

                var user = _iocContainer.DatabaseManager.CurrentUser();
                // The first expiry received is stored as is; later ones are compared by calendar
                // date only.
                if (!user.SubscriptionExpiresOn.HasValue)
                {
                    user.SubscriptionExpiresOn = datetimevalue;
                    await SaveAsync(user);
                }
                else if (user.SubscriptionExpiresOn.Value.Day != datetimevalue.Day
                || user.SubscriptionExpiresOn.Value.Month != datetimevalue.Month
                || user.SubscriptionExpiresOn.Value.Year != datetimevalue.Year)
                {
                    user.SubscriptionExpiresOn = datetimevalue;
                    await SaveAsync(user);
                }
            }
            catch
            {
            }
        }

        public long GetPilotCount() 
            => _pilotCount;

        public long GetAircraftCount() 
            => _aircraftCount;

        public long GetAircraftFlightCount()
            => _aircraftFlightCount;

        public void SetPilotCount(long pilotCount) {
            _pilotCount = pilotCount;
        }
        public void SetAircraftCount(long aircraftCount) {
            _aircraftCount = aircraftCount;
        }
        public void SetAircraftFlightCount(long aircraftFlightCount) {
            _aircraftFlightCount = aircraftFlightCount;
        }


        /// <summary>
        /// Passes the photo guid and default image name straight to the file manager.
        /// </summary>
        public void InsertPhotoModification(string guid, string defaultImage)
        {
            _iocContainer.FileManager.AddPhotoModification(guid, defaultImage);
        }

        #endregion

        #region privates
        /// <summary>
        /// Sends "label,total,current", for example "User Profile...,12,1" for the first step, then
        /// advances the step number. A comma inside the label would add an extra field to the
        /// string. MessageManager is null-checked, so no message is sent without one, but the
        /// counter still advances.
        /// </summary>
        private void SendProgressMessage(string operation)
        {
            var progressMessage = operation + "," + _totalSyncOperations + "," + _currentOperationNumber;
            _iocContainer.MessageManager?.Send("HardSynchronise", "HardSynchronise", progressMessage);
            _currentOperationNumber++;
        }
        /// <summary>
        /// Sends "position,count", for example "3,5" for the third of five items. It also advances
        /// the main step counter.
        /// </summary>
        private void SendProgressSubProgressMessage(int position, int count)
        {
            var progressMessage = position + "," + count;
            _iocContainer.MessageManager?.Send("SubProgressProgress", "SubProgressProgress", progressMessage);
            _currentOperationNumber++;
        }
        /// <summary>
        /// Opens a sub-progress display; callers pair it with SendStopSubProgressMessage in a
        /// finally block.
        /// </summary>
        private void SendStartSubProgressMessage()
        {
            _iocContainer.MessageManager?.Send("StartSubProgress", "StartSubProgress", "");
            _currentOperationNumber++;
        }
        /// <summary>
        /// Closes the sub-progress display and, like the other helpers, advances the main step
        /// counter.
        /// </summary>
        private void SendStopSubProgressMessage()
        {
            _iocContainer.MessageManager?.Send("StopSubProgress", "StopSubProgress", "");
            _currentOperationNumber++;
        }
        #endregion

        #endregion
    }
}
