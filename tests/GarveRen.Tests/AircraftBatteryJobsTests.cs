using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Models;
using GarveRen.Screens;
using Newtonsoft.Json.Linq;
using PdfSharpCore.Pdf.Content.Objects;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The aircraft and battery jobs from the app's start: a user whose profile (with a licence date) the service
    /// already holds signs in on a fresh device, opens Aircraft or Battery from the menu and drives the pages and
    /// their pickers as a user would.
    /// </summary>
    [Collection("Cloud service")]
    public class AircraftBatteryJobsTests : AppDriver
    {
        #region Aircraft

        [Fact]
        public void AircraftListFollowsTheFilterWhichIsKeptOnTheProfile()
        {
            SignUp();
            Seed("Aircraft", Aircraft("Mavic 3", 1, false), Aircraft("Bixler", 3, false), Aircraft("Old Heli", 2, true));
            SignIn();

            // A profile that has never saved a filter shows every aircraft.
            var browse = Menu<AircraftBrowse>("OnAircraftTapped");
            Assert.Equal(new[] { "Bixler", "Mavic 3", "Old Heli" }, Listed(browse));

            // The filter dialog starts with everything on; retired and fixed wing are switched off.
            Filter(browse, new[] { "Mavic 3" }, "Retired_OnClicked", "FixedWing_OnClicked");
            Assert.Contains(browse.Descendants().OfType<Label>(), label => label.Text == "ACTIVE DRONES (1)");

            // A new start of the app on the same device reads the filter back from the stored profile.
            Start();
            Until(() => _app.MainPage is RootPage);
            AnswerFirstRunPrompts();
            browse = Menu<AircraftBrowse>("OnAircraftTapped");
            Assert.Equal(new[] { "Mavic 3" }, Listed(browse));
        }

        /// <summary>
        /// Asked at sign-in whether to define an aircraft now, the user says yes: the new-aircraft page opens by
        /// itself, each picker fills its field, an untouched, short or badly typed description is refused, and the saved
        /// aircraft is listed and reaches the service with the next push.
        /// </summary>
        [Fact]
        public void NewAircraftFromThePickersIsListedAndReachesTheService()
        {
            SignUp();
            SignIn(defineAircraftNow: true);
            var page = Until<EditAircraft>();

            Pick(page, "Application_OnClicked", "Commercial");
            Pick(page, "EngineType_OnClicked", "Electric");
            Pick(page, "Operation_OnClicked", "FPV - First Person View");
            Pick(page, "WingType_OnClicked", "Fixed Wing");
            Fill(page, "Manufacturer_OnClicked", "Parrot", "Disco");
            Fill(page, "Registration_OnClicked", "ZS-ABC", "UID-77", "SN-1234");
            Fill(page, "FlyingWeight_OnClicked", "750");
            Environment.SetEnvironmentVariable("GARVEREN_PHOTO", PhotoFile());
            Tap(page, "AircraftPhoto_OnClicked");
            Answer("Camera or gallery?", false);
            var model = (Alvoro.ViewModels.EditAircraftViewModel)page.BindingContext;
            Until(() => model.Model.PhotoGuid != null);
            Assert.Subset(new HashSet<string>(page.Descendants().OfType<Label>().Select(label => label.Text)),
                new HashSet<string> { "Commercial", "Electric", "FPV - First Person View", "Fixed Wing", "PARROT", "DISCO", "ZS-ABC", "750" });

            Tap(page, "Save_OnClicked");
            Answer("Description may not be empty", true);
            var description = page.Descendants().OfType<Entry>().First();
            foreach (var (typed, error) in new[] { ("Sw", "Description Not long enough"), ("Survey; Wing", "Description Contains invalid characters") })
            {
                description.Text = typed;
                Tap(page, "Save_OnClicked");
                Answer(error, true);
            }
            description.Text = "Survey Wing";
            Tap(page, "Save_OnClicked");

            Until(() => Current is AircraftBrowse && _platform.Shown.Contains("Toast: Drone saved"));
            Assert.Equal(new[] { "Survey Wing" }, Listed(Current));
            var stored = _app.IocContainer.DatabaseManager.FetchAircraftList().Single();
            Assert.Equal((model.Model.PhotoGuid, (short)2, (short)1, (short)4, (short)3, "PARROT", "DISCO", "ZS-ABC", "UID-77", "SN-1234", 750L, _ownerId),
                (stored.PhotoGuid, stored.ApplicationType, stored.EngineType, stored.OperationType, stored.WingType, stored.Manufacturer, stored.Model,
                 stored.RegistrationNumber, stored.UniqueIdentifier, stored.AirframeSerialNumber, stored.FlyingWeight, stored.OwnerId));

            Assert.True(_platform.RunUntil(() => ServiceRows("Aircraft").Any(row => (string)row["Description"] == "Survey Wing"),
                TimeSpan.FromSeconds(ClientConstants.BackgroundSyncIntervalSeconds * 2 + 5)));
            Assert.Equal("ZS-ABC", (string)ServiceRows("Aircraft").Single()["RegistrationNumber"]);
        }

        /// <summary>
        /// An aircraft tapped in the list is renamed, retired and recommissioned; each change is stored and the list,
        /// filtered to active or to retired aircraft, follows it.
        /// </summary>
        [Fact]
        public void EditedRetiredAndRecommissionedAircraftIsStoredAndTheListFollows()
        {
            SignUp();
            Seed("Aircraft", Aircraft("Mavic 3", 1, false), Aircraft("Bixler", 3, false));
            SignIn();
            var browse = Menu<AircraftBrowse>("OnAircraftTapped");
            Filter(browse, new[] { "Bixler", "Mavic 3" }, "Retired_OnClicked");

            var page = Open<EditAircraft>(browse, "Mavic 3");
            page.Descendants().OfType<Entry>().First().Text = "Mavic 3 Pro";
            Tap(page, "Save_OnClicked");
            Answer("not set a photo for this Drone", false);
            Until(() => Current == browse && Listed(browse).SequenceEqual(new[] { "Bixler", "Mavic 3 Pro" }));

            page = Open<EditAircraft>(browse, "Mavic 3 Pro");
            Tap(page, "Retire");
            Answer("retire this Drone?", true);
            Until(() => Current == browse && _platform.Shown.Contains("Toast: Drone was retired"));
            Assert.Equal(new[] { "Bixler" }, Listed(browse));
            var id = Stored("Mavic 3 Pro").Id;
            Assert.True(Stored("Mavic 3 Pro").IsRetired);

            // Switching active off switches retired on.
            Filter(browse, new[] { "Mavic 3 Pro" }, "Active_OnClicked");
            page = Open<EditAircraft>(browse, "Mavic 3 Pro");
            Tap(page, "Recommission");
            Answer("re-commission this Drone?", true);
            Until(() => Current == browse && _platform.Shown.Contains("Toast: Drone was re-commissioned"));
            Assert.Empty(Listed(browse));
            Assert.False(Stored("Mavic 3 Pro").IsRetired);
            Assert.Equal(id, Stored("Mavic 3 Pro").Id);
        }

        /// <summary>
        /// The aircraft's logbook lists its own flights (not deleted ones, nor another aircraft's), the date range
        /// narrows it, and Add opens a new flight for that aircraft.
        /// </summary>
        [Fact]
        public void AircraftLogbookFollowsTheDateRangeAndAddsAFlightForTheAircraft()
        {
            SignUp();
            var mavic = Aircraft("Mavic 3", 1, false);
            var bixler = Aircraft("Bixler", 3, false);
            Seed("Aircraft", mavic, bixler);
            Seed("AircraftFlight", Flight(mavic, "January", new DateTime(2024, 1, 10, 9, 0, 0)), Flight(mavic, "March", new DateTime(2024, 3, 5, 9, 0, 0)),
                Flight(mavic, "June", new DateTime(2024, 6, 20, 9, 0, 0)), Flight(bixler, "Bixler flight", new DateTime(2024, 3, 6, 9, 0, 0)),
                Flight(mavic, "Deleted", new DateTime(2024, 3, 7, 9, 0, 0), deleted: true));
            SignIn();
            var page = Open<EditAircraft>(Menu<AircraftBrowse>("OnAircraftTapped"), "Mavic 3");
            Assert.Equal(new[] { "January", "June", "March" }, Listed(page.Children[1]));

            DateRange(page, "Filter_OnClicked", new DateTime(2024, 3, 1), new DateTime(2024, 6, 20));
            Until(() => Listed(page.Children[1]).SequenceEqual(new[] { "June", "March" }));

            Tap(page, "AddFlight_OnClicked");
            Until(() => Current is NewAircraftFlight);
            var flight = (Alvoro.ViewModels.EditAircraftFlightViewModel)Current.BindingContext;
            Assert.Equal(((string)mavic["Id"], "Mavic 3"), (flight.Model.AircraftId, flight.Model.AircraftDescription));
            Assert.Contains(Current.Descendants().OfType<Label>(), label => label.Text == "Mavic 3");

            // The phone's Back goes back to the aircraft.
            _app.MainPage.SendBackButtonPressed();
            Until(() => Current == page);
        }

        /// <summary>
        /// Print on the logbook tab writes the PDF: the user's profile name (the profile's Description), the aircraft
        /// and the logo on the cover, the date range only when one is set, and a row per flight shown. An empty
        /// logbook prints nothing and says so.
        /// </summary>
        [Fact]
        public void PrintedAircraftLogbookHoldsTheUserTheRangeAndARowPerFlight()
        {
            SignUp();
            var mavic = Aircraft("Mavic 3", 1, false);
            Seed("Aircraft", mavic, Aircraft("Bixler", 3, false));
            Seed("AircraftFlight", Flight(mavic, "January", new DateTime(2024, 1, 10, 9, 0, 0)), Flight(mavic, "March", new DateTime(2024, 3, 5, 14, 30, 0)),
                Flight(mavic, "June", new DateTime(2024, 6, 20, 9, 0, 0)));
            SignIn();
            var browse = Menu<AircraftBrowse>("OnAircraftTapped");
            var pdf = Path.Combine(_folder, "device", "GarveRen", "logbook.pdf");

            var page = Open<EditAircraft>(browse, "Bixler");
            Tap(page, "Print");
            Until(() => _platform.Shown.Contains("Toast: Nothing to print"));
            Assert.False(File.Exists(pdf));
            Tap(page, "Cancel_OnClicked");
            Until(() => Current == browse);

            // All time: no date range on the cover.
            page = Open<EditAircraft>(browse, "Mavic 3");
            Tap(page, "Print");
            Until(() => File.Exists(pdf));
            var cover = PageText(PdfSharpCore.Pdf.IO.PdfReader.Open(pdf, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.ReadOnly).Pages[0]);
            Assert.Equal(new[] { Phone, "Mavic 3", "LOGBOOK" }, cover.Take(3));
            Assert.DoesNotContain(cover, text => text.Contains(" to "));
            Assert.Equal("3", cover[cover.IndexOf("Total Flights") + 1]);
            File.Delete(pdf);

            DateRange(page, "Filter_OnClicked", new DateTime(2024, 3, 1), new DateTime(2024, 6, 30));
            Until(() => Listed(page.Children[1]).Count() == 2);
            Tap(page, "Print");

            Until(() => File.Exists(pdf));
            var document = PdfSharpCore.Pdf.IO.PdfReader.Open(pdf, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.ReadOnly);
            Assert.Equal(2, document.PageCount);
            cover = PageText(document.Pages[0]);
            var images = document.Pages[0].Resources.Elements.GetDictionary("/XObject");
            Assert.Contains(images.Elements.Keys, name => images.Elements.GetDictionary(name).Elements.GetName("/Subtype") == "/Image");
            Assert.Equal(new[] { Phone, "Mavic 3", "LOGBOOK", "2024-03-01 to 2024-06-30" }, cover.Take(4));
            Assert.Equal("2", cover[cover.IndexOf("Total Flights") + 1]);
            var details = PageText(document.Pages[1]);
            Assert.Equal(new[] { "2024-06-20 09:00:00", "00:10:00", "VLOS", "Home Field" }, details.Skip(details.IndexOf("Landing Type") + 1).Take(4));
            Assert.Contains("2024-03-05 14:30:00", details);
            Assert.DoesNotContain("2024-01-10 09:00:00", details);
            Assert.Contains(_platform.Shown, line => line.StartsWith("Open: ") && line.EndsWith("logbook.pdf"));
        }

        private Aircraft Stored(string description)
        {
            return _app.IocContainer.DatabaseManager.FetchAircraftList().Single(x => x.Description == description);
        }

        #endregion

        #region Batteries

        [Fact]
        public void BatteryListFollowsTheFilterWhichIsKeptOnTheProfile()
        {
            SignUp();
            Seed("Battery", Battery("Pack LiPo", 3, 3), Battery("Pack NiMH", 2, 6), Battery("Old LiPo", 3, 3, retired: true));
            SignIn();

            var browse = Menu<BatteryBrowse>("OnBatteryTapped");
            Assert.Equal(new[] { "Old LiPo", "Pack LiPo", "Pack NiMH" }, Listed(browse));
            Filter(browse, new[] { "Pack NiMH" }, "Retired_OnClicked", "Lipo_OnClicked");
            Assert.Contains(browse.Descendants().OfType<Label>(), label => label.Text == "ACTIVE BATTERIES (1)");

            Start();
            Until(() => _app.MainPage is RootPage);
            AnswerFirstRunPrompts();
            Assert.Equal(new[] { "Pack NiMH" }, Listed(Menu<BatteryBrowse>("OnBatteryTapped")));
        }

        /// <summary>
        /// With no battery the new-battery page opens by itself; its pickers fill the fields, an incomplete battery
        /// is refused with the validator's message, and the saved battery is listed, then edited.
        /// </summary>
        [Fact]
        public void NewBatteryFromThePickersIsStoredAndCanBeEdited()
        {
            SignUp();
            SignIn();
            var page = Menu<EditBattery>("OnBatteryTapped");
            var browse = (BatteryBrowse)Current.Navigation.NavigationStack[0];

            var description = page.Descendants().OfType<Entry>().First();
            description.Text = "Pack A";
            Pick(page, "BatteryType_OnClicked", "LiPo");
            Tap(page, "Save_OnClicked");
            Answer("Cells must be at least 1", true);

            Fill(page, "Manufacturer_OnClicked", "Tattu", "R-Line");
            Fill(page, "CapacityRates_OnClicked", "1300", "4", "5", "25");
            Fill(page, "FlyingWeight_OnClicked", "180");
            Tap(page, "Save_OnClicked");
            Answer("not set a photo for this battery", false);
            Answer("set the battery's current voltage?", false);
            Until(() => Current == browse && _platform.Shown.Contains("Toast: Battery saved"));
            Assert.Equal(new[] { "Pack A" }, Listed(browse));
            var stored = _app.IocContainer.DatabaseManager.Fetch_BatteryList().Single();
            Assert.Equal(((short)3, "TATTU", "R-LINE", (short)4, 1300, 16.8m, 12.0m, 5, 25, 180L, _ownerId),
                (stored.BatteryType, stored.Manufacturer, stored.BatteryModel, stored.Cells, stored.Capacity, stored.MaxVoltage, stored.MinVoltage,
                 stored.MaxChargeRate, stored.MaxDischargeRate, stored.FlyingWeight, stored.OwnerId));

            page = Open<EditBattery>(browse, "Pack A");
            page.Descendants().OfType<Entry>().First().Text = "Pack A2";
            Tap(page, "Save_OnClicked");
            Answer("not set a photo for this battery", false);
            Until(() => Current == browse && Listed(browse).SequenceEqual(new[] { "Pack A2" }));
            Assert.Equal((stored.Id, "Pack A2"), (_app.IocContainer.DatabaseManager.Fetch_BatteryList().Single().Id, _app.IocContainer.DatabaseManager.Fetch_BatteryList().Single().Description));
        }

        /// <summary>
        /// Readings within the limits become cycles, one above them is held to the limit, a cycle is edited and
        /// deleted, and the cycle list follows its date range.
        /// </summary>
        [Fact]
        public void VoltageReadingsBecomeCyclesThatCanBeEditedDeletedAndFiltered()
        {
            SignUp();
            Seed("Battery", Battery("Pack A", 3, 3));
            SignIn();
            var page = Open<EditBattery>(Menu<BatteryBrowse>("OnBatteryTapped"), "Pack A");
            var cycles = page.Children[1];

            Tap(Reading(page, "Voltage_OnClicked", new DateTime(2024, 5, 1), "11.1"), "OK_OnClicked");
            Until(() => Listed(cycles, "VoltageDescription").SequenceEqual(new[] { "11.10 V" }));
            // A reading above the battery's limit is not taken as typed: the dialog's steppers hold it to 12.6 V.
            var dialog = Reading(page, "AddCycle_OnClicked", new DateTime(2024, 5, 10), "13.5");
            Assert.Equal("12.6", dialog.Descendants().OfType<Entry>().Single().Text);
            Tap(dialog, "OK_OnClicked");
            Until(() => Listed(cycles, "VoltageDescription").SequenceEqual(new[] { "11.10 V", "12.60 V" }));
            Assert.Contains(page.Descendants().OfType<Label>(), label => label.Text == "12.6");

            TapRow(cycles, "VoltageDescription", "11.10 V");
            dialog = Popup<GarveRen.Screens.Dialogs.VoltageSelectionDialog>();
            dialog.Descendants().OfType<Entry>().Single().Text = "10.5";
            Tap(dialog, "OK_OnClicked");
            Until(() => Listed(cycles, "VoltageDescription").SequenceEqual(new[] { "10.50 V", "12.60 V" }));

            DateRange(page, "CyclesFilter_OnClicked", new DateTime(2024, 5, 5), new DateTime(2024, 5, 31));
            Until(() => Listed(cycles, "VoltageDescription").SequenceEqual(new[] { "12.60 V" }));

            TapRow(cycles, "VoltageDescription", "12.60 V");
            Tap(Popup<GarveRen.Screens.Dialogs.VoltageSelectionDialog>(), "Delete_OnClicked");
            Answer("delete this voltage?", true);
            Until(() => !Listed(cycles, "VoltageDescription").Any());
            var stored = _app.IocContainer.DatabaseManager.Fetch_BatteryCycleHistoryList().Single();
            Assert.Equal((10.5m, new DateTime(2024, 5, 1)), (stored.Voltage, stored.VoltageDate.Date));
        }

        /// <summary>
        /// Analytics needs readings and both voltage limits; with them the figures come from the readings, and the
        /// cycles, charges and discharges pages open from it.
        /// </summary>
        [Fact]
        public void CycleAnalyticsShowsTheFiguresOrSaysWhyNot()
        {
            SignUp();
            var charged = Battery("Pack A", 3, 3);
            var noLimits = Battery("Pack B", 3, 0);
            Seed("Battery", charged, noLimits, Battery("Pack C", 3, 3));
            var day0 = new DateTime(2024, 1, 1, 10, 0, 0);
            Seed("BatteryCycleHistory", Cycle(charged, day0, 12.6m), Cycle(charged, day0.AddDays(2), 9.9m), Cycle(charged, day0.AddDays(4), 12.6m),
                Cycle(charged, day0.AddDays(7), 10.8m), Cycle(noLimits, day0, 12.0m));
            SignIn();
            var browse = Menu<BatteryBrowse>("OnBatteryTapped");

            foreach (var (battery, why) in new[] { ("Pack C", "Nothing to analyse - no cycles recorded yet."), ("Pack B", "First set the battery capacity on the details page.") })
            {
                var page = Open<EditBattery>(browse, battery);
                Tap(page, "CycleAnalytics_OnClicked");
                Answer(why, true);
                Assert.Empty(PopupNavigation.Instance.PopupStack);
                Tap(page, "Cancel_OnClicked");
                Until(() => Current == browse);
            }

            Tap(Open<EditBattery>(browse, "Pack A"), "CycleAnalytics_OnClicked");
            var analytics = Popup<GarveRen.Screens.Dialogs.BatteryCycleAnalyticsDialog>();
            Assert.Subset(new HashSet<string>(Texts(analytics, false)), new HashSet<string> { "4 cycles", "2 charges", "2 discharges", "3.15 volts / charge", "62.5% of capacity / discharge" });
            foreach (var (handler, figure) in new[] { ("Cycles_OnClicked", "4 cycles / week"), ("Charges_OnClicked", "2 charges"), ("Discharges_OnClicked", "2.8 discharges / week") })
            {
                Tap(analytics, handler);
                Until(() => PopupNavigation.Instance.PopupStack.Last() != analytics);
                var figures = PopupNavigation.Instance.PopupStack.Last();
                Assert.Contains(figure, Texts(figures, false));
                Tap(figures, "Cancel_OnClicked");
                Until(() => PopupNavigation.Instance.PopupStack.Last() == analytics);
            }
        }

        /// <summary>
        /// Safety opens each chemistry's advice (and nothing for an unknown type); Retire and Recommission flip the
        /// stored battery and the active list follows.
        /// </summary>
        [Fact]
        public void SafetyAdviceForEachChemistryAndRetireThenRecommission()
        {
            SignUp();
            var types = new[] { ("NiCad", (short)1, "NiCad Safety"), ("NiMH", (short)2, "NiMH Safety"), ("LiPo", (short)3, "LiPo Safety"),
                ("LiFePo4", (short)4, "LiFe Safety"), ("Graphene", (short)5, "Graphene LiPo Safety"), ("Mystery", (short)0, null) };
            Seed("Battery", types.Select(type => Battery(type.Item1, type.Item2, 3)).ToArray());
            SignIn();
            var browse = Menu<BatteryBrowse>("OnBatteryTapped");

            foreach (var (battery, _, title) in types)
            {
                var page = Open<EditBattery>(browse, battery);
                Tap(page, "Safety_OnClicked");
                if (title == null)
                {
                    Assert.Empty(PopupNavigation.Instance.PopupStack);
                }
                else
                {
                    var advice = Popup<GarveRen.Screens.Dialogs.BatterySafetyDialog>();
                    Assert.Contains(title, Texts(advice, false));
                    Tap(advice, "Cancel_OnClicked");
                    Until(() => PopupNavigation.Instance.PopupStack.Count == 0);
                }
                Tap(page, "Cancel_OnClicked");
                Until(() => Current == browse);
            }

            Filter(browse, types.Select(type => type.Item1).Except(new[] { "LiPo" }).Prepend("LiPo").OrderBy(x => x).ToArray(), "Retired_OnClicked");
            Tap(Open<EditBattery>(browse, "LiPo"), "Retire");
            Answer("retire this battery?", true);
            Until(() => Current == browse && _platform.Shown.Contains("Toast: Battery was retired"));
            Assert.DoesNotContain("LiPo", Listed(browse));
            Assert.True(_app.IocContainer.DatabaseManager.Fetch_BatteryList().Single(x => x.Description == "LiPo").IsRetired);

            Filter(browse, new[] { "LiPo" }, "Active_OnClicked", "Retired_OnClicked");
            Tap(Open<EditBattery>(browse, "LiPo"), "Recommission");
            Answer("re-commission this battery?", true);
            Until(() => Current == browse && _platform.Shown.Contains("Toast: Battery was re-commissioned"));
            Assert.Empty(Listed(browse));
            Assert.False(_app.IocContainer.DatabaseManager.Fetch_BatteryList().Single(x => x.Description == "LiPo").IsRetired);
        }

        #endregion

        #region Rules the jobs rest on

        /// <summary>
        /// The add page that opened by itself (the aircraft asked for at sign-in, or the first battery) opens once:
        /// cancelled, it leaves the empty list showing.
        /// </summary>
        [Theory]
        [InlineData("aircraft")]
        [InlineData("battery")]
        public void AddPageThatOpenedByItselfIsNotReopenedAfterCancel(string kind)
        {
            SignUp();
            SignIn(defineAircraftNow: kind == "aircraft");
            Page page = kind == "aircraft" ? (Page)Until<EditAircraft>() : Menu<EditBattery>("OnBatteryTapped");
            var browse = page.Navigation.NavigationStack[0];

            Tap(page, "Cancel_OnClicked");
            _platform.RunUntil(() => false, TimeSpan.FromSeconds(1));

            Assert.Same(browse, Current);
            Assert.Empty(Listed(browse));
            Assert.Equal(1, _platform.Shown.Count(line => line.StartsWith("Page: Edit")));
        }

        #endregion

        #region Driving the app

        /// <summary>
        /// Opens the list page's filter, taps the choices and OK, and waits for the list to show what is expected
        /// and the profile to be stored.
        /// </summary>
        private void Filter(Page page, string[] expected, params string[] choices)
        {
            Tap(page, "Filter_OnClicked");
            var dialog = Popup<PopupPage>();
            foreach (var choice in choices.Append("OK_OnClicked"))
            {
                Tap(dialog, choice);
            }
            Until(() => Listed(page).SequenceEqual(expected) && !_app.IocContainer.LockManager.IsLocked());
        }

        /// <summary>
        /// Opens the voltage dialog and sets the reading's date and the typed voltage.
        /// </summary>
        private PopupPage Reading(Page page, string handler, DateTime date, string voltage)
        {
            Tap(page, handler);
            var dialog = Popup<GarveRen.Screens.Dialogs.VoltageSelectionDialog>();
            dialog.Descendants().OfType<DatePicker>().Single().Date = date;
            dialog.Descendants().OfType<Entry>().Single().Text = voltage;
            return dialog;
        }

        /// <summary>
        /// Opens a list picker and taps the entry with the text.
        /// </summary>
        private void Pick(Page page, string handler, string choice)
        {
            Tap(page, handler);
            Pick(choice);
        }

        /// <summary>
        /// Opens a picker, types the texts into its entries in their order and taps OK.
        /// </summary>
        private void Fill(Page page, string handler, params string[] texts)
        {
            Tap(page, handler);
            Until(() => Top() != null);
            var dialog = Top();
            Type(dialog, texts);
            Tap(dialog, "OK_OnClicked");
            Until(() => !PopupNavigation.Instance.PopupStack.Contains(dialog));
        }

        /// <summary>
        /// The descriptions the page's list shows, sorted.
        /// </summary>
        private static IEnumerable<string> Listed(Page page, string property = "Description")
        {
            return Column(page, property).OrderBy(x => x).ToList();
        }

        #endregion

        #region The service's data

        /// <summary>
        /// A battery of the type with the cells' voltage limits (LiPo 3.0 to 4.2 V a cell), 2200 mAh, 5 C and 25 C.
        /// </summary>
        private JObject Battery(string description, short type, short cells, bool retired = false)
        {
            return new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["Description"] = description, ["BatteryType"] = type, ["Cells"] = cells,
                ["Capacity"] = 2200, ["MaxVoltage"] = 4.2m * cells, ["MinVoltage"] = 3.0m * cells, ["MaxChargeRate"] = 5, ["MaxDischargeRate"] = 25,
                ["IsRetired"] = retired, ["IsActive"] = true
            };
        }

        private JObject Cycle(JObject battery, DateTime at, decimal voltage)
        {
            return new JObject { ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["BatteryId"] = battery["Id"], ["VoltageDate"] = at, ["Voltage"] = voltage };
        }

        private JObject Flight(JObject aircraft, string description, DateTime start, bool deleted = false)
        {
            return new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["AircraftId"] = aircraft["Id"], ["AircraftDescription"] = aircraft["Description"],
                ["Description"] = description, ["StartTime"] = start, ["StopTime"] = start.AddMinutes(10), ["HobbsMeter"] = 600, ["OperationType"] = 1,
                ["LandingType"] = 1, ["Location"] = "Home Field", ["IsDeletedByUser"] = deleted
            };
        }

        #endregion
    }
}
