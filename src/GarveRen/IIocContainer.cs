/*
 * Exposes the app's shared services as one property per interface, drawing types from both
 * Alvoro.Interfaces and GarveRen.Interfaces, so consumers reach managers and helpers through a
 * single object. Of its nineteen properties, only AlvoroMobileClient has a setter, and the rest
 * can be read but not replaced through this interface.
 */
using Alvoro.Interfaces;
using GarveRen.Interfaces;

namespace GarveRen
{
    /// <summary>
    /// Interface IIocContainer
    /// </summary>
    public interface IIocContainer
    {
        IAppContextManager AppContextManager
        {
            get;
        }

        IApplicationManager ApplicationManager
        {
            get;
        }

        /// <summary>
        /// The setter lets the mobile client be assigned after the container exists, unlike every
        /// other service here, so readers of this property may see its value change over time.
        /// </summary>
        IAlvoroMobileClient AlvoroMobileClient
        {
            get; set;
        }

        IClientSyncManager ClientSyncManager
        {
            get;
        }

        ICommunicationsManager CommunicationsManager
        {
            get;
        }

        IDatabaseManager DatabaseManager
        {
            get;
        }

        IFileManager FileManager
        {
            get;
        }

        IFlightHelper FlightHelper
        {
            get;
        }

        IGpsManager GpsManager
        {
            get;
        }

        ILegalLocationManager LegalLocationManager
        {
            get;
        }

        ILockManager LockManager
        {
            get;
        }

        IMessageManager MessageManager
        {
            get;
        }

        INetworkManager NetworkManager
        {
            get;
        }

        IOperationHelper OperationHelper
        {
            get;
        }

        IPhotoManager PhotoManager
        {
            get;
        }

        IPhotoSyncManager PhotoSyncManager
        {
            get;
        }

        IShareManager ShareManager
        {
            get; 
        }

        IToastManager ToastManager
        {
            get;
        }

        IWeatherManager WeatherManager
        {
            get;
        }
    }
}
