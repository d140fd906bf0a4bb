using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.Core;
using Alvoro.Enumerations;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.Validators;
using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Edits one aircraft, new or stored, and lists its logbook for a date range. A stored aircraft
    /// is edited in place in the local cache; Cancel reloads the cache to drop unsaved changes.
    /// </summary>
    public class EditAircraftViewModel : ViewModelBase
    {
        #region Private variables

        private ObservableCollection<AircraftFlightListItem> _aircraftLogbook;
        private long _averageDuration;
        private byte[] _picture;
        private long _totalDuration;

        #endregion

        #region Constructor

        public EditAircraftViewModel(IIocContainer iocContainer, string recordId) : base(iocContainer)
        {
            RecordId = recordId;
            Model = string.IsNullOrEmpty(recordId) ? null : IocContainer.DatabaseManager.FetchAircraft(recordId);
            if (Model == null)
            {
                Model = new Aircraft
                {
                    OwnerId = CurrentUser?.Id,
                    WingType = IocContainer.AppContextManager.DefaultWingType()
                };
            }

            LoadPicture();
            IocContainer.MessageManager.Subscribe<string>(this, "AircraftFlightUpdated", (sender, args) => LoadLogbook());
            SetFilter(0, DateTime.Now.AddYears(-100), DateTime.Now.AddYears(100));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The aircraft's flights within the filter's dates, newest first.
        /// </summary>
        public ObservableCollection<AircraftFlightListItem> AircraftLogbook
        {
            get => _aircraftLogbook;
            set
            {
                if (value == _aircraftLogbook) return;
                _aircraftLogbook = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The application type's name.
        /// </summary>
        public string ApplicationDescription => AircraftHelper.ApplicationDescription(Model.ApplicationType);

        /// <summary>
        /// Mean flight duration in seconds over the logbook shown.
        /// </summary>
        public long AverageDuration
        {
            get => _averageDuration;
            set
            {
                if (value == _averageDuration) return;
                _averageDuration = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The engine type's name.
        /// </summary>
        public string EngineTypeDescription => AircraftHelper.EngineTypeDescription(Model.EngineType);

        /// <summary>
        /// The date range dialog's choice: 0 all time, 1 last 24 hours, 2 last week, 3 last month,
        /// 4 last year, 5 custom.
        /// </summary>
        public short FilterType { get; private set; }

        /// <summary>
        /// The aircraft being edited.
        /// </summary>
        public Aircraft Model { get; }

        /// <summary>
        /// The operation type's name.
        /// </summary>
        public string OperationDescription => IocContainer.OperationHelper.OperationTypeDescription(Model.OperationType);

        /// <summary>
        /// The aircraft's photo, or the picture for its wing type.
        /// </summary>
        public byte[] Picture
        {
            get => _picture;
            set
            {
                if (value == _picture) return;
                _picture = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The stored aircraft's id; empty until a new aircraft is saved.
        /// </summary>
        public string RecordId { get; private set; }

        /// <summary>
        /// First day of the logbook filter.
        /// </summary>
        public DateTime StartDate { get; private set; }

        /// <summary>
        /// Last day of the logbook filter.
        /// </summary>
        public DateTime StopDate { get; private set; }

        /// <summary>
        /// Total flight duration in seconds over the logbook shown.
        /// </summary>
        public long TotalDuration
        {
            get => _totalDuration;
            set
            {
                if (value == _totalDuration) return;
                _totalDuration = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The wing type's name.
        /// </summary>
        public string WingTypeDescription => AircraftHelper.WingTypeDescription(Model.WingType);

        #endregion

        #region Methods

        /// <summary>
        /// Drops unsaved changes by reloading the stored aircraft into the cache.
        /// </summary>
        public async Task Cancel()
        {
            if (!string.IsNullOrEmpty(RecordId))
            {
                await IocContainer.DatabaseManager.RefreshInternalList_Aircraft(RecordId);
            }
        }

        /// <summary>
        /// Takes or picks the aircraft's photo; returns a message for the user, or empty.
        /// </summary>
        public Task<string> GetPhotoAsync(PhotoEnumerations.PhotoSource photoSource)
        {
            return PhotoHelper.GetPhotoAsync(IocContainer, photoSource, DefaultImage(), guid =>
            {
                Model.PhotoGuid = guid;
                LoadPicture();
            });
        }

        /// <summary>
        /// Validates, then inserts a new aircraft or updates a stored one through the mobile client.
        /// </summary>
        public async Task<Notification> Save()
        {
            var result = new Notification();
            await Validate(result);
            if (!result.IsValid())
            {
                return result;
            }

            result = await InsertOrSave(Model, string.IsNullOrEmpty(Model.Id));
            RecordId = Model.Id;
            return result;
        }

        /// <summary>
        /// Sets the application type picked by name.
        /// </summary>
        public void SetApplication(string selection)
        {
            Model.ApplicationType = AircraftHelper.ApplicationTypes[selection];
            NotifyPropertyChanged(nameof(ApplicationDescription));
        }

        /// <summary>
        /// Sets the engine type picked by name.
        /// </summary>
        public void SetEngineType(string selection)
        {
            Model.EngineType = AircraftHelper.EngineTypes[selection];
            NotifyPropertyChanged(nameof(EngineTypeDescription));
        }

        /// <summary>
        /// Sets the logbook's date range and reloads it.
        /// </summary>
        public void SetFilter(short filterType, DateTime startDate, DateTime stopDate)
        {
            FilterType = filterType;
            StartDate = startDate;
            StopDate = stopDate;
            LoadLogbook();
        }

        /// <summary>
        /// Sets the flying weight.
        /// </summary>
        public void SetFlyingWeight(long flyingWeight)
        {
            Model.FlyingWeight = flyingWeight;
        }

        /// <summary>
        /// Sets the manufacturer and model.
        /// </summary>
        public void SetManufacturerAndModel(string manufacturer, string model)
        {
            Model.Manufacturer = manufacturer;
            Model.Model = model;
        }

        /// <summary>
        /// Sets the operation type picked by name.
        /// </summary>
        public void SetOperation(string selection)
        {
            Model.OperationType = IocContainer.OperationHelper.OperationTypes()[selection];
            NotifyPropertyChanged(nameof(OperationDescription));
        }

        /// <summary>
        /// Sets the serial number, registration and unique identifier.
        /// </summary>
        public void SetRegistration(string airframeSerialNumber, string registrationNumber, string uniqueIdentifier)
        {
            Model.AirframeSerialNumber = airframeSerialNumber;
            Model.RegistrationNumber = registrationNumber;
            Model.UniqueIdentifier = uniqueIdentifier;
        }

        /// <summary>
        /// Sets the wing type picked by name; the default picture follows it.
        /// </summary>
        public void SetWingType(string selection)
        {
            Model.WingType = AircraftHelper.WingTypes[selection];
            NotifyPropertyChanged(nameof(WingTypeDescription));
            LoadPicture();
        }

        /// <summary>
        /// Adds the first rule the aircraft breaks, if any, to result.
        /// </summary>
        public Task Validate(Notification result)
        {
            var error = new AircraftValidator(Model.OwnerId, Model.Description ?? string.Empty, Model.EngineSerialNumber, Model.AirframeSerialNumber,
                Model.RegistrationNumber, Model.UniqueIdentifier, Model.Manufacturer, Model.Model).Validate();
            if (!string.IsNullOrEmpty(error))
            {
                result.Add(new NotificationItem { Message = error });
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops listening for logbook changes.
        /// </summary>
        public override void ReleaseUnmanagedResources()
        {
            base.ReleaseUnmanagedResources();
            IocContainer.MessageManager.Unsubscribe<string>(this, "AircraftFlightUpdated");
        }

        private string DefaultImage()
        {
            return Model.WingType == 1 ? "drone.png" : Model.WingType == 2 ? "helicopter.png" : "aircraft.png";
        }

        private void LoadLogbook()
        {
            var flights = string.IsNullOrEmpty(RecordId)
                ? Enumerable.Empty<AircraftFlight>()
                : IocContainer.DatabaseManager.FetchAircraftLogbook(RecordId)
                    .Where(x => !x.IsDeletedByUser && x.StartTime.Date >= StartDate.Date && x.StartTime.Date <= StopDate.Date);
            var logbook = new ObservableCollection<AircraftFlightListItem>();
            foreach (var flight in flights.OrderByDescending(x => x.StartTime))
            {
                var item = new AircraftFlightListItem();
                flight.CopyProperties(item);
                logbook.Add(item);
            }

            AircraftLogbook = logbook;
            TotalDuration = logbook.Sum(x => x.HobbsMeter);
            AverageDuration = logbook.Count == 0 ? 0 : TotalDuration / logbook.Count;
        }

        private void LoadPicture()
        {
            Picture = IocContainer.PhotoSyncManager.LoadPictureFromDevice(Model.PhotoGuid, DefaultImage());
        }

        #endregion
    }
}
