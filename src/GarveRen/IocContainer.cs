using System;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.Managers;
using Alvoro.MobileService;
using GarveRen.Interfaces;
using GarveRen.Managers;
using Xamarin.Forms;

namespace GarveRen
{
    /// <summary>
    /// Creates the app's managers and helpers once and joins them. The platform pieces are the
    /// DependencyService ones, so both routes give the same instance.
    /// </summary>
    public class IocContainer : IIocContainer
    {
        #region ctor

        /// <summary>
        /// Builds every manager and starts the background push of local changes.
        /// </summary>
        public IocContainer()
        {
            AppContextManager = DependencyService.Get<IAppContextManager>();
            ApplicationManager = DependencyService.Get<IApplicationManager>();
            FileManager = DependencyService.Get<IFileManager>();
            PhotoManager = DependencyService.Get<IPhotoManager>();
            ShareManager = DependencyService.Get<IShareManager>();
            ToastManager = DependencyService.Get<IToastManager>();

            LockManager = new LockManager();
            MessageManager = new MessageManager();
            NetworkManager = new NetworkManager();
            GpsManager = new GpsManager();
            OperationHelper = new OperationHelper();
            FlightHelper = new FlightHelper(OperationHelper);

            AlvoroMobileClient = new AlvoroMobileClient(this);
            DatabaseManager = new DatabaseManager(AlvoroMobileClient, MessageManager, FileManager);
            ClientSyncManager = new ClientSyncManager(NetworkManager, LockManager, DatabaseManager);
            LegalLocationManager = new LegalLocationManager(DatabaseManager, NetworkManager);
            CommunicationsManager = new CommunicationsManager(DatabaseManager, NetworkManager);
            var cloudBlobManager = new CloudBlobManager(Environment.GetEnvironmentVariable("GARVEREN_BLOB_SAS") ?? ClientConstants.CloudBlobSas, NetworkManager);
            PhotoSyncManager = new PhotoSyncManager(PhotoManager, FileManager, cloudBlobManager, MessageManager);
            WeatherManager = new WeatherManager(FileManager, GpsManager, NetworkManager, DatabaseManager);

            // The push runs off the main thread: a save there waits for a running push, which must not need that thread.
            Device.StartTimer(TimeSpan.FromSeconds(ClientConstants.BackgroundSyncIntervalSeconds), () =>
            {
                Task.Run(() => AlvoroMobileClient.PushToCloud());
                return true;
            });
        }

        #endregion

        #region IIocContainer

        /// <summary>
        /// What this app is: names, texts and codes.
        /// </summary>
        public IAppContextManager AppContextManager { get; }

        /// <summary>
        /// Version and closing of the app.
        /// </summary>
        public IApplicationManager ApplicationManager { get; }

        /// <summary>
        /// The client that reads, writes and synchronises the local store.
        /// </summary>
        public IAlvoroMobileClient AlvoroMobileClient { get; set; }

        /// <summary>
        /// Pulls each table from the service.
        /// </summary>
        public IClientSyncManager ClientSyncManager { get; }

        /// <summary>
        /// Live flight reports to the service.
        /// </summary>
        public ICommunicationsManager CommunicationsManager { get; }

        /// <summary>
        /// The local store and the service client.
        /// </summary>
        public IDatabaseManager DatabaseManager { get; }

        /// <summary>
        /// The app's files.
        /// </summary>
        public IFileManager FileManager { get; }

        /// <summary>
        /// Flight operation texts.
        /// </summary>
        public IFlightHelper FlightHelper { get; }

        /// <summary>
        /// The device position.
        /// </summary>
        public IGpsManager GpsManager { get; }

        /// <summary>
        /// Checks where flying is allowed.
        /// </summary>
        public ILegalLocationManager LegalLocationManager { get; }

        /// <summary>
        /// The local storage lock and the sync flags.
        /// </summary>
        public ILockManager LockManager { get; }

        /// <summary>
        /// Messages between parts of the app.
        /// </summary>
        public IMessageManager MessageManager { get; }

        /// <summary>
        /// Network availability.
        /// </summary>
        public INetworkManager NetworkManager { get; }

        /// <summary>
        /// Flight operation types.
        /// </summary>
        public IOperationHelper OperationHelper { get; }

        /// <summary>
        /// Photos on the device.
        /// </summary>
        public IPhotoManager PhotoManager { get; }

        /// <summary>
        /// Photos to and from the cloud.
        /// </summary>
        public IPhotoSyncManager PhotoSyncManager { get; }

        /// <summary>
        /// Sharing a screenshot.
        /// </summary>
        public IShareManager ShareManager { get; }

        /// <summary>
        /// Brief messages.
        /// </summary>
        public IToastManager ToastManager { get; }

        /// <summary>
        /// The forecast for the device position.
        /// </summary>
        public IWeatherManager WeatherManager { get; }

        #endregion
    }
}
