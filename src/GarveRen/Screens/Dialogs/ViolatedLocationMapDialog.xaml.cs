/*
 * A popup page that shows a map with the user's reported position and, as pins, either one given
 * airport or no-fly zone or every location in a supplied list. The constructor builds the view
 * model from the coordinate strings and starts a one-second timer that checks connectivity and
 * swaps between the map and a "No connectivity" message. Centering the map and building the pins
 * wait for the first "MapReady" message, after which "SetupMapPins" is sent so the map can pick up
 * ViolatedLocationMapPins. The page-closed and timer-stopped flags let the timer end when the page
 * disappears and restart when it reappears. The back button and the OK button both pop the popup
 * and then raise Cancelled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    // ReSharper disable once RedundantExtendsListEntry
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViolatedLocationMapDialog : PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();

        private readonly AirportItem _airportItem;
        /// <summary>
        /// Re-entrancy guard for MoveInitialMapIfNecessary; the finally block always clears it
        /// again.
        /// </summary>
        private bool _busyMovingMapIntoInitialPosition;
        private readonly IEnumerable<LegalLocationItem> _illegalLocations;

        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Becomes true only after a successful MoveToRegion, so the map is centered at most once
        /// unless MapReady resets it.
        /// </summary>
        private bool _initialMapMovedIntoPosition;
        /// <summary>
        /// Makes MapReady act only on the first message this dialog receives.
        /// </summary>
        private bool _mapPreviouslyReady;

        private ViolatedLocationMapViewModel _model;
        private readonly NoFlyZoneItem _noFlyZoneItem;
        /// <summary>
        /// Network state seen on the last timer tick; CheckConnectivity rebuilds the layout only
        /// when the state differs from this.
        /// </summary>
        private bool _onlineStatus;
        private bool _pageClosed;
        /// <summary>
        /// Set by the timer when it ends itself, so OnAppearing knows a new timer is needed.
        /// </summary>
        private bool _connectivityTimerStopped;

        public ViolatedLocationMapDialog(IIocContainer iocContainer, string latitude, string longitude,
            IEnumerable<LegalLocationItem> illegalLocations, AirportItem airportItem,
            NoFlyZoneItem noFlyZoneItem)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            _illegalLocations = illegalLocations;
            _airportItem = airportItem;
            _noFlyZoneItem = noFlyZoneItem;

            // The initial region and the pins are set only when this message arrives, not in the
            // constructor.
            _iocContainer.MessageManager.Subscribe<string>("MapReady", "MapReady", MapReady);

            _model = new ViolatedLocationMapViewModel(iocContainer, latitude, longitude);

            BindingContext = _model;

            // The list must exist before SetupMapPinsAndRanges clears it and the Add*MapPin
            // methods append to it.
            MapDisplay.ViolatedLocationMapPins = new List<ViolatedLocationMapPin>();

            SetupMap();
            // Read after SetupMap so that the first tick changes the layout only if the state has
            // changed since then.
            _onlineStatus = _iocContainer.NetworkManager.NetworkAvailability();

            // A span of one second; the timer repeats for as long as CheckConnectivity returns
            // true.
            Device.StartTimer(new TimeSpan(0, 0, 0, 1), CheckConnectivity);
        }

        public void Dispose()
        {
            // The null-conditional call and the null assignment make a second Dispose do nothing.
            _model?.Dispose();
            _model = null;
        }

        public event CancelledEventHandler Cancelled;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _pageClosed = false;
            // If the page comes back within a second of disappearing, the old timer has not yet
            // seen _pageClosed and keeps running, so a second timer is not started.
            if (!_connectivityTimerStopped)
                return;
            _connectivityTimerStopped = false;
            Device.StartTimer(new TimeSpan(0, 0, 0, 1), CheckConnectivity);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _pageClosed = true;
        }

        protected override bool OnBackButtonPressed()
        {
            // Return true if you don't want to close this popup page when a back button is pressed
            CancelDialog();
            // Returning true stops the popup library from closing the page itself; CancelDialog
            // pops it and raises Cancelled.
            return true;
        }

        // Invoked when background is clicked
        protected override bool OnBackgroundClicked()
        {
            // Return false if you don't want to close this popup page when a background of the popup page is clicked
            return false;
        }

        private void AddAirportMapPin(AirportItem airportItem)
        {
            // Latitude and Longitude are strings; MapHelper turns them into coordinates, while
            // Address shows the raw strings joined as "lat, lon".
            var position = new Position(
                MapHelper.CoordinateElementToInvariantMapCoordinate(
                    airportItem.Latitude),
                MapHelper.CoordinateElementToInvariantMapCoordinate(
                    airportItem.Longitude));

            var violatedLocationMapPin = new ViolatedLocationMapPin
            {
                Pin = new Pin
                {
                    Type = PinType.Place,
                    Position = position,
                    Label =
                        airportItem.Description,
                    Address =
                        airportItem.Latitude +
                        ", " +
                        airportItem.Longitude
                },
                AirportItem = airportItem
            };
            violatedLocationMapPin.Pin.Label = airportItem.Description;

            MapDisplay.ViolatedLocationMapPins.Add(violatedLocationMapPin);
        }

        private void AddMapPin(LegalLocationItem legalLocationItem)
        {
            // Item types other than Airport and NoFlyZone add no pin.
            switch (legalLocationItem.ItemType)
            {
                case (int)Alvoro.Enumerations.LegalLocationEnumerations.ItemType.Airport:
                    AddAirportMapPin(legalLocationItem.AirportItem);
                    break;
                case (int)Alvoro.Enumerations.LegalLocationEnumerations.ItemType.NoFlyZone:
                    AddNoFlyZoneMapPin(legalLocationItem.NoFlyZoneItem);
                    break;
            }
        }

        private void AddNoFlyZoneMapPin(NoFlyZoneItem noFlyZoneItem)
        {
            // Only LatLonRange zones have a single position to pin; any other zone type adds
            // nothing.
            if (noFlyZoneItem.ZoneType == (short)Alvoro.Enumerations.NoFlyZoneEnumerations.ZoneType.LatLonRange)
            {
                var position = new Position(
                    MapHelper.CoordinateElementToInvariantMapCoordinate(
                        noFlyZoneItem.Position.Latitude),
                    MapHelper.CoordinateElementToInvariantMapCoordinate(
                        noFlyZoneItem.Position.Longitude));

                var violatedLocationMapPin = new ViolatedLocationMapPin
                {
                    Pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label =
                            noFlyZoneItem.Description,
                        Address =
                            noFlyZoneItem.Position.Latitude +
                            ", " +
                            noFlyZoneItem.Position.Longitude
                    },
                    NoFlyZoneItem = noFlyZoneItem
                };

                MapDisplay.ViolatedLocationMapPins.Add(violatedLocationMapPin);
            }
        }

        private void AddTransmitterPositionMapPin(string latitude, string longitude)
        {
            var position = new Position(
                MapHelper.CoordinateElementToInvariantMapCoordinate(latitude),
                MapHelper.CoordinateElementToInvariantMapCoordinate(longitude));

            // The user's own pin carries neither an AirportItem nor a NoFlyZoneItem, which tells
            // it apart from the location pins.
            var violatedLocationMapPin = new ViolatedLocationMapPin
            {
                Pin = new Pin
                {
                    Type = PinType.Place,
                    Position = position,
                    Label = "Your Location",
                    Address =
                        latitude +
                        ", " +
                        longitude
                }
            };
            violatedLocationMapPin.Pin.Label = "Your Location";
            MapDisplay.ViolatedLocationMapPins.Add(violatedLocationMapPin);
        }

        private async void CancelDialog()
        {
            // Awaited so that subscribers to Cancelled run only after the popup has been removed.
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        private bool CheckConnectivity()
        {
            // Returning false ends this timer; the flag lets OnAppearing start a new one.
            if (_pageClosed)
            {
                _connectivityTimerStopped = true;
                return false;
            }
            var nowOnlineStatus = _iocContainer.NetworkManager.NetworkAvailability();
            // Rebuilds the layout only when the network state changes between ticks. Returning
            // true keeps the Device timer running while the page is shown.
            if (nowOnlineStatus == _onlineStatus)
                return true;
            _onlineStatus = nowOnlineStatus;
            // SetupMap queries availability again instead of using nowOnlineStatus.
            SetupMap();

            return true;
        }

        private void MapReady(string arg1, string arg2)
        {
            if (_mapPreviouslyReady)
                return;
            _mapPreviouslyReady = true;
            // Clears the flag so the map is centered on this first ready signal.
            _initialMapMovedIntoPosition = false;
            MoveInitialMapIfNecessary();
            SetupMapPinsAndRanges();
        }

        private void MoveInitialMapIfNecessary()
        {
            if (_initialMapMovedIntoPosition)
                return;
            if (_busyMovingMapIntoInitialPosition)
                return;
            _busyMovingMapIntoInitialPosition = true;
            try
            {
                // Both strings must parse in the invariant culture, so "51.5" works but "Unknown"
                // returns early with the map left where it is and the flag still false.
                if (!double.TryParse(_model.Latitude, NumberStyles.Float | NumberStyles.AllowThousands,
                        CultureInfo.InvariantCulture, out var latitude) ||
                    !double.TryParse(_model.Longitude, NumberStyles.Float | NumberStyles.AllowThousands,
                        CultureInfo.InvariantCulture, out var longitude))
                    return;
                // Centers on the reported position with a 15 km radius, about 30 km across.
                MapDisplay.MoveToRegion(MapSpan.FromCenterAndRadius(
                    new Position(
                        latitude,
                        longitude),
                    Distance.FromKilometers(15)));
                _initialMapMovedIntoPosition = true;
            }
            finally
            {
                _busyMovingMapIntoInitialPosition = false;
            }
        }

        private void SetupMap()
        {
            // Online shows the map layout and hides the text; offline shows "No connectivity" in
            // its place.
            if (!_iocContainer.NetworkManager.NetworkAvailability())
            {
                MapLayout.IsVisible = false;
                MapTextLayout.IsVisible = true;
                MapText.Text = "No connectivity";
            }
            else
            {
                MapLayout.IsVisible = true;
                MapTextLayout.IsVisible = false;
            }
        }

        private void SetupMapPinsAndRanges()
        {
            // Empty or "Unknown" coordinates leave the pins untouched, but the SetupMapPins
            // message below is still sent.
            if (!string.IsNullOrEmpty(_model.Latitude) &&
                !string.IsNullOrEmpty(_model.Longitude) &&
                _model.Latitude != "Unknown" &&
                _model.Longitude != "Unknown")
            {
                // Both collections are cleared first, so building the pins again does not
                // duplicate them.
                MapDisplay.Pins.Clear();
                MapDisplay.ViolatedLocationMapPins.Clear();
                AddTransmitterPositionMapPin(_model.Latitude, _model.Longitude);
                // With neither item given, every illegal location is pinned; if both are given,
                // only the airport is shown.
                if ((_airportItem == null) && (_noFlyZoneItem == null))
                {
                    foreach (var illegalLocation in _illegalLocations)
                    {
                        AddMapPin(illegalLocation);
                    }
                }
                else
                {
                    if (_airportItem != null)
                    {
                        AddAirportMapPin(_airportItem);
                    }
                    else if (_noFlyZoneItem != null)
                    {
                        AddNoFlyZoneMapPin(_noFlyZoneItem);
                    }
                }

                Device.StartTimer(new TimeSpan(0, 0, 0, 1), CheckConnectivity);
            }

            // Sent whether or not pins were built, so listeners always get a signal once the map
            // is ready.
            _iocContainer.MessageManager.Send("SetupMapPins", "SetupMapPins", "Arg1");
        }

        /// <summary>
        /// OK closes the dialog in the same way as the back button.
        /// </summary>
        private void OK_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }
    }
}
