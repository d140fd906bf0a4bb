/*
 * Drives the aircraft and battery edit view models against a signed-in container and checks what
 * reaches the local store and its queue of pending operations. Each test builds records through
 * the two private helpers, which fill a new record, validate it and save it, and return both
 * notifications and the id. The pending-operation count is read before an action and compared
 * after, so each save or voltage change must queue exactly one operation. The battery tests then
 * record voltage readings and feed the resulting cycle rows into the analytics dialog view models.
 */
using System;
using System.Linq;
using Alvoro.Core;
using Alvoro.Models;
using Alvoro.ViewModels;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// Aircraft and batteries kept, retired and measured, through the view models as EditAircraft and EditBattery
    /// call them, on the app's own container and local store. (The voltage and date range dialogs' own refusals are
    /// in DialogRulesTests.)
    /// </summary>
    [Collection("Cloud service")]
    public class AircraftBatteryViewModelTests : AppDriver
    {
        /// <summary>
        /// Fixed base time, so the reading dates and the per-week figures do not depend on when the
        /// tests run.
        /// </summary>
        private static readonly DateTime Day0 = new DateTime(2024, 1, 1, 10, 0, 0);
        private readonly IIocContainer _ioc;

        public AircraftBatteryViewModelTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own container. The
            // invalid-input cases expect the store to hold no aircraft or battery at this point.
            _ioc = StartSignedIn();
        }

        /// <summary>
        /// The cells value only matters for batteries. Aircraft rows pass 0, and the expected
        /// message decides which branch is checked.
        /// </summary>
        [Theory]
        [InlineData("aircraft", "Ma", 0, "Description Not long enough")]
        [InlineData("aircraft", "Mavic 3", 0, "")]
        [InlineData("battery", "Pack A", 0, "Cells must be at least 1")]
        [InlineData("battery", "Pack A", 3, "")]
        public void NewRecordIsStoredWithAnIdAndQueuedOnlyWhenValid(string kind, string description, int cells, string error)
        {
            // Counts are compared with this snapshot rather than with absolute numbers, because
            // signing in may already have queued operations.
            var pending = _ioc.DatabaseManager.PendingOperations();

            // The cast is needed because InlineData supplies an int.
            var (validation, saved, id) = kind == "aircraft" ? SaveNewAircraft(description) : SaveNewBattery(description, (short)cells);

            // Validate and Save must each report the same text on their own. An empty string means
            // the notification holds no error.
            Assert.Equal(error, validation.ToString());
            Assert.Equal(error, saved.ToString());
            if (error != "")
            {
                // A refused save leaves the record without an id. It also queues nothing and
                // stores neither kind of record.
                Assert.Null(id);
                Assert.Equal(pending, _ioc.DatabaseManager.PendingOperations());
                Assert.Empty(_ioc.DatabaseManager.Fetch_AircraftList());
                Assert.Empty(_ioc.DatabaseManager.Fetch_BatteryList());
                return;
            }

            Assert.False(string.IsNullOrEmpty(id));
            // A valid new record adds exactly one pending operation.
            Assert.Equal(pending + 1, _ioc.DatabaseManager.PendingOperations());
            Assert.Equal(description, kind == "aircraft" ? Stored<Aircraft>().Single(x => x.Id == id).Description : Stored<Battery>().Single(x => x.Id == id).Description);
        }

        [Theory]
        [InlineData("aircraft")]
        [InlineData("battery")]
        public void RetireFlipsIsRetiredAndIsSaved(string kind)
        {
            if (kind == "aircraft")
            {
                var model = new EditAircraftViewModel(_ioc, SaveNewAircraft("Mavic 3").Id);
                // The flag is toggled rather than set, so expecting true afterwards also requires
                // a new record to start unretired.
                model.Model.IsRetired = !model.Model.IsRetired;
                Assert.True(Run(model.Save()).IsValid());
                Assert.True(Stored<Aircraft>().Single(x => x.Id == model.RecordId).IsRetired);
            }
            else
            {
                var model = new EditBatteryViewModel(_ioc, SaveNewBattery("Pack A", 3).Id);
                model.Model.IsRetired = !model.Model.IsRetired;
                Assert.True(Run(model.Save()).IsValid());
                Assert.True(Stored<Battery>().Single(x => x.Id == model.Model.Id).IsRetired);
            }
        }

        [Theory]
        [InlineData("aircraft")]
        [InlineData("battery")]
        public void CancelDropsUnsavedChanges(string kind)
        {
            if (kind == "aircraft")
            {
                var id = SaveNewAircraft("Mavic 3").Id;
                var model = new EditAircraftViewModel(_ioc, id);
                model.Model.Description = "Changed";
                // After Cancel, a fresh view model reloads the record from the store, which must
                // still hold the saved description.
                Run(model.Cancel());
                Assert.Equal("Mavic 3", new EditAircraftViewModel(_ioc, id).Model.Description);
            }
            else
            {
                var id = SaveNewBattery("Pack A", 3).Id;
                var model = new EditBatteryViewModel(_ioc, id);
                model.Model.Description = "Changed";
                Run(model.Cancel());
                Assert.Equal("Pack A", new EditBatteryViewModel(_ioc, id).Model.Description);
            }
        }

        [Fact]
        public void VoltageReadingsBecomeChangeAndLeaveCycleRows()
        {
            var model = new EditBatteryViewModel(_ioc, SaveNewBattery("Pack A", 3).Id);
            var pending = _ioc.DatabaseManager.PendingOperations();

            // One reading creates one cycle row, owned by the Email value inherited from
            // AppDriver. It queues one operation and refreshes both CurrentVoltage and the page's
            // cycle list.
            Run(model.SetCurrentVoltage(Day0, 11.1m));
            var row = _ioc.DatabaseManager.FetchBatteryCycles(model.Model.Id).Single();
            Assert.Equal((11.1m, Day0, Email), (row.Voltage, row.VoltageDate, row.OwnerId));
            Assert.Equal(pending + 1, _ioc.DatabaseManager.PendingOperations());
            Assert.Equal(11.1m, model.CurrentVoltage);
            Assert.Equal(row.Id, model.BatteryCycles.Single().Id);

            // Editing replaces the reading in place, since Single still finds only one row.
            Run(model.SaveEditedVoltage(row.Id, Day0.AddHours(1), 12.0m));
            row = _ioc.DatabaseManager.FetchBatteryCycles(model.Model.Id).Single();
            Assert.Equal((12.0m, Day0.AddHours(1)), (row.Voltage, row.VoltageDate));
            Assert.Equal(12.0m, model.CurrentVoltage);

            // With no readings left, CurrentVoltage falls back to 0.
            Run(model.DeleteVoltage(row.Id));
            Assert.Empty(_ioc.DatabaseManager.FetchBatteryCycles(model.Model.Id));
            Assert.Empty(model.BatteryCycles);
            Assert.Equal(0m, model.CurrentVoltage);
        }

        /// <summary>
        /// A 3-cell LiPo (9.0 to 12.6 V) charged full, run down to 9.9 V, charged full and run down to 10.8 V over a
        /// week: the page marks each reading against the one before it and the analytics dialogs work from that.
        /// </summary>
        [Fact]
        public void AnalyticsFiguresComeFromTheMarkedCycles()
        {
            // The helper sets this 3-cell pack's limits to 12.6 and 9.0 V, a 3.6 V span.
            var model = new EditBatteryViewModel(_ioc, SaveNewBattery("Pack A", 3).Id);
            Run(model.SetCurrentVoltage(Day0, 12.6m));
            Run(model.SetCurrentVoltage(Day0.AddDays(2), 9.9m));
            Run(model.SetCurrentVoltage(Day0.AddDays(4), 12.6m));
            Run(model.SetCurrentVoltage(Day0.AddDays(7), 10.8m));

            // Each mark carries surrounding spaces. The expected figures below fit the first
            // charge counting 3.6 V up from the 9.0 V floor. The later steps are 2.7, 2.7 and 1.8
            // V, so the four cycles total 10.8 V, an average of 2.7 V, or 75% of 3.6 V.
            Assert.Equal(new[] { " CHARGED ", " DISCHARGED ", " CHARGED ", " DISCHARGED " }, model.BatteryCycles.Select(x => x.ChargeDescription));
            var analytics = new BatteryCycleAnalyticsDialogViewModel("Pack A", model.BatteryCycles, model.Model.MaxVoltage, model.Model.MinVoltage);
            Assert.Equal(
                new[]
                {
                    "4 cycles", "2.7 volts / cycle", "75% of capacity / cycle",
                    "2 charges", "3.15 volts / charge", "87.5% of capacity / charge",
                    "2 discharges", "2.25 volts / discharge", "62.5% of capacity / discharge"
                },
                new[]
                {
                    analytics.TotalCycles, analytics.AverageVoltagePerCycle, analytics.AverageExerciseRate,
                    analytics.TotalCharges, analytics.AverageVoltagePerCharge, analytics.AverageChargeExerciseRate,
                    analytics.TotalDischarges, analytics.AverageVoltagePerDischarge, analytics.AverageDischargeExerciseRate
                });
            // Both per-week dialogs are built from the analytics dialog's copy of the cycles and
            // limits.
            var cycles = new BatteryCyclesAnalyticsDialogViewModel("Pack A", analytics.BatteryCycles, analytics.MaxVoltage, analytics.MinVoltage);
            var discharges = new BatteryDischargesAnalyticsDialogViewModel("Pack A", analytics.BatteryCycles, analytics.MaxVoltage, analytics.MinVoltage);
            // Four cycles over the seven days from the first reading give 4 per week. Two
            // discharges over the five days from day 2 to day 7 give 2 / 5 × 7 = 2.8.
            Assert.Equal(("4 cycles / week", "2.8 discharges / week"), (cycles.AverageCyclesPerWeek, discharges.AverageDischargesPerWeek));

            // The cycle filter keeps the marks: the first reading in range still counts against the one before it.
            model.SetCycleFilter(5, Day0.AddDays(2).Date, Day0.AddDays(7).Date);
            // Only the readings from days 2, 4 and 7 remain.
            Assert.Equal(new[] { " DISCHARGED ", " CHARGED ", " DISCHARGED " }, model.BatteryCycles.Select(x => x.ChargeDescription));

            // With no earlier reading in range, the first discharge is measured from full, among all cycles as among
            // the discharges: 2.7 + 2.7 + 1.8 volts over three cycles.
            var inRange = new BatteryCycleAnalyticsDialogViewModel("Pack A", model.BatteryCycles, model.Model.MaxVoltage, model.Model.MinVoltage);
            Assert.Equal(("2.4 volts / cycle", "66.67% of capacity / cycle", "2.25 volts / discharge"),
                (inRange.AverageVoltagePerCycle, inRange.AverageExerciseRate, inRange.AverageVoltagePerDischarge));
        }

        /// <summary>
        /// Fills in a new aircraft as the page does and saves it the way Save_OnClicked does.
        /// </summary>
        private (Notification Validation, Notification Saved, string Id) SaveNewAircraft(string description)
        {
            // An empty id makes the view model start a new record.
            var model = new EditAircraftViewModel(_ioc, "");
            model.Model.Description = description;
            // Manufacturer, model and wing type are set as the pickers would, so only the
            // description decides validity.
            model.SetManufacturerAndModel("DJI", "MAVIC");
            model.SetWingType("Multi-Rotor");
            var validation = new Notification();
            Run(model.Validate(validation));
            // Save runs even after a failed Validate, so the test also checks that Save refuses an
            // invalid record on its own.
            var saved = Run(model.Save());
            return (validation, saved, model.Model.Id);
        }

        /// <summary>
        /// Fills in a new LiPo battery as the page and its pickers do and saves it the way Save_OnClicked does.
        /// </summary>
        private (Notification Validation, Notification Saved, string Id) SaveNewBattery(string description, short cells)
        {
            var model = new EditBatteryViewModel(_ioc, "");
            model.Model.Description = description;
            model.SetBatteryType("LiPo");
            // Maximum and minimum voltage scale with the cell count. For 3 cells that is 12.6 and
            // 9.0 V, and 0 cells give 0 for both.
            model.SetCapacityAndRatesData(cells, 2200, cells * 4.2m, cells * 3.0m, 5, 25);
            var validation = new Notification();
            Run(model.Validate(validation));
            var saved = Run(model.Save());
            return (validation, saved, model.Model.Id);
        }
    }
}
