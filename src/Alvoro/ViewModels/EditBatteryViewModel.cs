using System;
using System.Collections.ObjectModel;
using System.Globalization;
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
    /// Edits one battery, new or stored, and its voltage readings (cycles). A stored battery is
    /// edited in place in the local cache; Cancel reloads the cache to drop unsaved changes.
    /// </summary>
    public class EditBatteryViewModel : ViewModelBase
    {
        #region Private variables

        private ObservableCollection<BatteryCycleListItem> _batteryCycles;
        private decimal _currentVoltage;
        private byte[] _picture;

        #endregion

        #region Constructor

        public EditBatteryViewModel(IIocContainer iocContainer, string recordId) : base(iocContainer)
        {
            Model = string.IsNullOrEmpty(recordId) ? null : IocContainer.DatabaseManager.FetchBattery(recordId);
            if (Model == null)
            {
                Model = new Battery { OwnerId = CurrentUser?.Id };
            }

            LoadPicture();
            LogbookStartDate = CyclesStartDate = DateTime.Now.AddYears(-100);
            LogbookStopDate = CyclesStopDate = DateTime.Now.AddYears(100);
            LoadCycles();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The readings within the cycle filter's dates, oldest first, each marked as a charge or a
        /// discharge against the reading before it.
        /// </summary>
        public ObservableCollection<BatteryCycleListItem> BatteryCycles
        {
            get => _batteryCycles;
            set
            {
                if (value == _batteryCycles) return;
                _batteryCycles = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The charge icon for the current voltage.
        /// </summary>
        public string BatteryImage => BatteryHelper.GetBatteryImage(CurrentVoltage, Model.MinVoltage, Model.MaxVoltage);

        /// <summary>
        /// The battery type's name.
        /// </summary>
        public string BatteryTypeDescription => BatteryHelper.BatteryTypeDescription(Model.BatteryType);

        /// <summary>
        /// The latest reading's voltage; 0 when there is none.
        /// </summary>
        public decimal CurrentVoltage
        {
            get => _currentVoltage;
            set
            {
                if (value == _currentVoltage) return;
                _currentVoltage = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(BatteryImage));
            }
        }

        /// <summary>
        /// First day of the cycle filter.
        /// </summary>
        public DateTime CyclesStartDate { get; private set; }

        /// <summary>
        /// Last day of the cycle filter.
        /// </summary>
        public DateTime CyclesStopDate { get; private set; }

        /// <summary>
        /// True until the battery has been stored.
        /// </summary>
        public bool IsNewModel => string.IsNullOrEmpty(Model.Id);

        /// <summary>
        /// First day of the logbook filter.
        /// </summary>
        public DateTime LogbookStartDate { get; private set; }

        /// <summary>
        /// Last day of the logbook filter.
        /// </summary>
        public DateTime LogbookStopDate { get; private set; }

        /// <summary>
        /// The battery being edited.
        /// </summary>
        public Battery Model { get; }

        /// <summary>
        /// The battery's photo, or the battery picture.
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

        #endregion

        #region Methods

        /// <summary>
        /// Drops unsaved changes by reloading the stored batteries into the cache.
        /// </summary>
        public async Task Cancel()
        {
            if (!IsNewModel)
            {
                await IocContainer.DatabaseManager.RefreshInternalList_Batteries(Model.Id);
            }
        }

        /// <summary>
        /// Deletes the reading with this id.
        /// </summary>
        public async Task DeleteVoltage(string id)
        {
            var cycle = IocContainer.DatabaseManager.FetchBatteryCycleHistory(id);
            if (cycle == null) return;

            await IocContainer.AlvoroMobileClient.DeleteAsync(cycle);
            LoadCycles();
        }

        /// <summary>
        /// Takes or picks the battery's photo; returns a message for the user, or empty.
        /// </summary>
        public Task<string> GetPhotoAsync(PhotoEnumerations.PhotoSource photoSource)
        {
            return PhotoHelper.GetPhotoAsync(IocContainer, photoSource, "battery.png", guid =>
            {
                Model.PhotoGuid = guid;
                LoadPicture();
            });
        }

        /// <summary>
        /// Validates, then inserts a new battery or updates a stored one through the mobile client.
        /// </summary>
        public async Task<Notification> Save()
        {
            var result = new Notification();
            await Validate(result);
            if (!result.IsValid())
            {
                return result;
            }

            return await InsertOrSave(Model, IsNewModel);
        }

        /// <summary>
        /// Changes the date and voltage of the reading with this id.
        /// </summary>
        public async Task SaveEditedVoltage(string id, DateTime voltageTimeStamp, decimal voltage)
        {
            var cycle = IocContainer.DatabaseManager.FetchBatteryCycleHistory(id);
            if (cycle == null) return;

            cycle.VoltageDate = voltageTimeStamp;
            cycle.Voltage = voltage;
            await IocContainer.AlvoroMobileClient.SaveAsync(cycle);
            LoadCycles();
        }

        /// <summary>
        /// Sets the type and, from it and the cell count, the voltage limits.
        /// </summary>
        public void SetBatteryType(string selection)
        {
            Model.BatteryType = BatteryHelper.BatteryTypes[selection];
            BatteryHelper.GetMaxMinVoltageBasedOnType(Model.BatteryType, Model.Cells, out var maxVoltage, out var minVoltage);
            Model.MaxVoltage = maxVoltage;
            Model.MinVoltage = minVoltage;
            NotifyPropertyChanged(nameof(BatteryTypeDescription));
            LoadCycles();
        }

        /// <summary>
        /// Sets the cells, capacity, voltage limits and rates together.
        /// </summary>
        public void SetCapacityAndRatesData(short cells, int capacity, decimal maxVoltage, decimal minVoltage, int maxChargeRate, int maxDischargeRate)
        {
            Model.Cells = cells;
            Model.Capacity = capacity;
            Model.MaxVoltage = maxVoltage;
            Model.MinVoltage = minVoltage;
            Model.MaxChargeRate = maxChargeRate;
            Model.MaxDischargeRate = maxDischargeRate;
            LoadCycles();
        }

        /// <summary>
        /// Records a new reading for the battery.
        /// </summary>
        public async Task SetCurrentVoltage(DateTime voltageTimeStamp, decimal voltage)
        {
            await IocContainer.AlvoroMobileClient.InsertAsync(new BatteryCycleHistory
            {
                BatteryId = Model.Id,
                OwnerId = Model.OwnerId,
                Voltage = voltage,
                VoltageDate = voltageTimeStamp
            });
            LoadCycles();
        }

        /// <summary>
        /// Sets the cycle list's date range and reloads it.
        /// </summary>
        public void SetCycleFilter(short filterType, DateTime startDate, DateTime stopDate)
        {
            CyclesStartDate = startDate;
            CyclesStopDate = stopDate;
            LoadCycles();
        }

        /// <summary>
        /// Keeps the logbook's date range, which the logbook filter dialog opens with.
        /// </summary>
        public void SetFilter(short filterType, DateTime startDate, DateTime stopDate)
        {
            LogbookStartDate = startDate;
            LogbookStopDate = stopDate;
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
            Model.BatteryModel = model;
        }

        /// <summary>
        /// Adds the first rule the battery breaks, if any, to result.
        /// </summary>
        public Task Validate(Notification result)
        {
            var error = new BatteryValidator(Model.OwnerId, Model.Description ?? string.Empty, Model.Manufacturer, Model.BatteryModel,
                Model.Cells, Model.Capacity, Model.MaxChargeRate, Model.MaxDischargeRate).Validate();
            if (!string.IsNullOrEmpty(error))
            {
                result.Add(new NotificationItem { Message = error });
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Rebuilds the cycle rows from all of the battery's readings, so the first reading in the
        /// range is still compared with the one before it.
        /// </summary>
        private void LoadCycles()
        {
            var readings = IsNewModel
                ? Enumerable.Empty<BatteryCycleHistory>()
                : IocContainer.DatabaseManager.FetchBatteryCycles(Model.Id).OrderBy(x => x.VoltageDate);
            var cycles = new ObservableCollection<BatteryCycleListItem>();
            var previousVoltage = Model.MinVoltage;
            decimal currentVoltage = 0;
            foreach (var reading in readings)
            {
                if (reading.VoltageDate.Date >= CyclesStartDate.Date && reading.VoltageDate.Date <= CyclesStopDate.Date)
                {
                    cycles.Add(new BatteryCycleListItem
                    {
                        Id = reading.Id,
                        BatteryId = reading.BatteryId,
                        OwnerId = reading.OwnerId,
                        Voltage = reading.Voltage,
                        VoltageDate = reading.VoltageDate,
                        BatteryImage = BatteryHelper.GetBatteryImage(reading.Voltage, Model.MinVoltage, Model.MaxVoltage),
                        ChargeDescription = reading.Voltage > previousVoltage ? " CHARGED " : reading.Voltage < previousVoltage ? " DISCHARGED " : " UNCHANGED ",
                        VoltageColor = BatteryHelper.GetVoltageColor(reading.Voltage, Model.MinVoltage, Model.MaxVoltage),
                        VoltageDateDescription = reading.VoltageDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                        VoltageDescription = reading.Voltage.ToString("0.00", CultureInfo.InvariantCulture) + " V"
                    });
                }

                previousVoltage = currentVoltage = reading.Voltage;
            }

            BatteryCycles = cycles;
            CurrentVoltage = currentVoltage;
            NotifyPropertyChanged(nameof(BatteryImage));
        }

        private void LoadPicture()
        {
            Picture = IocContainer.PhotoSyncManager.LoadPictureFromDevice(Model.PhotoGuid, "battery.png");
        }

        #endregion
    }
}
