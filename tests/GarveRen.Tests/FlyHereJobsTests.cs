using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alvoro.Constants;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using GarveRen.Managers;
using GarveRen.Screens;
using GarveRen.Screens.Dialogs;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// "Can I fly here", the restricted places around a position and the live flight, from the app's start: a user
    /// whose profile (with a licence date) and aircraft the service holds signs in on a fresh device, with the GPS
    /// at the position GARVEREN_GPS names and the zones and airports in the service's legality.json.
    /// </summary>
    [Collection("Cloud service")]
    public class FlyHereJobsTests : AppDriver
    {
        /// <summary>
        /// The same names go into the legality file and into the expected rows and stored
        /// descriptions, so the expected texts follow the file by construction.
        /// </summary>
        private const string Hospital = "Groote Schuur Hospital";
        private const string Airport = "Cape Town International";
        private const string Parliament = "Parliament";

        // The hospital zone is 2000 m around -33.9, 18.4; these points lie 1990 m and 2010 m north of its centre.
        private const string JustInsideHospital = "-33.8821035,18.4000000";
        /// <summary>
        /// The two latitudes differ by 0.0001799 degrees, about 20 m, so each point sits 10 m from
        /// the edge of the 2000 m zone. The longitude is the centre's, so the distance runs purely
        /// north to south.
        /// </summary>
        private const string JustOutsideHospital = "-33.8819236,18.4000000";

        // Within the hospital zone, the parliament's absolute no-fly zone and the airport's range at once.
        private const string InsideAll = "-33.9030000,18.4030000";

        /// <summary>
        /// xUnit builds a fresh instance for each test, so the legality file is rewritten before
        /// every test. InsideAll works out at about 430 m from the hospital centre (2000 m zone),
        /// about 290 m from the parliament centre (1000 m zone) and about 4.7 km from the airport
        /// (5 km range). That is why the live-flight tests wait for three illegal locations.
        /// </summary>
        public FlyHereJobsTests()
        {
            // The airport item carries its range in kilometres and a frequency list. Its single
            // TOWER entry is the text the frequencies dialog is later expected to show.
            WriteLegality(
                Zone(Hospital, 1, -33.9, 18.4, 2000),
                Zone(Parliament, 0, -33.905, 18.405, 1000),
                new JObject
                {
                    ["ItemType"] = 1,
                    ["AirportItem"] = new JObject
                    {
                        ["Description"] = Airport, ["Identifier"] = "FACT", ["AirportType"] = 4, ["Latitude"] = "-33.9200", ["Longitude"] = "18.4500",
                        ["RangeAllowedKilometres"] = 5, ["AirportFrequencies"] = new JArray(new JObject { ["Description"] = "TOWER", ["FrequencyMhz"] = 118.1 })
                    }
                });
        }

        #region Jobs

        /// <summary>
        /// Three cases. Just inside the zone lists only the hospital, in red. Just outside answers
        /// yes, and the safe-location button opens a dialog showing SAFE LOCATION. With no
        /// position, the button raises an alert instead of a dialog.
        /// </summary>
        [Theory]
        [InlineData(JustInsideHospital, "No, you cannot fly here", Hospital)]
        [InlineData(JustOutsideHospital, "Yes, you can fly here", "SAFE LOCATION")]
        [InlineData(null, "No GPS position", "GPS location has not been established")]
        public void CanIFlyHereAnswersForTheCurrentPositionAndListsTheZonesItIsIn(string gps, string answer, string shown)
        {
            // Setting the variable to null removes it, which is how the null case starts the app
            // without a position.
            Environment.SetEnvironmentVariable("GARVEREN_GPS", gps);
            SignUp();
            SignIn();

            // Each tap opens the next popup in turn: the location-services dialog, the choice
            // dialog, then the dialog with the answer.
            Tap(Root.Master, "OnCanIFlyHereTapped");
            Tap(Popup<LocationServicesDialog>(), "CanIFlyHere_OnClicked");
            Tap(Popup<CanIFlyHereChoiceDialog>(), "CurrentLocation_OnClicked");
            var dialog = Popup<CanIFlyHereDialog>();
            // The answer appears only after the position has been checked, so the test polls for
            // the text rather than reading it once.
            Until(() => Shows(dialog, answer));
            Tap(dialog, "SafeLocation_OnClicked");

            // What the safe-location button opens depends on the case, so each branch checks a
            // different kind of result.
            if (gps == null)
            {
                Answer(shown, true);
            }
            else if (gps == JustOutsideHospital)
            {
                Assert.True(Shows(Popup<SafeLocationDialog>(), shown));
            }
            else
            {
                // Only the hospital row is expected. The point is 1990 m from the hospital centre,
                // about 2.6 km from the parliament centre (1000 m zone) and about 6.2 km from the
                // airport (5 km range).
                Assert.Equal(new[] { (shown, Color.Red) }, Rows(Popup<ViolatedLocationsDialog>()));
            }
        }

        /// <summary>
        /// With a seeded flight, the map opens centred on that flight's transmitter position;
        /// without one, it opens at the position given in the second case. The tapped point -33.9,
        /// 18.39 lies about 920 m west of the hospital centre, about 1.5 km from the parliament
        /// centre and about 6 km from the airport, so only the hospital is violated.
        /// </summary>
        [Theory]
        [InlineData(true, -33.95, 18.45)]
        [InlineData(false, 36.2382224, -113.7747159)]
        public void CanIFlyThereStartsAtTheLastFlightChecksTheTappedPointAndGoesBackToTheMap(bool withLastFlight, double startLatitude, double startLongitude)
        {
            SignUp();
            if (withLastFlight)
            {
                // Seeded between SignUp and SignIn like every other row here; only its transmitter
                // position matters to where the map starts.
                Seed("AircraftFlight", new JObject
                {
                    ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["Location"] = "FIELD", ["StartTime"] = DateTime.Now.AddDays(-2),
                    ["Transmitter_Latitude"] = "-33.9500000", ["Transmitter_Longitude"] = "18.4500000"
                });
            }
            SignIn();

            Tap(Root.Master, "OnCanIFlyHereTapped");
            Tap(Popup<LocationServicesDialog>(), "CanIFlyHere_OnClicked");
            Tap(Popup<CanIFlyHereChoiceDialog>(), "FutureLocation_OnClicked");
            var map = MapOf(Popup<CanIFlyHereMapChoiceDialog>());
            // Position is a struct compared by value, so the centre must match the seeded
            // coordinates exactly.
            Assert.Equal(new Position(startLatitude, startLongitude), map.VisibleRegion.Center);

            // Simulates a tap on the map at the point to check; OK then hands that point to the
            // future-location dialog.
            map.SendMapClicked(new Position(-33.9, 18.39));
            Tap(Popup<CanIFlyHereMapChoiceDialog>(), "OK_OnClicked");
            var future = Popup<CanIFlyHereFutureDialog>();
            Until(() => Shows(future, "No, you cannot fly there"));
            Tap(future, "SafeLocation_OnClicked");
            Assert.Equal(new[] { (Hospital, Color.Red) }, Rows(Popup<ViolatedLocationsDialog>()));
            // The back button closes the violated list and leaves the future dialog on top.
            PopupNavigation.Instance.PopupStack.Last().SendBackButtonPressed();

            // Reopening the map from the future dialog must centre on the point chosen last and
            // show one pin there, rather than starting again from the last flight.
            Tap(Popup<CanIFlyHereFutureDialog>(), "Location_OnClicked");
            map = MapOf(Popup<CanIFlyHereMapChoiceDialog>());
            Assert.Equal(new Position(-33.9, 18.39), map.VisibleRegion.Center);
            Assert.Equal(new Position(-33.9, 18.39), map.Pins.Single().Position);
        }

        [Fact]
        public void EachViolatedPlaceOpensItsDialogAndPermissionsAreKeptWithTheFlightReadOnly()
        {
            // InsideAll puts the pilot in all three zones, so all three rows start red and each
            // can be granted separately.
            Environment.SetEnvironmentVariable("GARVEREN_GPS", InsideAll);
            SignUp();
            Seed("Aircraft", Aircraft("Mavic 3", 1, false));
            SignIn();
            var live = OpenLiveFlight("Mavic 3");
            var model = (LiveFlightDialogViewModel)live.BindingContext;
            // Waits for the position check to finish with all three zones listed before the list
            // is opened.
            Until(() => model.IllegalLocations.Count == 3 && !model.IsCheckingLegalLocation);
            Tap(live, "SafetyIndex_OnClicked");
            Tap(Popup<SafetyDialog>(), "SafeLocation_OnClicked");
            var violated = Popup<ViolatedLocationsDialog>();
            // The rows come in the order the zones were written to the legality file: hospital,
            // parliament, airport.
            Assert.Equal(new[] { (Hospital, Color.Red), (Parliament, Color.Red), (Airport, Color.Red) }, Rows(violated));

            // Inside the airport dialog, the frequency and map dialogs only display information.
            // The permission button is what turns the airport row green and returns to the list,
            // while the other two rows stay red.
            TapRow(violated, Airport);
            var airport = Popup<AirportDialog>();
            Tap(airport, "Frequency_OnClicked");
            Assert.True(Shows(Popup<FrequenciesDialog>(), "TOWER"));
            Tap(Popup<FrequenciesDialog>(), "OK_OnClicked");
            Tap(Popup<AirportDialog>(), "Map_OnClicked");
            // The map is taken from the popup's descendants and told it is ready. After that it
            // holds exactly two pins, the user's and then the airport's.
            var map = Popup<ViolatedLocationMapDialog>().Descendants().OfType<ViolatedLocationMap>().Single();
            map.SendMapReady();
            Assert.Equal(new[] { "Your Location", Airport }, map.Pins.Select(pin => pin.Label));
            Tap(Popup<ViolatedLocationMapDialog>(), "OK_OnClicked");
            Tap(Popup<AirportDialog>(), "Permission_OnClicked");
            // Granting permission closes the airport dialog, so the test waits until that same
            // list instance is back on top before reading its rows.
            Until(() => PopupNavigation.Instance.PopupStack.Last() == violated);
            Assert.Equal(new[] { (Hospital, Color.Red), (Parliament, Color.Red), (Airport, Color.Green) }, Rows(violated));

            // The parliament row opens the absolute no-fly dialog. The hospital row opens the
            // ordinary no-fly dialog, which shows the first entry of each HospitalHelper list.
            TapRow(violated, Parliament);
            Assert.True(Shows(Popup<AbsoluteNoFlyZoneDialog>(), "ABSOLUTE NO-FLY ZONE"));
            Tap(Popup<AbsoluteNoFlyZoneDialog>(), "OK_OnClicked");
            TapRow(violated, Hospital);
            var hospital = Popup<NoFlyZoneDialog>();
            Assert.True(Shows(hospital, "HOSPITAL") && Shows(hospital, GarveRen.Helpers.HospitalHelper.WhyList()[0]) && Shows(hospital, GarveRen.Helpers.HospitalHelper.DontList()[0]));
            Tap(hospital, "OK_OnClicked");

            // The row for all permissions grants the rest, closes the list and makes the location count as legal.
            Tap(Popup<ViolatedLocationsDialog>(), "Permission_OnClicked");
            Until(() => PopupNavigation.Instance.PopupStack.Last() is SafetyDialog && model.IsLegalLocation);
            Assert.Equal(new[] { Color.Green, Color.Green, Color.Green }, Rows(violated).Select(row => row.Item2));
            Tap(Popup<SafetyDialog>(), "OK_OnClicked");
            // With wingType 1, Fly skips the landing dialog.
            Fly(live, wingType: 1);

            // The only logbook flight is the one just flown. Its permissions are stored per
            // flight: the airport in one row and each no-fly zone in a row of its own with
            // HasAgreed set, sorted here so stored order does not matter.
            var flight = _app.IocContainer.DatabaseManager.FetchUserLogbook().Single();
            Assert.True(_app.IocContainer.DatabaseManager.Fetch_AircraftFlightAirportItemList().Single(row => row.AircraftFlightId == flight.Id).HasAgreed);
            Assert.Equal(new[] { Hospital, Parliament }, _app.IocContainer.DatabaseManager.Fetch_AircraftFlightNoFlyZoneItemList()
                .Where(row => row.AircraftFlightId == flight.Id && row.HasAgreed).Select(row => row.Description).OrderBy(x => x));

            // In the logbook the flight's list shows what was agreed and changes nothing.
            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");
            var list = logbook.Descendants().OfType<ListView>().Single();
            // Row 0 is the only flight, and tapping it opens its edit page.
            list.NotifyRowTapped(0, null);
            Until(() => Current is EditAircraftFlight);
            Tap(Current, "Compliance_OnClicked");
            Tap(Popup<ComplianceDialog>(), "SafeLocation_OnClicked");
            var historical = Popup<ViolatedLocationsDialog>();
            // The stored permissions come back green when the flight is reopened. The permission
            // button there only reports READ ONLY and changes no colour.
            Assert.Equal(3, Rows(historical).Count(row => row.Item2 == Color.Green));
            Tap(historical, "Permission_OnClicked");
            Answer("READ ONLY", true);
            Assert.True(Rows(historical).All(row => row.Item2 == Color.Green));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        public void FlightFromTheMenuIsStartedEndedReportedAndLogged(short wingType)
        {
            // The third comma-separated value, 120, later appears as parameter e of the start
            // record. The point is about 2.6 km from the parliament centre and 6.3 km from the
            // airport, so the location is legal.
            Environment.SetEnvironmentVariable("GARVEREN_GPS", JustOutsideHospital + ",120");
            SignUp();
            Seed("Aircraft", Aircraft("Bixler", wingType, false));
            SignIn();
            var live = OpenLiveFlight("Bixler");
            var model = (LiveFlightDialogViewModel)live.BindingContext;
            Until(() => model.IsLegalLocation);

            // After the flight plan gets an operation and a location, the test waits for the
            // safety index to reach 100, so Fly meets no warning.
            Tap(live, "SafetyIndex_OnClicked");
            Tap(Popup<SafetyDialog>(), "FlightPlan_OnClicked");
            Tap(Popup<FlightPlanDialog>(), "Operation_OnClicked");
            // OperationTypes is read as an ordered list of pairs: the picker offers the key, and
            // the flight stores the value, as the later check on OperationType shows.
            Pick(_app.IocContainer.OperationHelper.OperationTypes().ElementAt(1).Key);
            Tap(Popup<FlightPlanDialog>(), "Location_OnClicked");
            Popup<LocationSelectionDialog>().Descendants().OfType<Entry>().Single().Text = "SIGNAL HILL";
            Tap(Popup<LocationSelectionDialog>(), "OK_OnClicked");
            Tap(Popup<FlightPlanDialog>(), "OK_OnClicked");
            Tap(Popup<SafetyDialog>(), "OK_OnClicked");
            Until(() => model.SafetyIndex == 100);
            Fly(live, wingType);

            var flight = _app.IocContainer.DatabaseManager.FetchUserLogbook().Single();
            Assert.False(flight.FlightIsOpen);
            Assert.Equal(("SIGNAL HILL", _app.IocContainer.OperationHelper.OperationTypes().ElementAt(1).Value, 100), (flight.Location, flight.OperationType, (int)flight.CompliancePercentage));
            // The stop time must equal the start time plus the Hobbs meter seconds.
            Assert.Equal(flight.StartTime.AddSeconds(flight.HobbsMeter), flight.StopTime);
            // The start record carries the GPS texts exactly as given (seven decimals kept), the
            // third GPS value and the flight's id. Exactly one finish record is expected.
            var start = Records("Lf/S").Single()["Parameters"];
            Assert.Equal(("-33.8819236", "18.4000000", "120", flight.Id), ((string)start["c"], (string)start["d"], (string)start["e"], (string)start["f"]));
            Assert.Single(Records("Lf/F"));
            Assert.Contains(flight.Id, Column(Menu<LogbookBrowse>("OnLogbookTapped"), "Id"));

            // The next Fly Now starts with this flight's aircraft and location, and no aircraft picker opens.
            Tap(Root.Master, "OnFlyNowTapped");
            var next = (LiveFlightDialogViewModel)Popup<LiveFlightDialog>().BindingContext;
            _platform.Pump();
            Assert.IsType<LiveFlightDialog>(Top());
            Assert.Equal(("Bixler", "SIGNAL HILL"), (next.AircraftDescription, next.Location));
        }

        /// <summary>
        /// Both ways out drop the flight: cancelling and confirming, or ending a flight under a
        /// minute and declining to keep it. Either way no flight stays, even among deleted ones,
        /// and no zone item stays. A record under "Lf/C" is written and none under "Lf/F".
        /// </summary>
        [Theory]
        [InlineData("ButtonCancel_OnClicked", "cancel the flight?", true)]
        [InlineData("EndFlight_OnClicked", "less than 1 minute", false)]
        public void FlightCancelledOrNotKeptIsRemovedAndReported(string button, string question, bool answer)
        {
            Environment.SetEnvironmentVariable("GARVEREN_GPS", InsideAll);
            SignUp();
            Seed("Aircraft", Aircraft("Bixler", 3, false));
            SignIn();
            var live = OpenLiveFlight("Bixler");
            var model = (LiveFlightDialogViewModel)live.BindingContext;
            Until(() => model.IllegalLocations.Count == 3 && !model.IsCheckingLegalLocation);

            // At InsideAll the flight is not safe, so starting asks for confirmation first. The
            // test then waits until an open flight is stored before leaving it.
            Tap(live, "StartFlight_OnClicked");
            Answer("not completely safe or legal", true);
            Until(() => _app.IocContainer.DatabaseManager.FetchUserLogbook().Any(flight => flight.FlightIsOpen));
            Tap(Popup<LiveFlightProgressDialog>(), button);
            Answer(question, answer);

            Until(() => PopupNavigation.Instance.PopupStack.Count == 0 && Records("Lf/C").Any());
            Assert.Empty(_app.IocContainer.DatabaseManager.FetchUserLogbookIncludingDeletedFlights());
            Assert.Empty(_app.IocContainer.DatabaseManager.Fetch_AircraftFlightNoFlyZoneItemList());
            Assert.Empty(Records("Lf/F"));
        }

        [Fact]
        public void FlyNowIsRefusedWithoutAnActiveAircraft()
        {
            // The only aircraft is seeded with the third argument true, where the other tests pass
            // false. Fly Now then only raises the alert and leaves no popup open.
            SignUp();
            Seed("Aircraft", Aircraft("Old Heli", 2, true));
            SignIn();

            Tap(Root.Master, "OnFlyNowTapped");

            Answer("No aircraft defined", true);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        #endregion

        #region Rules

        /// <summary>
        /// While flying, the position is checked again at the service only once the pilot is more than 30 m from where
        /// the last check was made; a smaller move keeps the last answer.
        /// </summary>
        [Fact]
        public void LiveFlightChecksThePositionAgainOnlyAfterMovingMoreThan30Metres()
        {
            SignUp();
            Seed("Aircraft", Aircraft("Bixler", 3, false));
            SignIn();
            // MovingGps wraps the real container so that only its GPS is replaced. The dialog is
            // built directly with it rather than through the menu.
            var gps = MovingGps.Device(_app.IocContainer, JustOutsideHospital);
            var model = (LiveFlightDialogViewModel)new LiveFlightDialog(gps, _app.IocContainer.DatabaseManager.FetchAircraftList().Single().Id).BindingContext;
            Until(() => model.IsLegalLocation);

            MovingGps.Position = JustInsideHospital; // 20 m towards the hospital: inside its zone, but not checked again
            // The model copies the new latitude, which shows it read the move. Yet the 20 m step
            // is under the threshold, so the legal answer from the first check stands.
            Until(() => model.TransmitterLatitude == "-33.8821035");
            Assert.True(model.IsLegalLocation && !model.IsCheckingLegalLocation);

            MovingGps.Position = "-33.8822834,18.4000000"; // 40 m from where it was last checked
            // The new point is about 1970 m from the hospital centre, so the fresh check finds
            // that one zone.
            Until(() => !model.IsLegalLocation && model.IllegalLocations.Count == 1);
            Assert.Equal(Hospital, model.IllegalLocations.Single().NoFlyZoneItem.Description);
            // The model is disposed by hand, because nothing in this test closes the dialog.
            model.Dispose();
        }

        /// <summary>
        /// A new live flight takes the operation type and weather of the last flight only when that started less than
        /// 45 minutes ago.
        /// </summary>
        [Theory]
        [InlineData(44, true)]
        [InlineData(46, false)]
        public void NewLiveFlightTakesTheConditionsOfALastFlightUnder45MinutesOld(int minutesAgo, bool taken)
        {
            // 44 and 46 sit on either side of the 45-minute limit.
            SignUp();
            var aircraft = Aircraft("Bixler", 3, false);
            Seed("Aircraft", aircraft);
            // The seeded flight carries the conditions that may be copied; only its StartTime
            // differs between the cases.
            Seed("AircraftFlight", new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["AircraftId"] = aircraft["Id"], ["Location"] = "FIELD",
                ["StartTime"] = DateTime.Now.AddMinutes(-minutesAgo), ["OperationType"] = 2, ["WindSpeed"] = 15, ["WindDirection"] = 270, ["CloudCover"] = 3
            });
            SignIn();

            var model = (LiveFlightDialogViewModel)new LiveFlightDialog(_app.IocContainer, (string)aircraft["Id"]).BindingContext;

            // When the conditions are not taken, the model keeps its own starting values, 5 and
            // three zeros, which the test checks as they stand.
            Assert.Equal(taken ? (2, 15, 270, 3) : (5, 0, 0, 0), (model.OperationType, model.WindSpeed, model.WindDirection, model.CloudCover));
            model.Dispose();
        }

        #endregion

        #region Driving the app

        /// <summary>
        /// Fly Now from the menu: the aircraft picker opens by itself (no aircraft was flown before) and the aircraft
        /// is chosen.
        /// </summary>
        private LiveFlightDialog OpenLiveFlight(string aircraft)
        {
            // Taps the row whose Description matches, then waits until the model reports that
            // aircraft, because the dialog can appear before the aircraft is loaded.
            Tap(Root.Master, "OnFlyNowTapped");
            TapRow(Popup<AircraftSelectionDialog>(), "Description", aircraft);
            var live = Popup<LiveFlightDialog>();
            Until(() => ((LiveFlightDialogViewModel)live.BindingContext).AircraftDescription == aircraft);
            return live;
        }

        /// <summary>
        /// Starts the flight (accepting the warning when it is not fully safe), lets it run a second, ends it and keeps
        /// it, gives the landing for a non-multirotor, and waits until the flight's end is reported.
        /// </summary>
        private void Fly(LiveFlightDialog live, short wingType)
        {
            var model = (LiveFlightDialogViewModel)live.BindingContext;
            Tap(live, "StartFlight_OnClicked");
            // A flight below full safety raises the warning first; at 100 it starts at once.
            if (model.SafetyIndex != 100)
            {
                Answer("not completely safe or legal", true);
            }
            var progress = Popup<LiveFlightProgressDialog>();
            // One second of running is enough. The flight then lasts under a minute, which is why
            // ending it asks that question, and answering true keeps it.
            Until(() => model.Duration.TotalSeconds >= 1);
            Tap(progress, "EndFlight_OnClicked");
            Answer("less than 1 minute", true);
            // wingType 1 is the only case that skips the landing dialog.
            if (wingType != 1)
            {
                Tap(Popup<LandingSelectionDialog>(), "OK_OnClicked");
            }
            // The flight counts as ended only when every popup has closed and a record under
            // "Lf/F" exists.
            Until(() => PopupNavigation.Instance.PopupStack.Count == 0 && Records("Lf/F").Any());
        }

        private void TapRow(ViolatedLocationsDialog dialog, string description)
        {
            // A row is the first child layout of ListLayout that holds a label with exactly the
            // description, and First throws if there is none. The tap goes to the row's first tap
            // recognizer, and the pump lets the dialog it opens appear.
            var row = dialog.FindByName<StackLayout>("ListLayout").Children.Cast<StackLayout>()
                .First(x => x.Descendants().OfType<Label>().Any(label => label.Text == description));
            row.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(row);
            _platform.Pump();
        }

        /// <summary>
        /// The description and colour of each row of the list of violated places, in its order.
        /// </summary>
        private static List<(string, Color)> Rows(ViolatedLocationsDialog dialog)
        {
            // Each row must have a layout as its second child, with the description label as that
            // layout's first child; a row built any other way makes the casts throw.
            return dialog.FindByName<StackLayout>("ListLayout").Children.Cast<StackLayout>()
                .Select(row => (((Label)((StackLayout)row.Children[1]).Children[0]).Text, row.BackgroundColor)).ToList();
        }

        /// <summary>
        /// The dialog's map, once the platform has reported it loaded.
        /// </summary>
        private MapChoiceMap MapOf(CanIFlyHereMapChoiceDialog dialog)
        {
            // Raises MapReady and pumps the platform so the dialog can act on it before the caller
            // reads the centre or the pins.
            var map = dialog.Descendants().OfType<MapChoiceMap>().Single();
            map.SendMapReady();
            _platform.Pump();
            return map;
        }

        private static bool Shows(Element page, string text)
        {
            // Matches substrings, so a label with more text around the expected words still
            // counts.
            return Texts(page, false).Any(label => label.Contains(text));
        }

        #endregion

        /// <summary>
        /// The app's container with a GPS the test moves; everything else is the app's.
        /// </summary>
        public class MovingGps : DispatchProxy, IGpsManager
        {
            /// <summary>
            /// The real container, which receives every call except the GpsManager getter. Device
            /// sets it right after the proxy is made.
            /// </summary>
            private IIocContainer _device;

            /// <summary>
            /// Static, so one assignment moves every MovingGps at once. It holds
            /// "latitude,longitude", and the getters below ignore any further comma-separated
            /// field.
            /// </summary>
            public static string Position { get; set; }

            /// <summary>
            /// Handlers are discarded, so no change is ever pushed; a move is seen only when the
            /// position properties are read again.
            /// </summary>
            public event GpsManager.GpsAvailabilityChangedEventHandler GpsAvailabilityChanged { add { } remove { } }

            public event GpsManager.GpsPositionChangedEventHandler GpsPositionChanged { add { } remove { } }

            public double Altitude => 0;

            public bool HasLockOn => true;

            public bool IsAvailable => true;

            /// <summary>
            /// Parsed with the invariant culture so the decimal point reads the same on any
            /// machine; a null Position throws.
            /// </summary>
            public double Latitude => double.Parse(LatitudeText, System.Globalization.CultureInfo.InvariantCulture);

            public string LatitudeLongitudeText => Position;

            public string LatitudeText => Position.Split(',')[0];

            public double Longitude => double.Parse(LongitudeText, System.Globalization.CultureInfo.InvariantCulture);

            public string LongitudeText => Position.Split(',')[1];

            public void StopListening()
            {
            }

            /// <summary>
            /// Create returns an object that implements IIocContainer and derives from MovingGps,
            /// so the cast through object reaches the instance that stores the container.
            /// </summary>
            public static IIocContainer Device(IIocContainer device, string position)
            {
                Position = position;
                var proxy = Create<IIocContainer, MovingGps>();
                ((MovingGps)(object)proxy)._device = device;
                return proxy;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Every interface call lands here. The GpsManager getter returns this proxy, which
                // is the IGpsManager above, and any other member is invoked on the real container
                // by reflection, so an exception there arrives wrapped in
                // TargetInvocationException.
                return targetMethod.Name == "get_GpsManager" ? this : targetMethod.Invoke(_device, args);
            }
        }
    }
}
