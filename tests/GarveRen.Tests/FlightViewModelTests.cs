/*
 * Each test sets the platform's GPS through GARVEREN_GPS and starts the app signed in. It then
 * drives view models directly, or through dialogs pushed on the popup stack, and reads the outcome
 * back from the local logbook, the view models and the service's files. The constructor writes the
 * service's legality file before any app starts, so every check sees the same zone. The live
 * flight test goes through the steps in the order its dialogs need: position and legality checked,
 * start confirmed, flight timed, end confirmed, landing dialog dismissed. Offline swaps the
 * network and legal location managers of a started container so that checks run as if there were
 * no network.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Alvoro.Interfaces;
using Alvoro.Managers;
using Alvoro.Models;
using Alvoro.ViewModels;
using GarveRen.Managers;
using GarveRen.Screens.Dialogs;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// Flights logged by hand, a live flight from start to landing, and "can I fly here", through the view models as
    /// their pages and dialogs call them, on the app's own container, the cloud service stand-in and its one hospital
    /// zone (2 km around -33.9, 18.4).
    /// </summary>
    [Collection("Cloud service")]
    public class FlightViewModelTests : AppDriver
    {
        /// <summary>
        /// This is the zone's own centre. OutsideZone lies 0.1 degrees north, about 11 km away and
        /// well beyond the 2 km radius. Both use seven decimals, the form the stored transmitter
        /// latitude is checked against below.
        /// </summary>
        private const string InsideZone = "-33.9000000,18.4000000";
        private const string OutsideZone = "-33.8000000,18.4000000";

        public FlightViewModelTests()
        {
            // Category 1 means the zone is not marked absolutely no-fly, since Zone sets that flag
            // only for category 0.
            WriteLegality(Zone("Groote Schuur Hospital", 1, -33.9, 18.4, 2000));
        }

        /// <summary>
        /// Each refused row must fail with its message and store nothing; only the last row stores
        /// a flight.
        /// </summary>
        [Theory]
        [InlineData(false, "FIELD", "AircraftId may not be empty")]
        [InlineData(true, "AB", "Location Not long enough")]
        [InlineData(true, "FI;ELD", "Location Contains invalid characters")]
        [InlineData(true, "FIELD", null)]
        public void NewFlightIsStoredOnlyWithAnAircraftAndAGoodLocation(bool withAircraft, string location, string error)
        {
            var ioc = SignedIn(null);
            // Without an aircraft the flight's aircraft id is empty, which the first row expects
            // Save to refuse.
            var aircraftId = withAircraft ? AddAircraft(ioc, 3) : "";

            // An empty flight id makes the model a new flight for that aircraft.
            var model = new EditAircraftFlightViewModel(ioc, "", aircraftId);
            model.SetLocation(location);
            var result = Run(model.Save());

            Assert.Equal(error == null, result.IsValid());
            if (error != null)
            {
                Assert.Contains(error, result.ToString());
            }
            // The logbook holds the location only when the save was accepted, so a refused save
            // leaves no row at all.
            Assert.Equal(error == null ? new[] { location } : new string[0], ioc.DatabaseManager.FetchUserLogbook().Select(flight => flight.Location));
        }

        [Fact]
        public void ClosingAndDeletingChangeWhatTheLogbookShows()
        {
            var ioc = SignedIn(null);
            var aircraftId = AddAircraft(ioc, 3);
            var added = new EditAircraftFlightViewModel(ioc, "", aircraftId);
            added.SetLocation("FIELD");
            // The flight is saved open so that the reloaded model can show that it is open and
            // then close it.
            added.Model.FlightIsOpen = true;
            Assert.True(Run(added.Save()).IsValid());
            var id = added.Model.Id;

            // A model built with the saved id loads the stored flight instead of starting a new
            // one.
            var opened = new EditAircraftFlightViewModel(ioc, id, aircraftId);
            Assert.Equal("FLIGHT IS OPEN", opened.FlightStatusDescription);
            Assert.True(Run(opened.CloseAircraftFlight()).IsValid());
            Assert.False(ioc.DatabaseManager.FetchUserLogbook().Single(flight => flight.Id == id).FlightIsOpen);

            // After deletion the flight is gone from the logbook but still in the list that
            // includes deleted flights, so the row stays in the store.
            Assert.True(Run(new EditAircraftFlightViewModel(ioc, id, aircraftId).DeleteAircraftFlight()).IsValid());
            Assert.DoesNotContain(ioc.DatabaseManager.FetchUserLogbook(), flight => flight.Id == id);
            Assert.Contains(ioc.DatabaseManager.FetchUserLogbookIncludingDeletedFlights(), flight => flight.Id == id);
        }

        [Fact]
        public void LiveFlightInsideAZoneIsStoredWithItsDurationZoneAndReports()
        {
            // The GPS sits at the zone's centre, so the dialog must find exactly one illegal zone
            // and a safety index other than 100.
            var ioc = SignedIn(InsideZone);
            var aircraftId = AddAircraft(ioc, 3);
            var dialog = new LiveFlightDialog(ioc, aircraftId);
            var model = (LiveFlightDialogViewModel)dialog.BindingContext;
            Run(PopupNavigation.Instance.PushAsync(dialog));
            // The start is tried only after the position is known and the legality check has
            // finished with its one zone.
            Assert.True(_platform.RunUntil(() => model.HasGpsPosition && !model.IsCheckingLegalLocation && model.IllegalLocations.Count == 1, Wait));
            Assert.NotEqual(100, model.SafetyIndex);

            dialog.FindByName<Button>("StartFlightButton").SendClicked();
            Answer(true); // fly although it is not safe
            // The test waits for at least two seconds of flight, so the duration stored later is
            // two or more.
            Assert.True(_platform.RunUntil(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is LiveFlightProgressDialog && model.Duration.TotalSeconds >= 2, Wait));
            // While the flight is in progress it is already stored, and marked open.
            Assert.True(ioc.DatabaseManager.FetchUserLogbook().Single().FlightIsOpen);
            Click(PopupNavigation.Instance.PopupStack.Last(), "End Flight");
            Answer(true); // keep a flight under a minute
            Assert.True(_platform.RunUntil(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is LandingSelectionDialog, Wait));
            // The back button dismisses the landing choice; the test then waits for every popup to
            // close and for the service to record the Lf/F call.
            PopupNavigation.Instance.PopupStack.Last().SendBackButtonPressed();
            Assert.True(_platform.RunUntil(() => PopupNavigation.Instance.PopupStack.Count == 0 && Records().Contains("Lf/F"), Wait));

            var flight = ioc.DatabaseManager.FetchUserLogbook().Single();
            Assert.False(flight.FlightIsOpen);
            Assert.True(flight.HobbsMeter >= 2);
            // HobbsMeter is counted in seconds: the stop time must equal the start time plus that
            // many seconds, so 2 seconds after a 10:00:00 start gives 10:00:02.
            Assert.Equal(flight.StartTime.AddSeconds(flight.HobbsMeter), flight.StopTime);
            // The GPS position is stored on the flight with seven decimals.
            Assert.Equal("-33.9000000", flight.Transmitter_Latitude);
            Assert.Contains("\"Api\":\"Lf/S\"", Records());
            // Besides the Lf/S call, the service log must name this flight's id under "f".
            Assert.Contains("\"f\":\"" + flight.Id + "\"", Records());
            // The zone found before the start is stored against the flight, and a model loaded for
            // the flight reports its location as not legal.
            Assert.Equal("Groote Schuur Hospital", ioc.DatabaseManager.Fetch_AircraftFlightNoFlyZoneItemList().Single(zone => zone.AircraftFlightId == flight.Id).Description);
            Assert.False(new EditAircraftFlightViewModel(ioc, flight.Id, aircraftId).IsLegalLocation);
        }

        [Theory]
        [InlineData(InsideZone, false, "No, you cannot fly there", "Groote Schuur Hospital")]
        [InlineData(OutsideZone, true, "Yes, you can fly there", null)]
        public void ChosenPointInsideAKnownZoneIsFlaggedWithItAndOutsideIsLegal(string point, bool legal, string answer, string zone)
        {
            // No GPS is needed here, because the future dialog checks the point it is given.
            var ioc = SignedIn(null);
            var coordinates = point.Split(',');

            var model = (CanIFlyHereFutureDialogViewModel)new CanIFlyHereFutureDialog(ioc, coordinates[0], coordinates[1]).BindingContext;
            // The check runs on its own, so the test waits for it to finish before reading the
            // answer.
            Assert.True(_platform.RunUntil(() => !model.IsCheckingLegalLocation, Wait));

            Assert.Equal(legal, model.IsLegalLocation);
            Assert.Equal(answer, model.CanFlyHereText);
            Assert.Equal(zone == null ? new string[0] : new[] { zone }, model.IllegalLocations.Select(item => item.NoFlyZoneItem.Description));
        }

        /// <summary>
        /// Without GPS the answer is about the position; offline, with a position inside the zone,
        /// it is about connectivity and not the zone. In both cases no zones are listed and the
        /// location is not legal.
        /// </summary>
        [Theory]
        [InlineData(null, true, "No GPS position")]
        [InlineData(InsideZone, false, "No connectivity")]
        public void NoGpsOrNoNetworkGiveTheirOwnResult(string gps, bool online, string answer)
        {
            var ioc = SignedIn(gps);
            // The test waits for the GPS lock to match the position set, which means no lock when
            // gps is null.
            Assert.True(_platform.RunUntil(() => ioc.GpsManager.HasLockOn == (gps != null), Wait));
            if (!online)
            {
                // The started container is wrapped, not rebuilt, so only its network and legal
                // location managers change.
                ioc = Offline.Device(ioc);
            }

            var model = (CanIFlyHereDialogViewModel)new CanIFlyHereDialog(ioc).BindingContext;
            Assert.True(_platform.RunUntil(() => !model.IsCheckingLegalLocation, Wait));

            Assert.Equal(answer, model.CanFlyHereText);
            Assert.False(model.IsLegalLocation);
            Assert.Equal(gps != null, model.HasGpsPosition);
            Assert.Empty(model.IllegalLocations);
        }

        /// <summary>
        /// The app started on a fresh platform with the GPS at the given position, its store open and the pilot in it.
        /// </summary>
        private IIocContainer SignedIn(string gps)
        {
            // This is set before the app starts so that the fresh platform uses the given
            // position; null leaves it without one.
            Environment.SetEnvironmentVariable("GARVEREN_GPS", gps);
            return StartSignedIn();
        }

        private string AddAircraft(IIocContainer ioc, short wingType)
        {
            // The aircraft is owned by the test's e-mail, and its id is read after the insert so
            // flights can refer to it.
            var aircraft = new Aircraft { Description = "Cessna 150", OwnerId = Email, WingType = wingType };
            Run(ioc.AlvoroMobileClient.InsertAsync(aircraft));
            return aircraft.Id;
        }

        /// <summary>
        /// This is the whole service log as one text, empty before any call is recorded, so the
        /// Contains checks work from the start.
        /// </summary>
        private string Records()
        {
            var file = ServiceFile("records.log");
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        /// <summary>
        /// The app's container on a device without a network: its network manager and the legal location manager
        /// built on it are replaced, everything else is the app's.
        /// </summary>
        public class Offline : DispatchProxy, INetworkManager
        {
            /// <summary>
            /// The real container, which receives every call the proxy does not answer itself.
            /// </summary>
            private IIocContainer _device;
            private ILegalLocationManager _legalLocationManager;

            /// <summary>
            /// Subscriptions are dropped, so no change in the network is ever reported.
            /// </summary>
            public event NetworkManager.NetworkAvailabilityChangedEventHandler NetworkAvailabilityChanged { add { } remove { } }

            public bool IsNetworkAvailable => false;

            public bool NetworkAvailability() => false;

            /// <summary>
            /// DispatchProxy.Create makes an object that implements IIocContainer and is also an
            /// Offline, so each call on the container comes to Invoke.
            /// </summary>
            public static IIocContainer Device(IIocContainer device)
            {
                var proxy = Create<IIocContainer, Offline>();
                // The cast goes through object because the compiler cannot convert IIocContainer
                // to Offline directly.
                var offline = (Offline)(object)proxy;
                offline._device = device;
                // The legal location manager pairs the device's database with this offline network
                // manager, so its checks see no network.
                offline._legalLocationManager = new LegalLocationManager(device.DatabaseManager, offline);
                return proxy;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Property getters arrive as their get_ methods. The network manager returned is
                // the proxy itself and the legal location manager is the offline one; every other
                // member goes to the real container.
                switch (targetMethod.Name)
                {
                    case "get_NetworkManager":
                        return this;
                    case "get_LegalLocationManager":
                        return _legalLocationManager;
                    default:
                        return targetMethod.Invoke(_device, args);
                }
            }
        }
    }
}
