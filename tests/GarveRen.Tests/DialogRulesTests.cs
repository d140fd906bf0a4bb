/*
 * Each test builds one of the app's picker dialogs directly, pushes it onto the popup stack with
 * Show, fills in its views and taps OK through the inherited Tap, then checks the outcome. The
 * dialog's Selected event is caught into a local that stays null until a choice is handed on.
 * AssertOutcome reads that local and the open alerts to tell a refusal from an acceptance. Between
 * steps the tests wait through RunUntil for taps, alerts and pushes to take effect on the
 * platform's main thread.
 */
using System;
using System.Linq;
using GarveRen.Host;
using GarveRen.Screens.Dialogs;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The rules the pickers' OK buttons enforce, driven as a user would: values typed or picked in the dialog's
    /// views, then OK tapped. A refused choice shows an alert and keeps the dialog open; an accepted one closes it
    /// and hands the choice to the caller.
    /// </summary>
    [Collection("Cloud service")]
    public class DialogRulesTests : AppDriver
    {
        public DialogRulesTests()
        {
            // Only a platform is started, since these dialogs need no app; the map dialog test
            // starts one itself because that dialog takes the app's container.
            StartPlatform();
        }

        /// <summary>
        /// The dialog's steppers hold the typed voltage to the battery's limits and OK refuses one outside them, so an
        /// out-of-range reading is never handed on.
        /// </summary>
        [Theory]
        [InlineData("3.2")]
        [InlineData("4.3")]
        [InlineData("3.9")]
        public void OkHandsOnOnlyAVoltageWithinTheBatteryLimits(string typed)
        {
            // The assertions below treat 3.3 to 4.2 as this battery's limits; 3.2 and 4.3 each lie
            // 0.1 outside them and 3.9 lies inside.
            var dialog = new VoltageSelectionDialog("", "BATTERY", "LiPo / 1 cell", 3.7m, 4.2m, 3.3m, new DateTime(2024, 5, 1, 10, 30, 0));
            decimal? selected = null;
            // Only the voltage of the handed-on choice is kept, and it stays null while nothing
            // has been handed on.
            dialog.Selected += (id, at, voltage) => selected = voltage;
            Show(dialog);

            dialog.Descendants().OfType<Entry>().Single().Text = typed;
            Tap(dialog, "OK_OnClicked");

            // Either outcome ends the wait: a handed-on voltage or an open alert.
            Assert.True(_platform.RunUntil(() => selected != null || _platform.OpenAlerts.Count > 0, Wait));
            if (_platform.OpenAlerts.Count > 0)
            {
                // A refusal must be the limits alert, answered with cancel, and must leave nothing
                // handed on.
                Assert.StartsWith("Voltage must be", _platform.OpenAlerts.Single().Message);
                _platform.Answer(false);
                Assert.Null(selected);
                return;
            }
            // Otherwise the value must lie within the limits, so 3.2 or 4.3 may come back held to
            // a limit but never as typed.
            Assert.InRange(selected.Value, 3.3m, 4.2m);
            // The invariant culture makes "3.9" parse as three point nine whatever the machine's
            // culture.
            var typedVoltage = decimal.Parse(typed, System.Globalization.CultureInfo.InvariantCulture);
            if (typedVoltage >= 3.3m && typedVoltage <= 4.2m)
            {
                // A value already in range, such as 3.9, must arrive unchanged.
                Assert.Equal(typedVoltage, selected);
            }
        }

        /// <summary>
        /// A stop date one day before the start is refused, while a stop on the start day is
        /// accepted, so equal dates count as a valid range.
        /// </summary>
        [Theory]
        [InlineData(-1, "Stop date must be greater than start date")]
        [InlineData(0, null)]
        public void DateRangeIsTakenOnlyWhenTheStopDateIsNotBeforeTheStart(int stopAfterDays, string error)
        {
            var start = new DateTime(2024, 3, 1);
            var dialog = new DateRangeDialog(start.AddYears(-1), start.AddYears(1), false);
            short? selectionType = null;
            var range = (Start: DateTime.MinValue, Stop: DateTime.MinValue);
            // Both the type and the two dates are captured, and selectionType stays null until the
            // dialog hands on a choice.
            dialog.Selected += (type, startDate, stopDate) =>
            {
                selectionType = type;
                range = (startDate, stopDate);
            };
            Show(dialog);

            var pickers = dialog.Descendants().OfType<DatePicker>().ToList();
            pickers[0].Date = start;
            pickers[1].Date = start.AddDays(stopAfterDays);
            Tap(dialog, "OK_OnClicked");

            AssertOutcome(dialog, error, () => selectionType != null);
            if (error == null)
            {
                // The test expects the dialog to report type 5 for a range picked with the two
                // date pickers.
                Assert.Equal((short)5, selectionType);
                // Only the date parts are compared, so any time of day added on the way is
                // ignored.
                Assert.Equal((start, start.AddDays(stopAfterDays)), (range.Start.Date, range.Stop.Date));
            }
        }

        /// <summary>
        /// Each refused row has exactly one zero field, so each message is tied to that field
        /// alone; the last row has none and is accepted.
        /// </summary>
        [Theory]
        [InlineData("0", "5", "5", "Please specify number of cells")]
        [InlineData("4", "0", "5", "Please specify the maximum charge rate")]
        [InlineData("4", "5", "0", "Please specify the maximum discharge rate")]
        [InlineData("4", "5", "25", null)]
        public void CapacityAndRatesNeedCellsAndBothRates(string cells, string chargeRate, string dischargeRate, string error)
        {
            var dialog = new CapacityRatesSelectionDialog(3, 0, 0, 0m, 0m, 0, 0);
            (int Cells, int Charge, int Discharge)? selected = null;
            // Of the six values handed on, only the cells and the two rates are kept for the
            // check.
            dialog.Selected += (selectedCells, capacity, maxVoltage, minVoltage, maxChargeRate, maxDischargeRate) =>
                selected = (selectedCells, maxChargeRate, maxDischargeRate);
            Show(dialog);

            // The entries stand in the order of the dialog: capacity, cells, charge rate, discharge rate.
            var entries = dialog.Descendants().OfType<Entry>().ToList();
            // Capacity is always filled in, so it never causes the refusal here.
            entries[0].Text = "2200";
            entries[1].Text = cells;
            entries[2].Text = chargeRate;
            entries[3].Text = dischargeRate;
            Tap(dialog, "OK_OnClicked");

            AssertOutcome(dialog, error, () => selected != null);
            if (error == null)
            {
                // The typed texts must arrive as the numbers 4, 5 and 25.
                Assert.Equal((4, 5, 25), selected);
            }
        }

        [Fact]
        public void MapChoiceNeedsATappedLocationBeforeOk()
        {
            var ioc = Start().IocContainer;
            var dialog = new CanIFlyHereMapChoiceDialog(ioc, null, null);
            string chosen = null;
            dialog.Selected += (latitude, longitude) => chosen = latitude + "," + longitude;
            Show(dialog);

            // OK before any tap on the map must be refused.
            Tap(dialog, "OK_OnClicked");
            AssertOutcome(dialog, "No location selected. First tap on the map to select a location to check.", () => chosen != null);

            var map = dialog.Descendants().OfType<GarveRen.MapChoiceMap>().Single();
            // This stands in for the user tapping the map at this position.
            map.SendMapClicked(new Position(-33.9249, 18.4241));
            Tap(dialog, "OK_OnClicked");

            AssertOutcome(dialog, null, () => chosen != null);
            // The choice is handed on as latitude and longitude joined by a comma, and a single
            // pin marks the tapped spot.
            Assert.Equal("-33.9249,18.4241", chosen);
            Assert.Equal(new Position(-33.9249, 18.4241), map.Pins.Single().Position);
        }

        private void Show(PopupPage dialog)
        {
            // The test waits for the push by pumping the platform, so the dialog is on the stack
            // before its views are touched.
            var pushed = PopupNavigation.Instance.PushAsync(dialog);
            Assert.True(_platform.RunUntil(() => pushed.IsCompleted, Wait));
        }

        /// <summary>
        /// A refused choice shows the alert and leaves the dialog open with nothing handed on; an accepted one closes
        /// the dialog and hands the choice on, without an alert.
        /// </summary>
        private void AssertOutcome(PopupPage dialog, string error, Func<bool> handedOn)
        {
            if (error != null)
            {
                Assert.True(_platform.RunUntil(() => _platform.OpenAlerts.Count > 0, Wait));
                Assert.Equal(error, _platform.OpenAlerts.Single().Message);
                _platform.Answer(false);
                // The platform is pumped for a further 100 ms whatever happens, so a choice handed
                // on after the cancel would still be caught by the check below.
                _platform.RunUntil(() => false, TimeSpan.FromMilliseconds(100));
                Assert.False(handedOn());
                Assert.Contains(dialog, PopupNavigation.Instance.PopupStack);
                return;
            }

            // An accepted choice must arrive within the wait, with no alert left open and the
            // dialog gone from the stack.
            Assert.True(_platform.RunUntil(handedOn, Wait));
            Assert.Empty(_platform.OpenAlerts);
            Assert.DoesNotContain(dialog, PopupNavigation.Instance.PopupStack);
        }
    }
}
