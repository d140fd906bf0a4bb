/*
 * Builds the battery list for the browse page. Each database battery becomes a list item enriched
 * with its cycle count and the voltage of its most recent cycle record, and that voltage drives
 * its image and background color. The items are then filtered by the view model's chemistry and
 * active/retired switches, given a picture, stored as MasterList, and summarized in a caption with
 * the count.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.ViewModels;

namespace Alvoro.Helpers
{
    public class BatteryBrowseViewModelHelper : IBatteryBrowseViewModelHelper
    {
        /// <summary>
        /// Source of the filter switches and target of MasterList and FilterDescription; database
        /// and photo access go through its IocContainer.
        /// </summary>
        private readonly BatteryBrowseViewModel _model;

        public BatteryBrowseViewModelHelper(BatteryBrowseViewModel model)
        {
            _model = model;
        }

        public void Load()
        {
            // On load - the battery List Page gets its information from the local sqlite database.
            IEnumerable<BatteryListItem> dbBatteryList = FetchBatteries(_model.IocContainer.DatabaseManager.Fetch_BatteryList());

            ObservableCollection<BatteryListItem> batteryList = new ObservableCollection<BatteryListItem>();

            foreach (BatteryListItem battery in dbBatteryList)
            {
                // Types 1 to 4 are gated by the Nicad, NiMH, Lipo and Life switches in turn, and
                // any other value is gated by the Graphene switch. A continue inside the switch
                // skips the battery, while break moves on to the status checks.
                switch (battery.BatteryType)
                {
                    case 1:
                        if (!_model.FilterIncludeNicad)
                        {
                            continue;
                        }

                        break;
                    case 2:
                        if (!_model.FilterIncludeNiMH)
                        {
                            continue;
                        }

                        break;
                    case 3:
                        if (!_model.FilterIncludeLipo)
                        {
                            continue;
                        }

                        break;
                    case 4:
                        if (!_model.FilterIncludeLife)
                        {
                            continue;
                        }

                        break;
                    default:
                        if (!_model.FilterIncludeGraphene)
                        {
                            continue;
                        }

                        break;
                }

                // Status is checked after chemistry, so a battery is listed only when both its
                // type switch and its active or retired switch are on.
                if (battery.IsRetired && !_model.FilterIncludeRetiredBatteries)
                {
                    continue;
                }

                if (!battery.IsRetired && !_model.FilterIncludeActiveBatteries)
                {
                    continue;
                }

                batteryList.Add(battery);
            }

            foreach (BatteryListItem batteryItem in batteryList)
            {
                // Every listed battery passes the same battery.png name along with its own photo
                // guid.
                batteryItem.Picture = _model.IocContainer.PhotoSyncManager.LoadPictureFromDevice(batteryItem.PhotoGuid, "battery.png");
            }

            // Must be set before SetFilterDescription so that the caption count reflects the
            // filtered list.
            _model.MasterList = batteryList;

            SetFilterDescription();
        }

        public void SetFilterDescription()
        {
            // The caption text is fixed here rather than taken from app context. UNKNOWN remains
            // when neither status switch is on, and the count is appended only when MasterList is
            // not null.
            string description = "UNKNOWN";
            if (_model.FilterIncludeActiveBatteries && _model.FilterIncludeRetiredBatteries)
            {
                description = "ALL BATTERIES";
            }
            else if (_model.FilterIncludeActiveBatteries)
            {
                description = "ACTIVE BATTERIES";
            }
            else if (_model.FilterIncludeRetiredBatteries)
            {
                description = "RETIRED BATTERIES";
            }

            if (_model.MasterList != null)
            {
                _model.FilterDescription = description + " (" + _model.MasterList.Count + ")";
            }
            else
            {
                _model.FilterDescription = description;
            }
        }

        private IEnumerable<BatteryListItem> FetchBatteries(IEnumerable<Battery> dbBattery)
        {
            ObservableCollection<BatteryListItem> batteryList = new ObservableCollection<BatteryListItem>();

            foreach (Battery battery in dbBattery)
            {
                // Voltage stays 0 when the battery has no cycle history, and that 0 is what the
                // image and color helpers then receive.
                decimal voltage = 0;

                // Sorting by VoltageDate and taking the last element picks the newest reading.
                // OrderBy is stable, so among equal dates the record latest in source order wins.
                BatteryCycleHistory BatteryCycleHistory = _model.IocContainer.DatabaseManager.Fetch_BatteryCycleHistoryList()
                    .Where(x => x.BatteryId == battery.Id).OrderBy(x => x.VoltageDate).LastOrDefault();

                if (BatteryCycleHistory != null)
                {
                    voltage = BatteryCycleHistory.Voltage;
                }

                // Cycles is the number of history rows for this battery, counted from another
                // fetch of the full history list.
                BatteryListItem batteryListItem = new BatteryListItem
                {
                    Description = battery.Description,
                    Id = battery.Id,
                    IsActive = battery.IsActive,
                    IsDeletedByUser = battery.IsDeletedByUser,
                    IsRetired = battery.IsRetired,
                    LandNowTimer = battery.LandNowTimer,
                    Manufacturer = battery.Manufacturer,
                    OwnerId = battery.OwnerId,
                    PhotoGuid = battery.PhotoGuid,
                    WarningTimer = battery.WarningTimer,
                    BatteryType = battery.BatteryType,
                    Cells = battery.Cells,
                    Capacity = battery.Capacity,
                    Cycles = _model.IocContainer.DatabaseManager.Fetch_BatteryCycleHistoryList().Count(x => x.BatteryId == battery.Id),
                    BatteryImage = BatteryHelper.GetBatteryImage(voltage, battery.MinVoltage, battery.MaxVoltage),
                };

                // Retired batteries are always Gray; for the others, the color comes from the
                // latest voltage measured against the battery's minimum and maximum.
                batteryListItem.ItemBackGroundColor = battery.IsRetired ? "Gray" : BatteryHelper.GetVoltageColor(
                        voltage,
                        battery.MinVoltage,
                        battery.MaxVoltage);
                batteryList.Add(batteryListItem);
            }

            return batteryList;
        }
    }
}
