using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using GarveRen.Host;
using GarveRen.Managers;
using GarveRen.Screens;
using GarveRen.Screens.Dialogs;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Pages;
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
    public class FlyHereJobsTests : IDisposable
    {
        private const string Email = "pilot@example.com";
        private const string Password = "secret";
        private const string Hospital = "Groote Schuur Hospital";
        private const string Airport = "Cape Town International";
        private const string Parliament = "Parliament";

        // The hospital zone is 2000 m around -33.9, 18.4; these points lie 1990 m and 2010 m north of its centre.
        private const string JustInsideHospital = "-33.8821035,18.4000000";
        private const string JustOutsideHospital = "-33.8819236,18.4000000";

        // Within the hospital zone, the parliament's absolute no-fly zone and the airport's range at once.
        private const string InsideAll = "-33.9030000,18.4030000";

        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "garveren-jobs15-" + Guid.NewGuid().ToString("N"));
        private HostPlatform _platform;
        private App _app;
        private string _userId;
        private string _ownerId;

        public FlyHereJobsTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_folder, "device"));
            Environment.SetEnvironmentVariable("GARVEREN_SERVICE_DIR", Path.Combine(_folder, "service"));
            Environment.SetEnvironmentVariable("GARVEREN_GPS", null);
            // As in a new process, no map dialog of an earlier test listens for the maps.
            MessagingCenter.Unsubscribe<string, string>("MapReady", "MapReady");
            MessagingCenter.Unsubscribe<string, string>("MapCoordinatesSelected", "MapCoordinatesSelected");
            Directory.CreateDirectory(ServiceFile(""));
            File.WriteAllText(ServiceFile("legality.json"), new JArray(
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
                }).ToString());
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GARVEREN_GPS", null);
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        #region Jobs

        [Theory]
        [InlineData(JustInsideHospital, "No, you cannot fly here", Hospital)]
        [InlineData(JustOutsideHospital, "Yes, you can fly here", "SAFE LOCATION")]
        [InlineData(null, "No GPS position", "GPS location has not been established")]
        public void CanIFlyHereAnswersForTheCurrentPositionAndListsTheZonesItIsIn(string gps, string answer, string shown)
        {
            Environment.SetEnvironmentVariable("GARVEREN_GPS", gps);
            SignUp();
            SignIn();

            Tap(Root.Master, "OnCanIFlyHereTapped");
            Tap(Popup<LocationServicesDialog>(), "CanIFlyHere_OnClicked");
            Tap(Popup<CanIFlyHereChoiceDialog>(), "CurrentLocation_OnClicked");
            var dialog = Popup<CanIFlyHereDialog>();
            Until(() => Shows(dialog, answer));
            Tap(dialog, "SafeLocation_OnClicked");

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
                Assert.Equal(new[] { (shown, Color.Red) }, Rows(Popup<ViolatedLocationsDialog>()));
            }
        }

        [Theory]
        [InlineData(true, -33.95, 18.45)]
        [InlineData(false, 36.2382224, -113.7747159)]
        public void CanIFlyThereStartsAtTheLastFlightChecksTheTappedPointAndGoesBackToTheMap(bool withLastFlight, double startLatitude, double startLongitude)
        {
            SignUp();
            if (withLastFlight)
            {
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
            Assert.Equal(new Position(startLatitude, startLongitude), map.VisibleRegion.Center);

            map.SendMapClicked(new Position(-33.9, 18.39));
            Tap(Popup<CanIFlyHereMapChoiceDialog>(), "OK_OnClicked");
            var future = Popup<CanIFlyHereFutureDialog>();
            Until(() => Shows(future, "No, you cannot fly there"));
            Tap(future, "SafeLocation_OnClicked");
            Assert.Equal(new[] { (Hospital, Color.Red) }, Rows(Popup<ViolatedLocationsDialog>()));
            PopupNavigation.Instance.PopupStack.Last().SendBackButtonPressed();

            Tap(Popup<CanIFlyHereFutureDialog>(), "Location_OnClicked");
            map = MapOf(Popup<CanIFlyHereMapChoiceDialog>());
            Assert.Equal(new Position(-33.9, 18.39), map.VisibleRegion.Center);
            Assert.Equal(new Position(-33.9, 18.39), map.Pins.Single().Position);
        }

        [Fact]
        public void EachViolatedPlaceOpensItsDialogAndPermissionsAreKeptWithTheFlightReadOnly()
        {
            Environment.SetEnvironmentVariable("GARVEREN_GPS", InsideAll);
            SignUp();
            Seed("Aircraft", Aircraft("Mavic 3", 1, false));
            SignIn();
            var live = OpenLiveFlight("Mavic 3");
            var model = (LiveFlightDialogViewModel)live.BindingContext;
            Until(() => model.IllegalLocations.Count == 3 && !model.IsCheckingLegalLocation);
            Tap(live, "SafetyIndex_OnClicked");
            Tap(Popup<SafetyDialog>(), "SafeLocation_OnClicked");
            var violated = Popup<ViolatedLocationsDialog>();
            Assert.Equal(new[] { (Hospital, Color.Red), (Parliament, Color.Red), (Airport, Color.Red) }, Rows(violated));

            TapRow(violated, Airport);
            var airport = Popup<AirportDialog>();
            Tap(airport, "Frequency_OnClicked");
            Assert.True(Shows(Popup<FrequenciesDialog>(), "TOWER"));
            Tap(Popup<FrequenciesDialog>(), "OK_OnClicked");
            Tap(Popup<AirportDialog>(), "Map_OnClicked");
            var map = Popup<ViolatedLocationMapDialog>().Descendants().OfType<ViolatedLocationMap>().Single();
            map.SendMapReady();
            Assert.Equal(new[] { "Your Location", Airport }, map.Pins.Select(pin => pin.Label));
            Tap(Popup<ViolatedLocationMapDialog>(), "OK_OnClicked");
            Tap(Popup<AirportDialog>(), "Permission_OnClicked");
            Until(() => PopupNavigation.Instance.PopupStack.Last() == violated);
            Assert.Equal(new[] { (Hospital, Color.Red), (Parliament, Color.Red), (Airport, Color.Green) }, Rows(violated));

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
            Fly(live, wingType: 1);

            var flight = _app.IocContainer.DatabaseManager.FetchUserLogbook().Single();
            Assert.True(_app.IocContainer.DatabaseManager.Fetch_AircraftFlightAirportItemList().Single(row => row.AircraftFlightId == flight.Id).HasAgreed);
            Assert.Equal(new[] { Hospital, Parliament }, _app.IocContainer.DatabaseManager.Fetch_AircraftFlightNoFlyZoneItemList()
                .Where(row => row.AircraftFlightId == flight.Id && row.HasAgreed).Select(row => row.Description).OrderBy(x => x));

            // In the logbook the flight's list shows what was agreed and changes nothing.
            var logbook = Menu<LogbookBrowse>("OnLogbookTapped");
            var list = logbook.Descendants().OfType<ListView>().Single();
            list.NotifyRowTapped(0, null);
            Until(() => Current is EditAircraftFlight);
            Tap(Current, "Compliance_OnClicked");
            Tap(Popup<ComplianceDialog>(), "SafeLocation_OnClicked");
            var historical = Popup<ViolatedLocationsDialog>();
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
            Environment.SetEnvironmentVariable("GARVEREN_GPS", JustOutsideHospital + ",120");
            SignUp();
            Seed("Aircraft", Aircraft("Bixler", wingType, false));
            SignIn();
            var live = OpenLiveFlight("Bixler");
            var model = (LiveFlightDialogViewModel)live.BindingContext;
            Until(() => model.IsLegalLocation);

            Tap(live, "SafetyIndex_OnClicked");
            Tap(Popup<SafetyDialog>(), "FlightPlan_OnClicked");
            Tap(Popup<FlightPlanDialog>(), "Operation_OnClicked");
            TapListItem(Popup<ListDialog>(), _app.IocContainer.OperationHelper.OperationTypes().ElementAt(1).Key);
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
            Assert.Equal(flight.StartTime.AddSeconds(flight.HobbsMeter), flight.StopTime);
            var start = Records("Lf/S").Single();
            Assert.Equal(("-33.8819236", "18.4000000", "120", flight.Id), ((string)start["c"], (string)start["d"], (string)start["e"], (string)start["f"]));
            Assert.Single(Records("Lf/F"));
            Assert.Contains(flight.Id, Listed(Menu<LogbookBrowse>("OnLogbookTapped")));
        }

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
            var gps = MovingGps.Device(_app.IocContainer, JustOutsideHospital);
            var model = (LiveFlightDialogViewModel)new LiveFlightDialog(gps, _app.IocContainer.DatabaseManager.FetchAircraftList().Single().Id).BindingContext;
            Until(() => model.IsLegalLocation);

            MovingGps.Position = JustInsideHospital; // 20 m towards the hospital: inside its zone, but not checked again
            Until(() => model.TransmitterLatitude == "-33.8821035");
            Assert.True(model.IsLegalLocation && !model.IsCheckingLegalLocation);

            MovingGps.Position = "-33.8822834,18.4000000"; // 40 m from where it was last checked
            Until(() => !model.IsLegalLocation && model.IllegalLocations.Count == 1);
            Assert.Equal(Hospital, model.IllegalLocations.Single().NoFlyZoneItem.Description);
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
            SignUp();
            var aircraft = Aircraft("Bixler", 3, false);
            Seed("Aircraft", aircraft);
            Seed("AircraftFlight", new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["AircraftId"] = aircraft["Id"], ["Location"] = "FIELD",
                ["StartTime"] = DateTime.Now.AddMinutes(-minutesAgo), ["OperationType"] = 2, ["WindSpeed"] = 15, ["WindDirection"] = 270, ["CloudCover"] = 3
            });
            SignIn();

            var model = (LiveFlightDialogViewModel)new LiveFlightDialog(_app.IocContainer, (string)aircraft["Id"]).BindingContext;

            Assert.Equal(taken ? (2, 15, 270, 3) : (5, 0, 0, 0), (model.OperationType, model.WindSpeed, model.WindDirection, model.CloudCover));
            model.Dispose();
        }

        #endregion

        #region Driving the app

        /// <summary>
        /// Registers the user at the service and stores the profile an earlier session would have left there: the
        /// contact number filled in and a licence that runs for another half year.
        /// </summary>
        private void SignUp()
        {
            Start();
            var registered = Run(new MobileServiceClient(ClientConstants.ServerUrl).InvokeApiAsync<string>("SignUp/NewUserB", HttpMethod.Get,
                new Dictionary<string, string> { { "email", Email }, { "password", Password }, { "username", "JANE PILOT" } }));
            Assert.NotEqual(ClientConstants.UserAlreadyExists, registered);
            _userId = (string)JArray.Parse(File.ReadAllText(ServiceFile("users.json"))).Single()["Id"];
            var profile = ServiceRows("LoginUser").Single();
            _ownerId = (string)profile["Id"];
            profile["Description"] = "021 555 0100";
            profile["SubscriptionExpiresOn"] = DateTime.Now.AddDays(180);
            Seed("LoginUser", profile);
        }

        /// <summary>
        /// Signs in through the Login page and answers the first-run questions until the menu is ready.
        /// </summary>
        private void SignIn()
        {
            var login = (Login)_app.MainPage;
            var entries = login.Descendants().OfType<Entry>().ToList();
            entries.Single(entry => !entry.IsPassword).Text = Email;
            entries.Single(entry => entry.IsPassword).Text = Password;
            login.FindByName<Button>("SignIn").SendClicked();
            Until(() => _app.MainPage is RootPage);
            Until(() => _platform.OpenAlerts.Count > 0);
            if (_platform.OpenAlerts[0].Message.Contains("license"))
            {
                Answer("problem validating your license", true);
            }
            Answer("not set a photo for yourself", false);
            if (_app.IocContainer.DatabaseManager.FetchAircraftList().Count == 0)
            {
                Answer("no drones defined", false);
            }
            _platform.Pump();
        }

        private void Start()
        {
            App.UserEmail = null;
            _platform = HostPlatform.Start(TextWriter.Null);
            _app = _platform.StartApp();
        }

        private RootPage Root => (RootPage)_app.MainPage;

        private Page Current => ((NavigationPage)Root.Detail).CurrentPage;

        private T Menu<T>(string handler) where T : Page
        {
            Tap(Root.Master, handler);
            Until(() => Current is T);
            return (T)Current;
        }

        /// <summary>
        /// Fly Now from the menu: the aircraft picker opens by itself (no aircraft was flown before) and the aircraft
        /// is chosen.
        /// </summary>
        private LiveFlightDialog OpenLiveFlight(string aircraft)
        {
            Tap(Root.Master, "OnFlyNowTapped");
            var picker = Popup<AircraftSelectionDialog>();
            var list = picker.Descendants().OfType<ListView>().Single();
            list.NotifyRowTapped(list.ItemsSource.Cast<Alvoro.Models.Aircraft>().ToList().FindIndex(x => x.Description == aircraft), null);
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
            if (model.SafetyIndex != 100)
            {
                Answer("not completely safe or legal", true);
            }
            var progress = Popup<LiveFlightProgressDialog>();
            Until(() => model.Duration.TotalSeconds >= 1);
            Tap(progress, "EndFlight_OnClicked");
            Answer("less than 1 minute", true);
            if (wingType != 1)
            {
                Tap(Popup<LandingSelectionDialog>(), "OK_OnClicked");
            }
            Until(() => PopupNavigation.Instance.PopupStack.Count == 0 && Records("Lf/F").Any());
        }

        /// <summary>
        /// Taps the button or tappable view whose handler in the code-behind has the given name.
        /// </summary>
        private void Tap(Element page, string handler)
        {
            if (page.Descendants().OfType<Button>().FirstOrDefault(button => Handles(button, typeof(Button), "Clicked", handler)) is Button button)
            {
                button.SendClicked();
            }
            else
            {
                var view = page.Descendants().OfType<View>().First(x => x.GestureRecognizers.OfType<TapGestureRecognizer>()
                    .Any(tap => Handles(tap, typeof(TapGestureRecognizer), "Tapped", handler)));
                view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
            }
            _platform.Pump();
        }

        private static bool Handles(object source, Type type, string eventName, string handler)
        {
            var wired = (Delegate)type.GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(source);
            return wired != null && wired.GetInvocationList().Any(target => target.Method.Name == handler);
        }

        private void TapListItem(Page dialog, string text)
        {
            var row = dialog.Descendants().OfType<Label>().First(label => label.Text == text).Parent as View;
            row.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(row);
            _platform.Pump();
        }

        private void TapRow(ViolatedLocationsDialog dialog, string description)
        {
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
            return dialog.FindByName<StackLayout>("ListLayout").Children.Cast<StackLayout>()
                .Select(row => (((Label)((StackLayout)row.Children[1]).Children[0]).Text, row.BackgroundColor)).ToList();
        }

        /// <summary>
        /// The dialog's map, once the platform has reported it loaded.
        /// </summary>
        private MapChoiceMap MapOf(CanIFlyHereMapChoiceDialog dialog)
        {
            var map = dialog.Descendants().OfType<MapChoiceMap>().Single();
            map.SendMapReady();
            _platform.Pump();
            return map;
        }

        private static bool Shows(Element page, string text)
        {
            return page.Descendants().OfType<Label>().Any(label => label.Text?.Contains(text) == true);
        }

        private static IEnumerable<string> Listed(Page page)
        {
            return page.Descendants().OfType<ListView>().Single().ItemsSource.Cast<object>().Select(item => (string)item.GetType().GetProperty("Id").GetValue(item)).ToList();
        }

        private T Popup<T>() where T : PopupPage
        {
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is T);
            return (T)PopupNavigation.Instance.PopupStack.Last();
        }

        /// <summary>
        /// Waits for the oldest open alert, checks its message and answers it.
        /// </summary>
        private void Answer(string messagePart, bool accept)
        {
            Until(() => _platform.OpenAlerts.Count > 0);
            Assert.True(_platform.OpenAlerts[0].Message.Contains(messagePart), string.Join(Environment.NewLine, _platform.Shown));
            _platform.Answer(accept);
            _platform.Pump();
        }

        private void Until(Func<bool> condition)
        {
            Assert.True(_platform.RunUntil(condition, Wait), string.Join(Environment.NewLine, _platform.Shown));
        }

        private T Run<T>(Task<T> task)
        {
            Until(() => task.IsCompleted);
            return task.GetAwaiter().GetResult();
        }

        #endregion

        #region The service's data

        private static JObject Zone(string description, short category, double latitude, double longitude, int metres)
        {
            return new JObject
            {
                ["ItemType"] = 2,
                ["NoFlyZoneItem"] = new JObject
                {
                    ["Description"] = description, ["Authority"] = "CAA", ["ZoneType"] = 0, ["ZoneCategory"] = category, ["AbsolutelyNoFly"] = category == 0, ["RangeAllowed"] = metres,
                    ["Position"] = new JObject { ["Latitude"] = latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), ["Longitude"] = longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) }
                }
            };
        }

        private JObject Aircraft(string description, short wingType, bool retired)
        {
            return new JObject { ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["Description"] = description, ["WingType"] = wingType, ["IsRetired"] = retired, ["IsActive"] = true };
        }

        /// <summary>
        /// Adds the rows to the user's table at the service.
        /// </summary>
        private void Seed(string table, params JObject[] rows)
        {
            var kept = ServiceRows(table).Where(row => rows.All(x => (string)x["Id"] != (string)row["Id"]));
            var file = ServiceFile(Path.Combine("tables", _userId, table + ".json"));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, new JArray(kept.Concat(rows)).ToString());
        }

        private List<JObject> ServiceRows(string table)
        {
            var file = ServiceFile(Path.Combine("tables", _userId, table + ".json"));
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).Cast<JObject>().ToList() : new List<JObject>();
        }

        /// <summary>
        /// The parameters of each call of the API the service recorded.
        /// </summary>
        private List<JObject> Records(string api)
        {
            var file = ServiceFile("records.log");
            return !File.Exists(file) ? new List<JObject>() : File.ReadAllLines(file).Select(JObject.Parse)
                .Where(line => (string)line["Api"] == api).Select(line => (JObject)line["Parameters"]).ToList();
        }

        private string ServiceFile(string name)
        {
            return Path.Combine(_folder, "service", name);
        }

        #endregion

        /// <summary>
        /// The app's container with a GPS the test moves; everything else is the app's.
        /// </summary>
        public class MovingGps : DispatchProxy, IGpsManager
        {
            private IIocContainer _device;

            public static string Position { get; set; }

            public event GpsManager.GpsAvailabilityChangedEventHandler GpsAvailabilityChanged { add { } remove { } }

            public event GpsManager.GpsPositionChangedEventHandler GpsPositionChanged { add { } remove { } }

            public double Altitude => 0;

            public bool HasLockOn => true;

            public bool IsAvailable => true;

            public double Latitude => double.Parse(LatitudeText, System.Globalization.CultureInfo.InvariantCulture);

            public string LatitudeLongitudeText => Position;

            public string LatitudeText => Position.Split(',')[0];

            public double Longitude => double.Parse(LongitudeText, System.Globalization.CultureInfo.InvariantCulture);

            public string LongitudeText => Position.Split(',')[1];

            public void StopListening()
            {
            }

            public static IIocContainer Device(IIocContainer device, string position)
            {
                Position = position;
                var proxy = Create<IIocContainer, MovingGps>();
                ((MovingGps)(object)proxy)._device = device;
                return proxy;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                return targetMethod.Name == "get_GpsManager" ? this : targetMethod.Invoke(_device, args);
            }
        }
    }
}
