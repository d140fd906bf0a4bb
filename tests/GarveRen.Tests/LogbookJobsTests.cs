/*
 * Seeds aircraft and flights on the service for a newly signed-up user, signs in, and drives the
 * logbook from the menu. The tests check lists, metrics, filters, printing, hand-logged flights,
 * read-only flights, closing, deleting and compliance. Flight builds each seeded flight row;
 * Aircraft and Seed put rows on the service before SignIn. The driving helpers read labels, tap
 * list rows and pull each printed PDF page's text. Several tests then push to the cloud and read
 * the service's rows back to check what left the device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.ViewModels;
using GarveRen.Screens;
using GarveRen.Screens.Dialogs;
using Newtonsoft.Json.Linq;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The logbook and flight jobs from the app's start: a user whose profile (with a licence date), drones and flights
    /// the service already holds signs in on a fresh device, opens Logbook from the menu and drives its pages and
    /// dialogs as a user would.
    /// </summary>
    [Collection("Cloud service")]
    public class LogbookJobsTests : AppDriver
    {
        #region Jobs

        [Fact]
        public void LogbookShowsFlightsAndMetricsNarrowedByTheFilterWhichIsKeptOnTheProfile()
        {
            SignUp();
            var mavic = Aircraft("Mavic 3", 1);
            var cessna = Aircraft("Cessna 150", 3);
            Seed("Aircraft", mavic, cessna);
            // Three flights of 600, 1200 and 1800 seconds give 3600 s, shown as 01:00:00, and an
            // average of 1200 s, shown as 00:20:00.
            Seed("AircraftFlight", Flight(mavic, 1, 600, 8), Flight(mavic, 2, 1200, 1), Flight(cessna, 20, 1800, 8));
            SignIn();

            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");
            Assert.Equal(new[] { "Mavic 3", "Mavic 3", "Cessna 150" }, Column(logbook, "AircraftDescription"));
            Assert.Equal(new[] { "Flights: 3", "Total duration: 01:00:00", "Average duration: 00:20:00" }, Texts(logbook, "Flights:", "Total duration", "Average duration"));

            // The wing-type and date-range dialogs each return to the filter, so the test waits
            // for the filter to be on top again before the next step.
            Tap(logbook, "Filter_OnClicked");
            var filter = Popup<FlightFilterDialog>();
            Tap(filter, "WingType_OnClicked");
            var wingTypes = Popup<WingTypeSelectionDialog>();
            Tap(wingTypes, "FixedWing_OnClicked");
            Tap(wingTypes, "OK_OnClicked");
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() == filter);
            Tap(filter, "DateRangeOnClicked_OnClicked");
            Tap(Popup<DateRangeDialog>(), "LastWeek_OnClicked");
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() == filter);
            Tap(filter, "OK_OnClicked");

            // Only the first aircraft's flights from one and two days ago remain: 600 + 1200 =
            // 1800 s, shown as 00:30:00, averaging 900 s, shown as 00:15:00. The flight twenty
            // days ago falls outside last week.
            Until(() => Column(logbook, "AircraftDescription").Count == 2);
            Assert.Equal(new[] { "Flights: 2", "Total duration: 00:30:00", "Average duration: 00:15:00" }, Texts(logbook, "Flights:", "Total duration", "Average duration"));
            Assert.Equal("1 different drones", Row(logbook, "different drones"));
            Assert.Contains("2 flights / accident", Texts(logbook, "flights / accident"));
            Assert.Contains("LAST WEEK", Texts(logbook, "LAST WEEK"));

            // A new start of the app on the same device reads the filter back from the stored profile.
            Start();
            // The restart lands on the root page, and the first-run prompts must be answered
            // before the menu can be used.
            Until(() => _app.MainPage is RootPage);
            AnswerFirstRunPrompts();
            logbook = Menu<LogbookBrowse>("OnLogbookTapped");
            Assert.Equal(new[] { "Mavic 3", "Mavic 3" }, Column(logbook, "AircraftDescription"));
            Assert.Contains("LAST WEEK", Texts(logbook, "LAST WEEK"));
        }

        [Fact]
        public void PrintedLogbookHasTheCoverWithTheChosenRangeAndTwentyFlightsAPage()
        {
            SignUp();
            var mavic = Aircraft("Mavic 3", 1);
            Seed("Aircraft", mavic);
            // Twenty-one flights from zero to nine days ago fall within the ten-day range; the one
            // from twenty days ago does not, so 21 rows are listed.
            Seed("AircraftFlight", Enumerable.Range(0, 21).Select(i => Flight(mavic, i % 10, 600, 8)).Append(Flight(mavic, 20, 600, 8)).ToArray());
            SignIn();
            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");

            Tap(logbook, "Filter_OnClicked");
            var filter = Popup<FlightFilterDialog>();
            DateRange(filter, "DateRangeOnClicked_OnClicked", DateTime.Today.AddDays(-10), DateTime.Today);
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() == filter);
            Tap(filter, "OK_OnClicked");
            Until(() => Column(logbook, "AircraftDescription").Count == 21);
            Tap(logbook, "Print");

            // Print writes logbook.pdf somewhere under the test folder; every subfolder is
            // searched and exactly one file is expected.
            var pages = PdfTexts(Directory.GetFiles(_folder, "logbook.pdf", SearchOption.AllDirectories).Single());
            Assert.Equal(3, pages.Count);
            Assert.Contains(Phone, pages[0]);
            Assert.Contains(DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd") + " to " + DateTime.Today.ToString("yyyy-MM-dd"), pages[0]);
            Assert.Contains("Total Flights 21", pages[0]);
            // After the cover come twenty flights a page, so 21 flights fill pages of 20 and 1,
            // counted by how often the aircraft's description appears.
            Assert.Equal(new[] { 20, 1 }, pages.Skip(1).Select(page => page.Split("Mavic 3").Length - 1));
            // The excluded flight's default location, FIELD 20, must appear on no page.
            Assert.DoesNotContain("FIELD 20", string.Join(" ", pages));
        }

        [Theory]
        [InlineData(true, null, null)]
        [InlineData(true, "HANGAR FIELD", null)]
        [InlineData(false, "HANGAR FIELD", "AircraftId may not be empty")]
        [InlineData(true, "AB", "Location Not long enough")]
        public void FlightLoggedByHandIsStoredAndPushedOnlyWithAnAircraftAndALocationOfThreeLetters(bool pickAircraft, string typedLocation, string error)
        {
            // Four cases: an aircraft chosen with a location from the list, the same with a typed
            // location, no aircraft (refused at save), and a two-letter location (refused at the
            // location dialog's OK).
            SignUp();
            var cessna = Aircraft("Cessna 150", 3);
            Seed("Aircraft", cessna);
            // The seeded flight supplies TABLE MOUNTAIN to the location list that the first case
            // picks from.
            Seed("AircraftFlight", Flight(cessna, 3, 600, 8, "TABLE MOUNTAIN"));
            SignIn();
            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");
            Tap(logbook, "Add_OnClicked");
            Until(() => Current is NewAircraftFlight);
            var page = Current;

            if (pickAircraft)
            {
                Tap(page, "AircraftLookup_OnClicked");
                Choose(Popup<AircraftSelectionDialog>(), "Description", "Cessna 150");
                // The landing types offered follow the aircraft's wing type.
                Tap(page, "Landing_OnClicked");
                // Picking Normal with cross wind is expected to store LandingType 8 and the
                // cross-wind flag.
                var landing = Popup<LandingSelectionDialog>();
                Tap(landing, "LandingType_OnClicked");
                Pick("Normal");
                Tap(landing, "CrossWind_OnClicked");
                Tap(landing, "OK_OnClicked");
            }
            Tap(page, "LocationLookup_OnClicked");
            var location = Popup<LocationSelectionDialog>();
            if (typedLocation == null)
            {
                Tap(location, "LocationLookup_OnClicked");
                Choose(Popup<LocationListDialog>(), "Location", "TABLE MOUNTAIN");
            }
            else
            {
                location.Descendants().OfType<Entry>().Single().Text = typedLocation;
            }
            Tap(location, "OK_OnClicked");
            // The short location is refused before the dialog closes: the alert is answered, the
            // dialog stays on the stack, and the logbook still holds only the seeded flight.
            if (typedLocation == "AB")
            {
                Answer(error, true);
                Assert.Contains(location, PopupNavigation.Instance.PopupStack);
                Assert.Single(_app.IocContainer.DatabaseManager.FetchUserLogbook());
                return;
            }
            Until(() => PopupNavigation.Instance.PopupStack.Count == 0);
            Tap(page, "Operation_OnClicked");
            var operation = _app.IocContainer.OperationHelper.OperationTypes().Last();
            Pick(operation.Key);
            Tap(page, "Save_OnClicked");

            // Without an aircraft, the save is refused, the page stays, and no new flight is
            // stored.
            if (error != null)
            {
                Answer(error, true);
                Assert.Same(page, Current);
                Assert.Single(_app.IocContainer.DatabaseManager.FetchUserLogbook());
                return;
            }
            Until(() => Current == logbook && _platform.Shown.Contains("Toast: Flight was saved"));
            var where = typedLocation ?? "TABLE MOUNTAIN";
            Until(() => Column(logbook, "AircraftDescription").Count == 2);
            // Before any push the service holds only the seeded flight, so its Id tells the new
            // flight apart when both share TABLE MOUNTAIN.
            var saved = _app.IocContainer.DatabaseManager.FetchUserLogbook().Single(flight => flight.Location == where && flight.Id != (string)ServiceRows("AircraftFlight")[0]["Id"]);
            Assert.Equal((cessna["Id"].ToString(), (short)8, true, operation.Value), (saved.AircraftId, saved.LandingType, saved.WasCrossWindLanding, saved.OperationType));

            // Run waits for the push; the service row must then carry the same location, aircraft
            // and landing type.
            Run(_app.IocContainer.AlvoroMobileClient.PushToCloud());
            var pushed = ServiceRows("AircraftFlight").Single(row => (string)row["Id"] == saved.Id);
            Assert.Equal((where, (string)cessna["Id"], 8), ((string)pushed["Location"], (string)pushed["AircraftId"], (int)pushed["LandingType"]));
        }

        [Fact]
        public void FlightOpensWithItsFieldsAGpsFlightWithItsMapAndReadOnlyAndAHandLoggedOneIsEdited()
        {
            // A flight with a transmitter position is shown with a map, making two children on the
            // page, and all its fields are read only. A flight without a position has a single
            // child and can be edited.
            SignUp();
            var mavic = Aircraft("Mavic 3", 1);
            Seed("Aircraft", mavic);
            var recorded = Flight(mavic, 1, 600, 8, "LIONS HEAD");
            recorded["Transmitter_Latitude"] = "-33.9249000";
            recorded["Transmitter_Longitude"] = "18.4241000";
            Seed("AircraftFlight", recorded, Flight(mavic, 2, 1200, 8, "TABLE MOUNTAIN"));
            SignIn();
            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");

            var page = Open<EditAircraftFlight>(logbook, "LIONS HEAD", "Location");
            Assert.Equal(new[] { "Mavic 3", "LIONS HEAD", "VLOS - Visual Line of Sight", "Normal" }, Texts(page, "Mavic 3", "LIONS HEAD", "VLOS", "Normal"));
            Assert.Equal(2, page.Children.Count);
            var map = page.FindByName<Xamarin.Forms.Maps.Map>("MapDisplay");
            Assert.Equal(new Xamarin.Forms.Maps.Position(-33.9249, 18.4241), map.Pins.Single().Position);
            // Each map-type button must switch the map to its own type.
            foreach (var (text, type) in new[] { ("STREET", Xamarin.Forms.Maps.MapType.Street), ("SAT", Xamarin.Forms.Maps.MapType.Satellite), ("HYBRID", Xamarin.Forms.Maps.MapType.Hybrid) })
            {
                page.Descendants().OfType<Button>().Single(button => button.Text == text).SendClicked();
                Assert.Equal(type, map.MapType);
            }
            // Landing, location and operation each answer with an alert instead of a popup, so the
            // stack stays empty.
            Tap(page, "Landing_OnClicked");
            Answer("Flight is READ ONLY", true);
            Tap(page, "LocationLookup_OnClicked");
            Answer("recorded with a location specified", true);
            Tap(page, "Operation_OnClicked");
            Answer("recorded with an operation type specified", true);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Tap(page, "Cancel_OnClicked");
            Until(() => Current == logbook);

            page = Open<EditAircraftFlight>(logbook, "TABLE MOUNTAIN", "Location");
            Assert.Single(page.Children);
            Tap(page, "LocationLookup_OnClicked");
            var location = Popup<LocationSelectionDialog>();
            location.Descendants().OfType<Entry>().Single().Text = "DEVILS PEAK";
            Tap(location, "OK_OnClicked");
            Until(() => PopupNavigation.Instance.PopupStack.Count == 0);
            // The page's only entry takes the description stored with the flight.
            page.Descendants().OfType<Entry>().Single().Text = "Windy";
            Tap(page, "Save_OnClicked");

            Until(() => Current == logbook && _platform.Shown.Contains("Toast: Flight was saved"));
            var saved = _app.IocContainer.DatabaseManager.FetchUserLogbook().Single(flight => flight.Location == "DEVILS PEAK");
            Assert.Equal("Windy", saved.Description);
            Assert.Contains("DEVILS PEAK", Column(logbook, "Location"));
        }

        [Fact]
        public void OnlyAnOpenFlightOffersCloseWhichClosesIt()
        {
            SignUp();
            var mavic = Aircraft("Mavic 3", 1);
            Seed("Aircraft", mavic);
            var open = Flight(mavic, 1, 600, 8, "RUNWAY ONE");
            open["FlightIsOpen"] = true;
            Seed("AircraftFlight", open, Flight(mavic, 2, 600, 8, "RUNWAY TWO"));
            SignIn();
            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");
            // Only the seeded flight with FlightIsOpen set shows OPEN in the list; the other shows
            // empty text.
            Assert.Equal(new[] { "OPEN", "" }, Column(logbook, "FlightOpenDescription"));

            var page = Open<EditAircraftFlight>(logbook, "RUNWAY TWO", "Location");
            // A closed flight's page has no Close toolbar item at all.
            Assert.DoesNotContain(page.ToolbarItems, item => item.Text == "Close");
            Tap(page, "Cancel_OnClicked");
            Until(() => Current == logbook);
            page = Open<EditAircraftFlight>(logbook, "RUNWAY ONE", "Location");
            Assert.Contains("FLIGHT IS OPEN", Texts(page, "FLIGHT IS OPEN"));
            // Close is a toolbar item, tapped by its text. After the confirmation, the stored
            // flight is closed and the list's OPEN text disappears.
            Tap(page, "Close");
            Answer("Are you sure you would like to close this flight?", true);

            Until(() => Current == logbook && _platform.Shown.Contains("Toast: Flight was closed"));
            Assert.False(_app.IocContainer.DatabaseManager.FetchAircraftFlight((string)open["Id"]).FlightIsOpen);
            Until(() => Column(logbook, "FlightOpenDescription").SequenceEqual(new[] { "", "" }));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FlightIsDeletedOnlyAfterTheConfirmationAndLeavesTheLogbook(bool confirm)
        {
            // Declining leaves the page open and both flights listed. Confirming removes the
            // flight from the list, yet after a push the service still holds it, with
            // IsDeletedByUser set.
            SignUp();
            var mavic = Aircraft("Mavic 3", 1);
            Seed("Aircraft", mavic);
            var doomed = Flight(mavic, 1, 600, 8, "RUNWAY ONE");
            Seed("AircraftFlight", doomed, Flight(mavic, 2, 600, 8, "RUNWAY TWO"));
            SignIn();
            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");

            var page = Open<EditAircraftFlight>(logbook, "RUNWAY ONE", "Location");
            Tap(page, "Delete_OnClicked");
            Answer("Are you sure you would like to delete the flight?", confirm);

            if (!confirm)
            {
                Assert.Same(page, Current);
                Assert.Equal(new[] { "RUNWAY ONE", "RUNWAY TWO" }, Column(logbook, "Location"));
                return;
            }
            Until(() => Current == logbook && _platform.Shown.Contains("Toast: Flight was deleted"));
            Until(() => Column(logbook, "Location").SequenceEqual(new[] { "RUNWAY TWO" }));
            Run(_app.IocContainer.AlvoroMobileClient.PushToCloud());
            Assert.True((bool)ServiceRows("AircraftFlight").Single(row => (string)row["Id"] == (string)doomed["Id"])["IsDeletedByUser"]);
        }

        [Theory]
        [InlineData(true, true, false, "Flight was recorded with connectivity - no problem.", "Flight was recorded with GPS position - no problem.")]
        [InlineData(true, false, true, "Flight was not recorded with connectivity, which compromised safety.", "Flight was recorded with GPS position - no problem.")]
        [InlineData(false, false, false, "Flight was not recorded with connectivity, which compromised safety.", "Flight was not recorded with GPS position, which compromised safety.")]
        public void ComplianceShowsConnectivityGpsAndTheZonesTheFlightViolated(bool gps, bool connectivity, bool inZone, string connectivityAnswer, string gpsAnswer)
        {
            // The connectivity and GPS answers follow the flight's HadConnectivity flag and
            // whether transmitter coordinates were seeded. In these cases, the safe-location
            // result depends only on whether a zone item was stored for the flight.
            SignUp();
            var mavic = Aircraft("Mavic 3", 1);
            Seed("Aircraft", mavic);
            var flight = Flight(mavic, 1, 600, 8, "RONDEBOSCH");
            flight["HadConnectivity"] = connectivity;
            if (gps)
            {
                flight["Transmitter_Latitude"] = "-33.9400000";
                flight["Transmitter_Longitude"] = "18.4600000";
            }
            Seed("AircraftFlight", flight);
            if (inZone)
            {
                // The zone item is tied to the flight by AircraftFlightId and is not agreed, so it
                // is listed as violated.
                Seed("AircraftFlightNoFlyZoneItem", new JObject
                {
                    ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["AircraftFlightId"] = flight["Id"], ["Description"] = "Groote Schuur Hospital",
                    ["Authority"] = "CAA", ["ZoneType"] = 0, ["ZoneCategory"] = 1, ["RangeAllowedMetres"] = 2000, ["Latitude"] = "-33.9410", ["Longitude"] = "18.4630",
                    ["HasAgreed"] = false
                });
            }
            SignIn();
            var page = Open<EditAircraftFlight>(Menu<LogbookBrowse>("OnLogbookTapped"), "RONDEBOSCH", "Location");

            Tap(page, "Compliance_OnClicked");
            var compliance = Popup<ComplianceDialog>();
            Tap(compliance, "Connectivity_OnClicked");
            Answer(connectivityAnswer, true);
            Tap(compliance, "Gps_OnClicked");
            Answer(gpsAnswer, true);
            Tap(compliance, "SafeLocation_OnClicked");
            if (!inZone)
            {
                Answer("Flight was recorded with full safety compliance - no problem.", true);
                return;
            }
            var violated = Popup<ViolatedLocationsDialog>();
            Assert.Contains("It was unsafe / illegal to fly at the location for the following reason/s:", Texts(violated, "It was unsafe"));
            Assert.Contains("Groote Schuur Hospital", Texts(violated, "Groote Schuur Hospital"));
        }

        #endregion

        #region Rules the jobs rest on

        /// <summary>
        /// The filter keeps the flights of the wing types asked for (an aircraft of no known wing type always, a flight
        /// whose aircraft is gone never) and whole days from the start day to the stop day.
        /// </summary>
        [Theory]
        [InlineData(true, false, false, "Cessna 150 first day|Cessna 150 last day|Kite last day")]
        [InlineData(false, true, true, "Bell 47 first day|Kite last day|Mavic 3 first day")]
        public void FilterKeepsTheWingTypesAskedForAndWholeDaysOfTheRange(bool fixedWing, bool rotaryWing, bool multiRotor, string expected)
        {
            SignUp();
            // The aircraft of wing type 0 is kept in both cases. Sold is never seeded, so its
            // flight has no aircraft and is never listed.
            var aircraft = new[] { Aircraft("Cessna 150", 3), Aircraft("Bell 47", 2), Aircraft("Mavic 3", 1), Aircraft("Kite", 0) };
            Seed("Aircraft", aircraft);
            var first = DateTime.Today.AddDays(-10);
            var last = DateTime.Today.AddDays(-5);
            var flights = new List<JObject>
            {
                Flight(aircraft[0], 0, 60, 8, "first day"), Flight(aircraft[0], 0, 60, 8, "last day"), Flight(aircraft[0], 0, 60, 8, "day after"),
                Flight(aircraft[0], 0, 60, 8, "day before"), Flight(aircraft[1], 0, 60, 8, "first day"), Flight(aircraft[2], 0, 60, 8, "first day"),
                Flight(aircraft[3], 0, 60, 8, "last day"), Flight(Aircraft("Sold", 3), 0, 60, 8, "last day")
            };
            // The start times sit at the edges of the range: 01:00 on the first day, 23:00 on the
            // last day, 30 minutes into the day after, and 30 minutes before the first day.
            var starts = new Dictionary<string, DateTime>
            {
                { "first day", first.AddHours(1) }, { "last day", last.AddHours(23) }, { "day after", last.AddDays(1).AddMinutes(30) }, { "day before", first.AddMinutes(-30) }
            };
            flights.ForEach(flight => flight["StartTime"] = starts[(string)flight["Location"]]);
            Seed("AircraftFlight", flights.ToArray());
            SignIn();
            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");

            ((LogbookBrowseViewModel)logbook.BindingContext).SetFilter(5, fixedWing, rotaryWing, multiRotor, first.AddHours(12), last);

            // The filter got the first day at noon and the last day at midnight, yet it keeps the
            // 01:00 and 23:00 flights, so both ends are taken as whole days. The two flights
            // outside the range are dropped.
            var listed = Column(logbook, "AircraftDescription").Zip(Column(logbook, "Location"), (description, location) => description + " " + location).OrderBy(x => x);
            Assert.Equal(expected, string.Join("|", listed));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PrintOfAnEmptyLogbookOnlyToastsAndAnAllTimeCoverHasNoRange(bool withFlights)
        {
            // With no flights, Print only raises the "Nothing to print" toast and writes no file.
            // With one flight and no filter set, the cover shows LOGBOOK and no " to ", so no date
            // range is printed.
            SignUp();
            var mavic = Aircraft("Mavic 3", 1);
            Seed("Aircraft", mavic);
            Seed("AircraftFlight", withFlights ? new[] { Flight(mavic, 1, 600, 8) } : new JObject[0]);
            SignIn();

            Tap(Menu<LogbookBrowse>("OnLogbookTapped"), "Print");

            var printed = Directory.GetFiles(_folder, "logbook.pdf", SearchOption.AllDirectories);
            Assert.Equal(withFlights, _platform.Shown.All(line => line != "Toast: Nothing to print"));
            Assert.Equal(withFlights ? 1 : 0, printed.Length);
            if (withFlights)
            {
                var cover = PdfTexts(printed.Single())[0];
                Assert.Contains("LOGBOOK", cover);
                Assert.DoesNotContain(" to ", cover);
            }
        }

        [Theory]
        [InlineData("Close")]
        [InlineData("Delete_OnClicked")]
        public void CloseAndDeleteAskNothingAndChangeNothingWhileASyncRuns(string handler)
        {
            SignUp();
            var mavic = Aircraft("Mavic 3", 1);
            Seed("Aircraft", mavic);
            var open = Flight(mavic, 1, 600, 8, "RUNWAY ONE");
            open["FlightIsOpen"] = true;
            Seed("AircraftFlight", open);
            SignIn();
            var page = Open<EditAircraftFlight>(Menu<LogbookBrowse>("OnLogbookTapped"), "RUNWAY ONE", "Location");

            // Sets the flag the app uses for a sync in progress. Both handlers must then show only
            // the busy alert, leave no other alert open, and change neither of the flight's flags.
            _app.IocContainer.LockManager.SetSynchronisationFlag(true);
            Tap(page, handler);

            Answer("Busy synchronising with the cloud. Please try again in a few seconds.", true);
            Assert.Empty(_platform.OpenAlerts);
            var flight = _app.IocContainer.DatabaseManager.FetchAircraftFlight((string)open["Id"]);
            Assert.Equal((true, false), (flight.FlightIsOpen, flight.IsDeletedByUser));
            Assert.Same(page, Current);
        }

        #endregion

        #region Driving the app

        /// <summary>
        /// Taps the row of the popup's list whose item has the value in the property and waits for the popup to close.
        /// </summary>
        private void Choose(PopupPage popup, string property, string value)
        {
            // Waiting for the popup to leave the stack ensures the choice has closed it before the
            // caller moves on.
            TapRow(popup, property, value);
            Until(() => !PopupNavigation.Instance.PopupStack.Contains(popup));
        }

        /// <summary>
        /// The texts of the labels of the page that start with (or are, or end with) one of the given texts.
        /// </summary>
        private static List<string> Texts(Element page, params string[] starts)
        {
            // A label counts when it starts or ends with any of the given texts; with no texts
            // given, the result is empty.
            return Texts(page, false).Where(text => starts.Any(start => text.StartsWith(start) || text.EndsWith(start))).ToList();
        }

        /// <summary>
        /// The texts of the labels in the layout that holds the label with the given text, joined by spaces.
        /// </summary>
        private static string Row(Element page, string text)
        {
            // First throws if no label has exactly the text, and the cast throws if the label's
            // parent is not a Layout<View>.
            var label = page.Descendants().OfType<Label>().First(x => x.Text == text);
            return string.Join(" ", ((Layout<View>)label.Parent).Children.OfType<Label>().Select(x => x.Text));
        }

        /// <summary>
        /// The text each page of the PDF shows, its strings joined by spaces.
        /// </summary>
        private static List<string> PdfTexts(string file)
        {
            // PageText supplies each page's strings. The list holds one entry per page in order,
            // so for the logbook the cover comes first.
            return PdfReader.Open(file, PdfDocumentOpenMode.ReadOnly).Pages.Cast<PdfPage>().Select(page => string.Join(" ", PageText(page))).ToList();
        }

        #endregion

        #region The service's data

        /// <summary>
        /// A closed flight of the aircraft, the given days ago, lasting the given seconds, with the landing type.
        /// </summary>
        private JObject Flight(JObject aircraft, int daysAgo, long seconds, short landingType, string location = null)
        {
            // Days are counted back from now, so a flight zero days ago starts at the current
            // time. StopTime and HobbsMeter agree by construction. The default location, FIELD
            // plus the days ago, makes each day's flights findable by text. The description and
            // wing type are copied from the aircraft row, OperationType is always 1, and
            // FlightIsOpen is left out for callers to set.
            var start = DateTime.Now.AddDays(-daysAgo);
            return new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["AircraftId"] = aircraft["Id"], ["AircraftDescription"] = aircraft["Description"],
                ["WingType"] = aircraft["WingType"], ["StartTime"] = start,
                ["StopTime"] = start.AddSeconds(seconds), ["HobbsMeter"] = seconds, ["LandingType"] = landingType, ["OperationType"] = 1,
                ["Location"] = location ?? "FIELD " + daysAgo
            };
        }

        #endregion
    }
}
