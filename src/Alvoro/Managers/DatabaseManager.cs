/*
 * Keeps a local SQLite offline store of the app's records through the Azure Mobile Services sync
 * context, and mirrors each table in an in-memory collection that callers read without awaiting. A
 * caller first hands over the client with SetClientService and then awaits Initialise, which
 * defines the store tables, opens a sync table per model, loads every collection and then
 * normalises the cached user's settings. Inserts, updates and deletes are routed to a sync table
 * by the model's runtime type, and each then reloads that table's collection, which replaces the
 * field and sends an "...Updated" message through the message manager. PullAsync and PushAsync
 * move data between the local store and the service, while PurgeAsync empties a local table
 * without touching the collections.
 */
using Alvoro.Constants;
using Alvoro.Interfaces;
using Alvoro.Models;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Alvoro.Managers
{
    public class DatabaseManager : IDatabaseManager
    {
        /// <summary>
        /// Used only by EnsureLoginUserSettingsAreWithinRanges to save the corrected user settings.
        /// </summary>
        private readonly IAlvoroMobileClient _alvoroMobileClient;
        /// <summary>
        /// Supplies the path of the SQLite file that Initialise opens.
        /// </summary>
        private readonly IFileManager _fileManager;
        /// <summary>
        /// Receives one notification after every collection reload, so views can re-read the Fetch_
        /// results.
        /// </summary>
        private readonly IMessageManager _messageManager;
        /// <summary>
        /// Stays null until SetClientService is called, and Initialise, PushAsync and
        /// PendingOperations all dereference it, so SetClientService must run first.
        /// </summary>
        private IMobileServiceClient ClientService;
        /// <summary>
        /// Shared flag read by both IsClientInitialised and IsDatabaseInitialised, set only at the
        /// end of a complete Initialise and also settable from outside through SetIsInitialised.
        /// </summary>
        private Boolean IsInitialised;
        /// <summary>
        /// Cached copy of the first row of the LoginUser table; each user refresh replaces it, and
        /// it becomes null when that table is empty.
        /// </summary>
        private LoginUser LoginUser;
        /// <summary>
        /// SQLite store created by Initialise and handed to the sync context; the tables must be
        /// defined on it before the context is initialised with it.
        /// </summary>
        private MobileServiceSQLiteStore MobileStore;

        //*** synctables local
        private IMobileServiceSyncTable<AircraftFlightAirportItem> AircraftFlightAirportItemTable { get; set; }
        /// <summary>
        /// All sync tables are null until Initialise assigns them, so calling any insert, update,
        /// delete, pull or purge before Initialise fails with a NullReferenceException on the
        /// matching table.
        /// </summary>
        private IMobileServiceSyncTable<AircraftFlightNoFlyZoneItemPolygon> AircraftFlightNoFlyZoneItemPolygonTable { get; set; }
        private IMobileServiceSyncTable<AircraftFlightNoFlyZoneItem> AircraftFlightNoFlyZoneItemTable { get; set; }
        private IMobileServiceSyncTable<AircraftFlight> AircraftFlightTable { get; set; }
        private IMobileServiceSyncTable<Aircraft> AircraftTable { get; set; }
        private IMobileServiceSyncTable<BatteryCycleHistory> BatteryCycleHistoryTable { get; set; }
        private IMobileServiceSyncTable<Battery> BatteryTable { get; set; }
        private IMobileServiceSyncTable<LocationSelection> LocationSelectionTable { get; set; }
        private IMobileServiceSyncTable<LoginUser> LoginUserTable { get; set; }

        //*** internal lists local
        private Collection<AircraftFlightAirportItem> AircraftFlightAirportItemList = new Collection<AircraftFlightAirportItem>();
        /// <summary>
        /// Each collection starts empty, so the Fetch_ methods return an empty result rather than
        /// null before Initialise, and each refresh replaces the whole field with a new collection
        /// instead of changing the old one.
        /// </summary>
        private Collection<AircraftFlight> AircraftFlightList = new Collection<AircraftFlight>();
        private Collection<AircraftFlightNoFlyZoneItem> AircraftFlightNoFlyZoneItemList = new Collection<AircraftFlightNoFlyZoneItem>();
        private Collection<AircraftFlightNoFlyZoneItemPolygon> AircraftFlightNoFlyZoneItemPolygonList = new Collection<AircraftFlightNoFlyZoneItemPolygon>();
        private Collection<Aircraft> AircraftList = new Collection<Aircraft>();
        private Collection<BatteryCycleHistory> BatteryCycleHistoryList = new Collection<BatteryCycleHistory>();
        private Collection<Battery> BatteryList = new Collection<Battery>();
        private Collection<LocationSelection> LocationSelectionList = new Collection<LocationSelection>();

        /// <summary>
        /// Only stores the dependencies; no database work happens until SetClientService and
        /// Initialise are called.
        /// </summary>
        public DatabaseManager(IAlvoroMobileClient alvoroMobileClient, IMessageManager messageManager, IFileManager fileManager)
        {
            _fileManager = fileManager;
            _messageManager = messageManager;
            _alvoroMobileClient = alvoroMobileClient;
        }

        #region public IDatabaseManager methods

        /// <summary>
        /// The expiry date is compared to the local clock, which is read afresh in each test.
        /// Examples: an expiry 3 days ahead falls in the [now, now+7d] window and gives 2; 10 days
        /// ahead passes every test and gives 0; 10 days ago is earlier than now-7d and gives 1; 3
        /// days ago matches neither the window nor the earlier-than-seven-days test, so it falls
        /// through to 0. A missing user or a missing expiry date gives 1.
        /// </summary>
        public Int16 CheckLicense()
        {
            // 0 = Subscription is ok
            // 1 = Subscription has expired
            // 2 = Subscription will expire soon

            if (LoginUser == null || !LoginUser.SubscriptionExpiresOn.HasValue)
                return 1;

            // Both bounds are inclusive, so an expiry exactly seven days away still counts as
            // expiring soon.
            if (LoginUser.SubscriptionExpiresOn.Value >= DateTime.Now && LoginUser.SubscriptionExpiresOn.Value <= DateTime.Now.AddDays(7))
                return 2;

            // Only a date more than seven days in the past reaches this result; a date that passed
            // within the last week is not caught here.
            if (LoginUser.SubscriptionExpiresOn.Value < DateTime.Now.AddDays(-7))
                return 1;

            return 0;
        }

        /// <summary>
        /// Returns the cached object itself, so changes a caller makes to it are visible here
        /// before they are saved.
        /// </summary>
        public LoginUser CurrentUser()
        {
            return LoginUser;
        }


        /// <summary>
        /// Chooses the table by exact runtime type, so a subclass of a listed model or an unlisted
        /// type is silently ignored, and a null model throws at GetType. The delete goes to the
        /// local store, where it is queued for the next PushAsync, and the matching collection is
        /// then reloaded and announced.
        /// </summary>
        public async Task DeleteAsync<T>(T model)
        {
            if (model.GetType() == typeof(Aircraft))
            {
                await AircraftTable.DeleteAsync((model as Aircraft));
                await RefreshInternalList_Aircraft(null);
            }

            if (model.GetType() == typeof(AircraftFlight))
            {
                await AircraftFlightTable.DeleteAsync((model as AircraftFlight));
                await RefreshInternalList_AircraftFlight();
            }

            if (model.GetType() == typeof(Battery))
            {
                await BatteryTable.DeleteAsync((model as Battery));
                await RefreshInternalList_Battery();
            }

            if (model.GetType() == typeof(AircraftFlightAirportItem))
            {
                await AircraftFlightAirportItemTable.DeleteAsync((model as AircraftFlightAirportItem));
                await RefreshInternalList_AircraftFlightAirportItem();
            }

            if (model.GetType() == typeof(AircraftFlightNoFlyZoneItem))
            {
                await AircraftFlightNoFlyZoneItemTable.DeleteAsync((model as AircraftFlightNoFlyZoneItem));
                await RefreshInternalList_AircraftFlightNoFlyZoneItem();
            }

            if (model.GetType() == typeof(AircraftFlightNoFlyZoneItemPolygon))
            {
                await AircraftFlightNoFlyZoneItemPolygonTable.DeleteAsync((model as AircraftFlightNoFlyZoneItemPolygon));
                await RefreshInternalList_AircraftFlightNoFlyZoneItemPolygon();
            }

            if (model.GetType() == typeof(BatteryCycleHistory))
            {
                await BatteryCycleHistoryTable.DeleteAsync((model as BatteryCycleHistory));
                await RefreshInternalList_BatteryCycleHistory();
            }

            if (model.GetType() == typeof(LocationSelection))
            {
                await LocationSelectionTable.DeleteAsync((model as LocationSelection));
                await RefreshInternalList_LocationSelection();
            }

            if (model.GetType() == typeof(LoginUser))
            {
                await LoginUserTable.DeleteAsync((model as LoginUser));
                await RefreshInternalList_LoginUser();
            }
        }

        /// <summary>
        /// All Fetch_ methods hand out the live collection field; since a refresh assigns a new
        /// collection, a caller that keeps the returned reference keeps the old contents after
        /// later changes.
        /// </summary>
        public IEnumerable<AircraftFlightAirportItem> Fetch_AircraftFlightAirportItemList()
        {
            return AircraftFlightAirportItemList;
        }

        public Collection<AircraftFlight> Fetch_AircraftFlightList()
        {
            return AircraftFlightList;
        }

        public IEnumerable<AircraftFlightNoFlyZoneItem> Fetch_AircraftFlightNoFlyZoneItemList()
        {
            return AircraftFlightNoFlyZoneItemList;
        }

        public IEnumerable<AircraftFlightNoFlyZoneItemPolygon> Fetch_AircraftFlightNoFlyZoneItemPolygonList()
        {
            return AircraftFlightNoFlyZoneItemPolygonList;
        }

        public Collection<Aircraft> Fetch_AircraftList()
        {
            return AircraftList;
        }

        public IEnumerable<BatteryCycleHistory> Fetch_BatteryCycleHistoryList()
        {
            return BatteryCycleHistoryList;
        }

        public Collection<Battery> Fetch_BatteryList()
        {
            return BatteryList;
        }

        public Collection<LocationSelection> Fetch_LocationSelectionList()
        {
            return LocationSelectionList;
        }

        /// <summary>
        /// Linear search of the cached list, returning null when no aircraft has that id; nothing
        /// is read from the store.
        /// </summary>
        public Aircraft FetchAircraft(String id)
        {
            return Fetch_AircraftList().FirstOrDefault(x => x.Id == id);
        }

        public AircraftFlight FetchAircraftFlight(String id)
        {
            return Fetch_AircraftFlightList().FirstOrDefault(x => x.Id == id);
        }

        public Collection<Aircraft> FetchAircraftList()
        {
            return Fetch_AircraftList();
        }

        /// <summary>
        /// Copies the matching flights into a new collection, so the result no longer changes when
        /// the internal list is replaced. The order follows AircraftFlightList, newest start time
        /// first, and flights marked as deleted by the user are included.
        /// </summary>
        public IEnumerable<AircraftFlight> FetchAircraftLogbook(String aircraftId)
        {
            //*** gather logbookflights
            Collection<AircraftFlight> allLogbookFlights = new Collection<AircraftFlight>();
            // Compared with ==, so a null aircraftId matches only flights whose AircraftId is also
            // null.
            IEnumerable<AircraftFlight> allFlights = Fetch_AircraftFlightList().Where(x => x.AircraftId == aircraftId);
            foreach (AircraftFlight flight in allFlights)
            {
                allLogbookFlights.Add(flight);
            }

            return allLogbookFlights;
        }

        public Battery FetchBattery(String id)
        {
            return Fetch_BatteryList().FirstOrDefault(x => x.Id == id);
        }

        public BatteryCycleHistory FetchBatteryCycleHistory(String id)
        {
            return Fetch_BatteryCycleHistoryList().FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Same pattern as FetchAircraftLogbook: a detached copy of the cycles for one battery,
        /// kept in the cached order of newest VoltageDate first.
        /// </summary>
        public IEnumerable<BatteryCycleHistory> FetchBatteryCycles(String batteryId)
        {
            //*** gather battery cycles
            Collection<BatteryCycleHistory> allBatteryCycles = new Collection<BatteryCycleHistory>();
            IEnumerable<BatteryCycleHistory> relevantBatteryCycles = Fetch_BatteryCycleHistoryList().Where(x => x.BatteryId == batteryId);
            foreach (BatteryCycleHistory cycle in relevantBatteryCycles)
            {
                allBatteryCycles.Add(cycle);
            }

            return allBatteryCycles;
        }

        /// <summary>
        /// Returns null if SetClientService has not been called.
        /// </summary>
        public IMobileServiceClient FetchClientService()
        {
            return ClientService;
        }

        /// <summary>
        /// The cached list is sorted newest first, so it is sorted again ascending here and the
        /// last item taken; an empty list gives null.
        /// </summary>
        public AircraftFlight FetchLastFlight()
        {
            return Fetch_AircraftFlightList().OrderBy(x => x.StartTime).LastOrDefault();
        }

        /// <summary>
        /// A flight counts as having a transmitter position only when both coordinates are
        /// non-empty and neither equals the literal "Unknown". Among those, the one with the latest
        /// start time is returned, or null when none qualify.
        /// </summary>
        public AircraftFlight FetchLastFlightWithTransmitterPosition()
        {
            return Fetch_AircraftFlightList().Where(x => !String.IsNullOrEmpty(x.Transmitter_Latitude) && !String.IsNullOrEmpty(x.Transmitter_Longitude) && x.Transmitter_Latitude != "Unknown" && x.Transmitter_Longitude != "Unknown").OrderBy(x => x.StartTime).LastOrDefault();
        }

        /// <summary>
        /// Detached copy of all flights not flagged as deleted by the user, newest first;
        /// FetchUserLogbookIncludingDeletedFlights keeps the flagged ones as well.
        /// </summary>
        public IEnumerable<AircraftFlight> FetchUserLogbook()
        {
            Collection<AircraftFlight> allLogbookFlights = new Collection<AircraftFlight>();
            IEnumerable<AircraftFlight> allFlights = Fetch_AircraftFlightList().Where(x => !x.IsDeletedByUser);
            foreach (AircraftFlight flight in allFlights)
            {
                allLogbookFlights.Add(flight);
            }

            return allLogbookFlights;
        }

        /// <summary>
        /// Copies every cached flight, including those flagged as deleted by the user, into a new
        /// collection in cached order.
        /// </summary>
        public IEnumerable<AircraftFlight> FetchUserLogbookIncludingDeletedFlights()
        {
            Collection<AircraftFlight> allLogbookFlights = new Collection<AircraftFlight>();
            Collection<AircraftFlight> allFlights = Fetch_AircraftFlightList();
            foreach (AircraftFlight flight in allFlights)
            {
                allLogbookFlights.Add(flight);
            }

            return allLogbookFlights;
        }

        /// <summary>
        /// Reads the aircraft field directly and is true only if at least one aircraft is neither
        /// retired nor flagged as deleted; an empty list gives false.
        /// </summary>
        public Boolean HasActiveAircraft()
        {
            return AircraftList.Any(x => !x.IsRetired && !x.IsDeletedByUser);
        }

        /// <summary>
        /// Checks the cached list only, so it reflects the last refresh rather than the store.
        /// </summary>
        public Boolean HasAircraftFlights()
        {
            return Fetch_AircraftFlightList().Count > 0;
        }

        /// <summary>
        /// Runs once until the flag is set: a second call returns at once, while a call after a
        /// failure part-way through (flag still false) repeats the whole sequence. Order matters
        /// here: tables are defined on the store, the sync context is initialised with it, sync
        /// tables are taken from the client, and only then are the collections loaded and the user
        /// settings normalised.
        /// </summary>
        public async Task Initialise()
        {
            if (IsInitialised == true)
                return;

            IsInitialised = false;

            // The path comes from the file manager, so the store file lives wherever that manager
            // places it.
            var path = _fileManager.LocalDatabasePath();

            // Each model is defined on the store before the sync context is initialised, because
            // the store only knows the tables defined at that point.
            this.MobileStore = new MobileServiceSQLiteStore(path);

            //*** define local datastore
            MobileStore.DefineTable<Aircraft>();
            MobileStore.DefineTable<AircraftFlight>();
            MobileStore.DefineTable<AircraftFlightAirportItem>();
            MobileStore.DefineTable<AircraftFlightNoFlyZoneItem>();
            MobileStore.DefineTable<AircraftFlightNoFlyZoneItemPolygon>();
            MobileStore.DefineTable<Battery>();
            MobileStore.DefineTable<BatteryCycleHistory>();
            MobileStore.DefineTable<LocationSelection>();
            MobileStore.DefineTable<LoginUser>();

            // Any exception from InitializeAsync is caught and discarded, so the method goes on to
            // fetch the sync tables and load the lists either way.
            try
            {
                await ClientService.SyncContext.InitializeAsync(this.MobileStore);
            }
            catch (Exception)
            {
            }

            //*** create local sync tables
            LoginUserTable = ClientService.GetSyncTable<LoginUser>();
            // Each call returns a handle to the local table for that model in the client's sync
            // context; these handles back every table operation below.
            AircraftTable = ClientService.GetSyncTable<Aircraft>();
            AircraftFlightTable = ClientService.GetSyncTable<AircraftFlight>();
            AircraftFlightAirportItemTable = ClientService.GetSyncTable<AircraftFlightAirportItem>();
            AircraftFlightNoFlyZoneItemTable = ClientService.GetSyncTable<AircraftFlightNoFlyZoneItem>();
            AircraftFlightNoFlyZoneItemPolygonTable = ClientService.GetSyncTable<AircraftFlightNoFlyZoneItemPolygon>();
            BatteryTable = ClientService.GetSyncTable<Battery>();
            BatteryCycleHistoryTable = ClientService.GetSyncTable<BatteryCycleHistory>();
            LocationSelectionTable = ClientService.GetSyncTable<LocationSelection>();

            // Loads all collections and normalises the user settings before the flag is set, so
            // IsDatabaseInitialised stays false if any of that throws.
            await InitialiseInternalLists();

            IsInitialised = true;
        }

        /// <summary>
        /// Same type dispatch as DeleteAsync. Passing false for updateInternalList skips the reload
        /// and its message, which lets a caller insert several rows and then reload once through
        /// RefreshInternalList(Type); until then the Fetch_ results omit the new rows.
        /// </summary>
        public async Task InsertAsync<T>(T model, Boolean updateInternalList = true)
        {
            if (model.GetType() == typeof(Aircraft))
            {
                await AircraftTable.InsertAsync((model as Aircraft));
                // With the default true, every single insert re-reads the whole table and replaces
                // the collection.
                if (updateInternalList)
                {
                    await RefreshInternalList_Aircraft(null);
                }
            }

            if (model.GetType() == typeof(AircraftFlight))
            {
                await AircraftFlightTable.InsertAsync((model as AircraftFlight));
                if (updateInternalList)
                {
                    await RefreshInternalList_AircraftFlight();
                }
            }

            if (model.GetType() == typeof(Battery))
            {
                await BatteryTable.InsertAsync((model as Battery));
                if (updateInternalList)
                {
                    await RefreshInternalList_Battery();
                }
            }

            if (model.GetType() == typeof(AircraftFlightAirportItem))
            {
                await AircraftFlightAirportItemTable.InsertAsync((model as AircraftFlightAirportItem));
                if (updateInternalList)
                {
                    await RefreshInternalList_AircraftFlightAirportItem();
                }
            }

            if (model.GetType() == typeof(AircraftFlightNoFlyZoneItem))
            {
                await AircraftFlightNoFlyZoneItemTable.InsertAsync((model as AircraftFlightNoFlyZoneItem));
                if (updateInternalList)
                {
                    await RefreshInternalList_AircraftFlightNoFlyZoneItem();
                }
            }

            if (model.GetType() == typeof(AircraftFlightNoFlyZoneItemPolygon))
            {
                await AircraftFlightNoFlyZoneItemPolygonTable.InsertAsync((model as AircraftFlightNoFlyZoneItemPolygon));
                if (updateInternalList)
                {
                    await RefreshInternalList_AircraftFlightNoFlyZoneItemPolygon();
                }
            }

            if (model.GetType() == typeof(BatteryCycleHistory))
            {
                await BatteryCycleHistoryTable.InsertAsync((model as BatteryCycleHistory));
                if (updateInternalList)
                {
                    await RefreshInternalList_BatteryCycleHistory();
                }
            }

            if (model.GetType() == typeof(LocationSelection))
            {
                await LocationSelectionTable.InsertAsync((model as LocationSelection));
                if (updateInternalList)
                {
                    await RefreshInternalList_LocationSelection();
                }
            }

            if (model.GetType() == typeof(LoginUser))
            {
                await LoginUserTable.InsertAsync((model as LoginUser));
                if (updateInternalList)
                {
                    await RefreshInternalList_LoginUser();
                }
            }
        }

        /// <summary>
        /// Returns the same flag as IsDatabaseInitialised; the two methods cannot disagree.
        /// </summary>
        public Boolean IsClientInitialised()
        {
            return IsInitialised;
        }

        public Boolean IsDatabaseInitialised()
        {
            return IsInitialised;
        }

        /// <summary>
        /// Number of local inserts, updates and deletes queued in the sync context and not yet
        /// pushed; throws if no client has been set.
        /// </summary>
        public long PendingOperations()
        {
            return ClientService.SyncContext.PendingOperations;
        }

        /// <summary>
        /// Takes a Type rather than an instance and compares it exactly, so an unlisted type does
        /// nothing. Each pull fetches the table's full query into the local store and then reloads
        /// the collection and sends its update message.
        /// </summary>
        public async Task PullAsync(Type type)
        {
            if (type == typeof(Aircraft))
            {
                // A null query id means the pull is not incremental, so the whole table is
                // requested on every call rather than only rows changed since the last pull.
                await AircraftTable.PullAsync(null, AircraftTable.CreateQuery());
                await RefreshInternalList_Aircraft(null);
            }

            if (type == typeof(AircraftFlight))
            {
                await AircraftFlightTable.PullAsync(null, AircraftFlightTable.CreateQuery());
                await RefreshInternalList_AircraftFlight();
            }

            if (type == typeof(Battery))
            {
                await BatteryTable.PullAsync(null, BatteryTable.CreateQuery());
                await RefreshInternalList_Battery();
            }

            if (type == typeof(AircraftFlightAirportItem))
            {
                await AircraftFlightAirportItemTable.PullAsync(null, AircraftFlightAirportItemTable.CreateQuery());
                await RefreshInternalList_AircraftFlightAirportItem();
            }

            if (type == typeof(AircraftFlightNoFlyZoneItem))
            {
                await AircraftFlightNoFlyZoneItemTable.PullAsync(null, AircraftFlightNoFlyZoneItemTable.CreateQuery());
                await RefreshInternalList_AircraftFlightNoFlyZoneItem();
            }

            if (type == typeof(AircraftFlightNoFlyZoneItemPolygon))
            {
                await AircraftFlightNoFlyZoneItemPolygonTable.PullAsync(null, AircraftFlightNoFlyZoneItemPolygonTable.CreateQuery());
                await RefreshInternalList_AircraftFlightNoFlyZoneItemPolygon();
            }

            if (type == typeof(BatteryCycleHistory))
            {
                await BatteryCycleHistoryTable.PullAsync(null, BatteryCycleHistoryTable.CreateQuery());
                await RefreshInternalList_BatteryCycleHistory();
            }

            if (type == typeof(LocationSelection))
            {
                await LocationSelectionTable.PullAsync(null, LocationSelectionTable.CreateQuery());
                await RefreshInternalList_LocationSelection();
            }

            if (type == typeof(LoginUser))
            {
                await LoginUserTable.PullAsync(null, LoginUserTable.CreateQuery());
                await RefreshInternalList_LoginUser();
            }
        }

        /// <summary>
        /// Clears the local rows of one table only; nothing is sent to the service, and the
        /// in-memory collection is not reloaded, so it still holds the purged rows until
        /// RefreshInternalList is called for that type.
        /// </summary>
        public async Task PurgeAsync(Type type)
        {
            if (type == typeof(Aircraft))
            {
                // Passing true forces the purge even when the table has pending operations, and
                // those queued changes are discarded rather than pushed.
                await AircraftTable.PurgeAsync(true);
            }

            if (type == typeof(AircraftFlight))
            {
                await AircraftFlightTable.PurgeAsync(true);
            }

            if (type == typeof(Battery))
            {
                await BatteryTable.PurgeAsync(true);
            }

            if (type == typeof(AircraftFlightAirportItem))
            {
                await AircraftFlightAirportItemTable.PurgeAsync(true);
            }

            if (type == typeof(AircraftFlightNoFlyZoneItem))
            {
                await AircraftFlightNoFlyZoneItemTable.PurgeAsync(true);
            }

            if (type == typeof(AircraftFlightNoFlyZoneItemPolygon))
            {
                await AircraftFlightNoFlyZoneItemPolygonTable.PurgeAsync(true);
            }

            if (type == typeof(BatteryCycleHistory))
            {
                await BatteryCycleHistoryTable.PurgeAsync(true);
            }

            if (type == typeof(LocationSelection))
            {
                await LocationSelectionTable.PurgeAsync(true);
            }

            if (type == typeof(LoginUser))
            {
                await LoginUserTable.PurgeAsync(true);
            }
        }
        

        /// <summary>
        /// Pushes the pending operations of every sync table in the context, not just one type;
        /// exceptions from the push reach the caller.
        /// </summary>
        public async Task PushAsync()
        {
            await ClientService.SyncContext.PushAsync();
        }

        /// <summary>
        /// Reloads one collection by type without touching the store, and is the way to catch up
        /// after inserts made with updateInternalList false or after a purge. Aircraft is refreshed
        /// with a null id.
        /// </summary>
        public async Task RefreshInternalList(Type type)
        {
            if (type == typeof(Aircraft))
            {
                await RefreshInternalList_Aircraft(null);
            }

            if (type == typeof(AircraftFlight))
            {
                await RefreshInternalList_AircraftFlight();
            }

            if (type == typeof(Battery))
            {
                await RefreshInternalList_Battery();
            }

            if (type == typeof(AircraftFlightAirportItem))
            {
                await RefreshInternalList_AircraftFlightAirportItem();
            }

            if (type == typeof(AircraftFlightNoFlyZoneItem))
            {
                await RefreshInternalList_AircraftFlightNoFlyZoneItem();
            }

            if (type == typeof(AircraftFlightNoFlyZoneItemPolygon))
            {
                await RefreshInternalList_AircraftFlightNoFlyZoneItemPolygon();
            }

            if (type == typeof(BatteryCycleHistory))
            {
                await RefreshInternalList_BatteryCycleHistory();
            }

            if (type == typeof(LocationSelection))
            {
                await RefreshInternalList_LocationSelection();
            }

            if (type == typeof(LoginUser))
            {
                await RefreshInternalList_LoginUser();
            }
        }

        /// <summary>
        /// The id is passed on as the payload of the update message; every caller in this class
        /// passes null.
        /// </summary>
        public async Task RefreshInternalList_Aircraft(String aircraftId)
        {
            // Ordered by Description, so the aircraft list is alphabetical rather than in
            // insertion order.
            AircraftList = await AircraftTable.OrderBy(x => x.Description).ToCollectionAsync();
            _messageManager.Send("AircraftUpdated", "AircraftUpdated", aircraftId);
        }

        /// <summary>
        /// Flights are kept newest start time first; the logbook methods and FetchLastFlight rely
        /// on this list.
        /// </summary>
        public async Task RefreshInternalList_AircraftFlight()
        {
            AircraftFlightList = await AircraftFlightTable.OrderByDescending(x => x.StartTime).ToCollectionAsync();
            _messageManager.Send("AircraftFlightUpdated", "AircraftFlightUpdated", "");
        }

        /// <summary>
        /// Produces the same list as the private RefreshInternalList_Battery, but sends the given
        /// battery id as the message payload instead of an empty string.
        /// </summary>
        public async Task RefreshInternalList_Batteries(String batteryId)
        {
            BatteryList = await BatteryTable.OrderBy(x => x.Description).ToCollectionAsync();
            _messageManager.Send("BatteryUpdated", "BatteryUpdated", batteryId);
        }


        /// <summary>
        /// Must be called before Initialise, which takes the sync context and every sync table from
        /// this client.
        /// </summary>
        public void SetClientService(MobileServiceClient mobileServiceClient)
        {
            ClientService = mobileServiceClient;
        }

        /// <summary>
        /// Does nothing when no user is cached. Otherwise the cached object is changed and saved
        /// through UpdateAsync, which then reloads the user table and replaces the cached reference
        /// with the first row.
        /// </summary>
        public async Task SetHasRatedApp(Boolean hasRatedApp)
        {
            LoginUser loginUser = CurrentUser();

            if (loginUser == null)
            {
                return;
            }

            // The flag is set on the shared cached object, so it is visible to other callers even
            // if the save that follows throws.
            loginUser.HasRatedApp = hasRatedApp;
            await UpdateAsync<LoginUser>(loginUser);
        }

        /// <summary>
        /// Setting false here makes the next Initialise run its full sequence again instead of
        /// returning early.
        /// </summary>
        public void SetIsInitialised(Boolean isInitialised)
        {
            IsInitialised = isInitialised;
        }

        /// <summary>
        /// Replaces the cached user without saving it; the next user refresh, triggered by any
        /// LoginUser write or pull, overwrites it with the first row of the table.
        /// </summary>
        public void SetLoginUser(LoginUser loginUser)
        {
            LoginUser = loginUser;
        }

        /// <summary>
        /// Same exact-type dispatch as InsertAsync, but always reloads the matching collection and
        /// sends its message afterwards; unlisted types and subclasses are ignored.
        /// </summary>
        public async Task UpdateAsync<T>(T model)
        {
            if (model.GetType() == typeof(Aircraft))
            {
                await AircraftTable.UpdateAsync((model as Aircraft));
                await RefreshInternalList_Aircraft(null);
            }

            if (model.GetType() == typeof(AircraftFlight))
            {
                await AircraftFlightTable.UpdateAsync((model as AircraftFlight));
                await RefreshInternalList_AircraftFlight();
            }

            if (model.GetType() == typeof(AircraftFlightAirportItem))
            {
                await AircraftFlightAirportItemTable.UpdateAsync((model as AircraftFlightAirportItem));
                await RefreshInternalList_AircraftFlightAirportItem();
            }

            if (model.GetType() == typeof(AircraftFlightNoFlyZoneItem))
            {
                await AircraftFlightNoFlyZoneItemTable.UpdateAsync((model as AircraftFlightNoFlyZoneItem));
                await RefreshInternalList_AircraftFlightNoFlyZoneItem();
            }

            if (model.GetType() == typeof(AircraftFlightNoFlyZoneItemPolygon))
            {
                await AircraftFlightNoFlyZoneItemPolygonTable.UpdateAsync((model as AircraftFlightNoFlyZoneItemPolygon));
                await RefreshInternalList_AircraftFlightNoFlyZoneItemPolygon();
            }

            if (model.GetType() == typeof(Battery))
            {
                await BatteryTable.UpdateAsync((model as Battery));
                await RefreshInternalList_Battery();
            }

            if (model.GetType() == typeof(BatteryCycleHistory))
            {
                await BatteryCycleHistoryTable.UpdateAsync((model as BatteryCycleHistory));
                await RefreshInternalList_BatteryCycleHistory();
            }

            if (model.GetType() == typeof(LocationSelection))
            {
                await LocationSelectionTable.UpdateAsync((model as LocationSelection));
                await RefreshInternalList_LocationSelection();
            }

            if (model.GetType() == typeof(LoginUser))
            {
                await LoginUserTable.UpdateAsync((model as LoginUser));
                await RefreshInternalList_LoginUser();
            }
        }

        /// <summary>
        /// Stamps the cached user with the local time and saves it; skipped silently when no user
        /// is cached.
        /// </summary>
        public async Task UpdateLastUsage()
        {
            LoginUser loginUser = CurrentUser();

            if (loginUser == null)
            {
                return;
            }

            loginUser.LastUsageDate = DateTime.Now;
            await UpdateAsync<LoginUser>(loginUser);
        }

        /// <summary>
        /// Counts calls for a user who has not rated the app and returns true on every sixteenth
        /// one. Example: a missing count becomes 0, then 1 after this call; from 15 the count
        /// becomes 16, which is over the limit, so it resets to 0, is saved, and true is returned.
        /// Users who have rated, or a missing user, get false with no save.
        /// </summary>
        public async Task<Boolean> UpdateRatingFuncCount()
        {
            LoginUser loginUser = CurrentUser();

            if (loginUser == null)
            {
                return false;
            }

            if (loginUser.HasRatedApp)
            {
                return false;
            }

            // A missing count starts from zero so the increment below produces 1 rather than
            // staying null.
            if (!loginUser.RatingFuncCount.HasValue)
            {
                loginUser.RatingFuncCount = 0;
            }

            // Saved on every path, so each call writes the user row and queues it for the next
            // push.
            loginUser.RatingFuncCount += 1;

            // Checked after incrementing, so the reset happens when the count reaches 16, not 15.
            if (loginUser.RatingFuncCount > 15)
            {
                loginUser.RatingFuncCount = 0;
                await UpdateAsync<LoginUser>(loginUser);
                return true;
            }

            await UpdateAsync<LoginUser>(loginUser);
            return false;
        }
        #endregion

        #region private internal methods ***
        /// <summary>
        /// Fills every missing preference with a default, resets each limit pair whose order is
        /// inverted or whose two values are both zero, and saves only when something changed.
        /// Because the null checks run first, each pair comparison below sees two values. Does
        /// nothing when no user is cached.
        /// </summary>
        private async Task EnsureLoginUserSettingsAreWithinRanges()
        {
            if (LoginUser == null)
            {
                return;
            }

            // Collects whether any preference changed, so an already valid user causes no write.
            Boolean mustUpdate = false;

            if (!LoginUser.SpeedUnit.HasValue)
            {
                LoginUser.SpeedUnit = (Int16)Enumerations.UnitEnumerations.Speed.KilometresPerHour;
                mustUpdate = true;
            }

            if (!LoginUser.AltitudeUnit.HasValue)
            {
                LoginUser.AltitudeUnit = (Int16)Enumerations.UnitEnumerations.Altitude.Metres;
                mustUpdate = true;
            }

            if (!LoginUser.VisibilityUnit.HasValue)
            {
                LoginUser.VisibilityUnit = (Int16)Enumerations.UnitEnumerations.Distance.Kilometres;
                mustUpdate = true;
            }

            if (!LoginUser.TemperatureUnit.HasValue)
            {
                LoginUser.TemperatureUnit = (Int16)Enumerations.UnitEnumerations.Temperature.Celsius;
                mustUpdate = true;
            }

            if (!LoginUser.PressureUnit.HasValue)
            {
                LoginUser.PressureUnit = (Int16)Enumerations.UnitEnumerations.Pressure.Pascal;
                mustUpdate = true;
            }

            if (!LoginUser.HonourRegulatoryMaxAltitude.HasValue)
            {
                LoginUser.HonourRegulatoryMaxAltitude = true;
                mustUpdate = true;
            }

            // Null, zero and negative altitudes are all replaced, since a ceiling of zero or below
            // would leave no room to fly.
            if (LoginUser.MaxRegulatoryAltitudeInMetres == null || LoginUser.MaxRegulatoryAltitudeInMetres <= 0)
            {
                LoginUser.MaxRegulatoryAltitudeInMetres = CommonConstants.DefaultMaxRegulatoryAltitudeInMetres;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherSafetyIndex.HasValue)
            {
                LoginUser.IgnoreWeatherSafetyIndex = false;
                mustUpdate = true;
            }

            if (!LoginUser.OverallWeatherSafetyGreenLimitPerc.HasValue)
            {
                LoginUser.OverallWeatherSafetyGreenLimitPerc = CommonConstants.DefaultOverallSafetyGreenLimitPerc;
                mustUpdate = true;
            }

            if (!LoginUser.OverallWeatherSafetyRedLimitPerc.HasValue)
            {
                LoginUser.OverallWeatherSafetyRedLimitPerc = CommonConstants.DefaultOverallSafetyRedLimitPerc;
                mustUpdate = true;
            }

            // Green must be at least red. Example: green 30 and red 50 are inverted, so both are
            // set back to the defaults; a pair where both are 0 is reset too. Each pair is
            // replaced as a whole, never just one value.
            if (LoginUser.OverallWeatherSafetyGreenLimitPerc < LoginUser.OverallWeatherSafetyRedLimitPerc || (LoginUser.OverallWeatherSafetyGreenLimitPerc == 0 && LoginUser.OverallWeatherSafetyRedLimitPerc == 0))
            {
                LoginUser.OverallWeatherSafetyGreenLimitPerc = CommonConstants.DefaultOverallSafetyGreenLimitPerc;
                LoginUser.OverallWeatherSafetyRedLimitPerc = CommonConstants.DefaultOverallSafetyRedLimitPerc;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherGustSafetyIndex.HasValue)
            {
                LoginUser.IgnoreWeatherGustSafetyIndex = true;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherGustDifferentialAmberLimitPerc.HasValue)
            {
                LoginUser.WeatherGustDifferentialAmberLimitPerc = CommonConstants.DefaultGustDifferentialAmberLimitPerc;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherGustDifferentialGreenLimitPerc.HasValue)
            {
                LoginUser.WeatherGustDifferentialGreenLimitPerc = CommonConstants.DefaultGustDifferentialGreenLimitPerc;
                mustUpdate = true;
            }

            // Here amber must be at least green; an inverted or all-zero pair is put back to both
            // defaults.
            if (LoginUser.WeatherGustDifferentialAmberLimitPerc < LoginUser.WeatherGustDifferentialGreenLimitPerc || (LoginUser.WeatherGustDifferentialAmberLimitPerc == 0 && LoginUser.WeatherGustDifferentialGreenLimitPerc == 0))
            {
                LoginUser.WeatherGustDifferentialAmberLimitPerc = CommonConstants.DefaultGustDifferentialAmberLimitPerc;
                LoginUser.WeatherGustDifferentialGreenLimitPerc = CommonConstants.DefaultGustDifferentialGreenLimitPerc;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherWindSpeedIndex.HasValue)
            {
                LoginUser.IgnoreWeatherWindSpeedIndex = false;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherWindSpeedAmberLimitKmh.HasValue)
            {
                LoginUser.WeatherWindSpeedAmberLimitKmh = CommonConstants.DefaultWindSpeedAmberLimitKmh;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherWindSpeedGreenLimitKmh.HasValue)
            {
                LoginUser.WeatherWindSpeedGreenLimitKmh = CommonConstants.DefaultWindSpeedGreenLimitKmh;
                mustUpdate = true;
            }

            // Wind speed pair keeps the same rule, amber at least green in km/h, with both values
            // reset together when broken.
            if (LoginUser.WeatherWindSpeedAmberLimitKmh < LoginUser.WeatherWindSpeedGreenLimitKmh || (LoginUser.WeatherWindSpeedAmberLimitKmh == 0 && LoginUser.WeatherWindSpeedGreenLimitKmh == 0))
            {
                LoginUser.WeatherWindSpeedAmberLimitKmh = CommonConstants.DefaultWindSpeedAmberLimitKmh;
                LoginUser.WeatherWindSpeedGreenLimitKmh = CommonConstants.DefaultWindSpeedGreenLimitKmh;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherTemperatureSafetyIndex.HasValue)
            {
                LoginUser.IgnoreWeatherTemperatureSafetyIndex = true;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherTemperatureMaximumCelsius.HasValue)
            {
                LoginUser.WeatherTemperatureMaximumCelsius = CommonConstants.DefaultMaximumFlyableTemperatureCelsius;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherTemperatureMinimumCelsius.HasValue)
            {
                LoginUser.WeatherTemperatureMinimumCelsius = CommonConstants.DefaultMinimumFlyableTemperatureCelsius;
                mustUpdate = true;
            }

            // Maximum must be at least minimum. Example: max 10 and min 20 reset both; max 0 and
            // min 0 also reset, since this check treats an all-zero range as unset.
            if (LoginUser.WeatherTemperatureMaximumCelsius < LoginUser.WeatherTemperatureMinimumCelsius || (LoginUser.WeatherTemperatureMaximumCelsius == 0 && LoginUser.WeatherTemperatureMinimumCelsius == 0))
            {
                LoginUser.WeatherTemperatureMaximumCelsius = CommonConstants.DefaultMaximumFlyableTemperatureCelsius;
                LoginUser.WeatherTemperatureMinimumCelsius = CommonConstants.DefaultMinimumFlyableTemperatureCelsius;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherDewPointSafetyIndex.HasValue)
            {
                LoginUser.IgnoreWeatherDewPointSafetyIndex = true;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherDewPointSafeDifferentialCelsius.HasValue)
            {
                LoginUser.WeatherDewPointSafeDifferentialCelsius = CommonConstants.DefaultDewPointSafeDifferentialCelsius;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherDewPointMinDifferentialCelsius.HasValue)
            {
                LoginUser.WeatherDewPointMinDifferentialCelsius = CommonConstants.DefaultDewPointMinDifferentialCelsius;
                mustUpdate = true;
            }

            // The safe dew-point differential must be at least the minimum one; otherwise both
            // return to their defaults.
            if (LoginUser.WeatherDewPointSafeDifferentialCelsius < LoginUser.WeatherDewPointMinDifferentialCelsius || (LoginUser.WeatherDewPointSafeDifferentialCelsius == 0 && LoginUser.WeatherDewPointMinDifferentialCelsius == 0))
            {
                LoginUser.WeatherDewPointSafeDifferentialCelsius = CommonConstants.DefaultDewPointSafeDifferentialCelsius;
                LoginUser.WeatherDewPointMinDifferentialCelsius = CommonConstants.DefaultDewPointMinDifferentialCelsius;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherPrecipitationSafetyIndex.HasValue)
            {
                LoginUser.IgnoreWeatherPrecipitationSafetyIndex = true;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherPrecipitationProbabilityIndex.HasValue)
            {
                LoginUser.IgnoreWeatherPrecipitationProbabilityIndex = true;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherPrecipitationProbabilityAmberLimitPerc.HasValue)
            {
                LoginUser.WeatherPrecipitationProbabilityAmberLimitPerc = CommonConstants.DefaultPrecipitationProbabilityAmberLimitPerc;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherPrecipitationProbabilityGreenLimitPerc.HasValue)
            {
                LoginUser.WeatherPrecipitationProbabilityGreenLimitPerc = CommonConstants.DefaultPrecipitationProbabilityGreenLimitPerc;
                mustUpdate = true;
            }

            // Precipitation probability keeps amber at least green, reset as a pair when inverted
            // or both zero.
            if (LoginUser.WeatherPrecipitationProbabilityAmberLimitPerc < LoginUser.WeatherPrecipitationProbabilityGreenLimitPerc || (LoginUser.WeatherPrecipitationProbabilityAmberLimitPerc == 0 && LoginUser.WeatherPrecipitationProbabilityGreenLimitPerc == 0))
            {
                LoginUser.WeatherPrecipitationProbabilityAmberLimitPerc = CommonConstants.DefaultPrecipitationProbabilityAmberLimitPerc;
                LoginUser.WeatherPrecipitationProbabilityGreenLimitPerc = CommonConstants.DefaultPrecipitationProbabilityGreenLimitPerc;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherSunSafetyIndex.HasValue)
            {
                LoginUser.IgnoreWeatherSunSafetyIndex = true;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherVisibilitySafetyIndex.HasValue)
            {
                LoginUser.IgnoreWeatherVisibilitySafetyIndex = true;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherVisibilitySafeMetres.HasValue)
            {
                LoginUser.WeatherVisibilitySafeMetres = CommonConstants.DefaultVisibilitySafeMetres;
                mustUpdate = true;
            }

            if (!LoginUser.WeatherVisibilityMinMetres.HasValue)
            {
                LoginUser.WeatherVisibilityMinMetres = CommonConstants.DefaultVisibilityMinMetres;
                mustUpdate = true;
            }

            // The safe visibility must be at least the minimum visibility, in metres; a broken
            // pair is reset as a whole.
            if (LoginUser.WeatherVisibilitySafeMetres < LoginUser.WeatherVisibilityMinMetres || (LoginUser.WeatherVisibilitySafeMetres == 0 && LoginUser.WeatherVisibilityMinMetres == 0))
            {
                LoginUser.WeatherVisibilitySafeMetres = CommonConstants.DefaultVisibilitySafeMetres;
                LoginUser.WeatherVisibilityMinMetres = CommonConstants.DefaultVisibilityMinMetres;
                mustUpdate = true;
            }

            if (!LoginUser.IgnoreWeatherUvSafetyIndex.HasValue)
            {
                LoginUser.IgnoreWeatherUvSafetyIndex = true;
                mustUpdate = true;
            }

            // The remaining flags are boolean preferences with no partner, so only a missing value
            // is defaulted.
            if (!LoginUser.DayLightHoursOnly.HasValue)
            {
                LoginUser.DayLightHoursOnly = true;
                mustUpdate = true;
            }

            if (!LoginUser.TwentyFourHourClock.HasValue)
            {
                LoginUser.TwentyFourHourClock = false;
                mustUpdate = true;
            }

            if (!LoginUser.AltitudeProfileIsAscending.HasValue)
            {
                LoginUser.AltitudeProfileIsAscending = true;
                mustUpdate = true;
            }

            if (mustUpdate)
            {
                // The save goes through _alvoroMobileClient rather than LoginUserTable, and the
                // user list is not refreshed afterwards.
                await _alvoroMobileClient.SaveAsync<LoginUser>(LoginUser);
            }
        }

        /// <summary>
        /// Loads the user first so that the settings check at the end sees the freshly read user,
        /// then loads every other table. Each refresh sends its own update message, so listeners
        /// are notified once per table during start-up.
        /// </summary>
        private async Task InitialiseInternalLists()
        {
            // Must precede EnsureLoginUserSettingsAreWithinRanges, which returns early when no
            // user has been loaded.
            await RefreshInternalList_LoginUser();
            await RefreshInternalList_Aircraft(null);
            await RefreshInternalList_AircraftFlight();
            await RefreshInternalList_AircraftFlightAirportItem();
            await RefreshInternalList_AircraftFlightNoFlyZoneItem();
            await RefreshInternalList_AircraftFlightNoFlyZoneItemPolygon();
            await RefreshInternalList_BatteryCycleHistory();
            await RefreshInternalList_Battery();
            await RefreshInternalList_LocationSelection();
            // Runs last, after all collections exist, and may save the user through the mobile
            // client.
            await EnsureLoginUserSettingsAreWithinRanges();
        }

        /// <summary>
        /// Airport items are kept sorted by Description; the message carries an empty payload.
        /// </summary>
        private async Task RefreshInternalList_AircraftFlightAirportItem()
        {
            AircraftFlightAirportItemList = await AircraftFlightAirportItemTable.OrderBy(x => x.Description).ToCollectionAsync();
            _messageManager.Send("AircraftFlightAirportItemUpdated", "AircraftFlightAirportItemUpdated", "");
        }

        private async Task RefreshInternalList_AircraftFlightNoFlyZoneItem()
        {
            AircraftFlightNoFlyZoneItemList = await AircraftFlightNoFlyZoneItemTable.OrderBy(x => x.Description).ToCollectionAsync();
            _messageManager.Send("AircraftFlightNoFlyZoneItemUpdated", "AircraftFlightNoFlyZoneItemUpdated", "");
        }

        private async Task RefreshInternalList_AircraftFlightNoFlyZoneItemPolygon()
        {
            // Polygon points are ordered by SequenceNumber rather than by description, keeping the
            // points of a shape in their stored sequence.
            AircraftFlightNoFlyZoneItemPolygonList = await AircraftFlightNoFlyZoneItemPolygonTable.OrderBy(x => x.SequenceNumber).ToCollectionAsync();
            _messageManager.Send("AircraftFlightNoFlyZoneItemPolygonUpdated", "AircraftFlightNoFlyZoneItemPolygonUpdated", "");
        }

        private async Task RefreshInternalList_Battery()
        {
            BatteryList = await BatteryTable.OrderBy(x => x.Description).ToCollectionAsync();
            _messageManager.Send("BatteryUpdated", "BatteryUpdated", "");
        }

        private async Task RefreshInternalList_BatteryCycleHistory()
        {
            // Cycle history is kept newest voltage reading first, which FetchBatteryCycles passes
            // on unchanged.
            BatteryCycleHistoryList = await BatteryCycleHistoryTable.OrderByDescending(x => x.VoltageDate).ToCollectionAsync();
            _messageManager.Send("BatteryCycleHistoryUpdated", "BatteryCycleHistoryUpdated", "");
        }

        private async Task RefreshInternalList_LocationSelection()
        {
            LocationSelectionList = await LocationSelectionTable.OrderBy(x => x.Description).ToCollectionAsync();
            _messageManager.Send("LocationSelectionUpdated", "LocationSelectionUpdated", "");
        }

        /// <summary>
        /// Reads every row of the user table and keeps only the first one.
        /// </summary>
        private async Task RefreshInternalList_LoginUser()
        {
            var loginUsers = await LoginUserTable.ToCollectionAsync();
            // An empty table sets the cached user to null, which makes CheckLicense report 1 and
            // the user update methods do nothing.
            LoginUser = loginUsers.FirstOrDefault();

            // The update message is sent only when a user exists, with the user's id as payload;
            // an empty table sends no message.
            if (LoginUser != null)
            {
                _messageManager.Send("LoginUserUpdated", "LoginUserUpdated", LoginUser.Id);
            }
        }
        #endregion
    }
}
