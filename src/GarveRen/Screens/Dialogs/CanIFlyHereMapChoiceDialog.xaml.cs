/*
 * Shows a popup map for picking a location, then reports the chosen latitude and longitude as
 * strings through Selected, or raises Cancelled when dismissed. Map readiness and tapped
 * coordinates arrive as messages through the container's message manager, subscribed when the page
 * appears. The map is centred once, on the passed-in coordinates, the last flight's transmitter
 * position, or fixed fallback values. A once-a-second timer watches network availability and swaps
 * the map for a "No connectivity" text while offline. The _closed flag, set before the popup is
 * popped, is what ends every polling timer.
 */
using System;
using System.Globalization;
using Alvoro;
using Alvoro.Helpers;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CanIFlyHereMapChoiceDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
	{
        public delegate void CancelledEventHandler();
        public delegate void SelectionEventHandler(string latitude, string longitude);

        public event CancelledEventHandler Cancelled;
        public event SelectionEventHandler Selected;

	    /// <summary>
	    /// Blocks re-entry into MoveInitialMapIfNecessary while a move is underway; it is cleared
	    /// in finally, so a failed move can be retried.
	    /// </summary>
	    private bool 						_busyMovingMapIntoInitialPosition;
	    private bool 						_initialMapMovedIntoPosition;
        private readonly IIocContainer      _iocContainer;
        private string                      _latitude;
        private string                      _longitude;
        private bool                        _mapPreviouslyReady;
        /// <summary>
        /// Last seen network state; CheckConnectivity rebuilds the view only when this changes.
        /// </summary>
        private bool                        _onlineStatus;
        /// <summary>
        /// Once true, every CheckConnectivity timer returns false and stops.
        /// </summary>
        private bool                        _closed;

        public CanIFlyHereMapChoiceDialog(IIocContainer iocContainer, string latitude, string longitude)
		{
		    TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _latitude = latitude;
		    _longitude = longitude;
		    _iocContainer = iocContainer;
 
            SetupMap();

		    // Baseline for CheckConnectivity; SetupMap above has already chosen the view from its
		    // own availability check.
		    _onlineStatus = _iocContainer.NetworkManager.NetworkAvailability();
		    // Polls once a second until the dialog is closed with OK, Cancel or Back; the callback
		    // then returns false and the timer stops.
		    Device.StartTimer(new TimeSpan(0, 0, 0, 1), CheckConnectivity);
		}


	    public void Dispose()
	    {
	    }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _iocContainer.MessageManager.Subscribe<string>("MapReady", "MapReady", MapReady);
            _iocContainer.MessageManager.Subscribe<string>("MapCoordinatesSelected", "MapCoordinatesSelected", MapCoordinatesSelected);
        }

	    protected override bool OnBackButtonPressed()
	    {
	        CancelDialog();
	        return true;
	    }

	    /// <summary>
	    /// Returning false keeps the popup open when the area outside it is tapped, so only OK,
	    /// Cancel or Back close it.
	    /// </summary>
	    protected override bool OnBackgroundClicked()
	    {
	        return false;
	    }

	    private async void CancelDialog()
	    {
	        _closed = true;
	        await Navigation.PopPopupAsync();
            // Raised only after the pop has finished.
            Cancelled?.Invoke();
        }

	    private bool CheckConnectivity()
	    {
	        if (_closed)
	        {
	            return false;
	        }

	        bool onlineStatus = _iocContainer.NetworkManager.NetworkAvailability();
	        // E.g. offline at start and still offline: polling goes on without touching the view;
	        // a switch to online calls SetupMap to show the map and buttons again.
	        if (onlineStatus == _onlineStatus)
	        {
	            return true;
	        }
	
	        _onlineStatus = onlineStatus;
            SetupMap();

            return true;
	    }

	    private void MapCoordinatesSelected(string arg1, string newCoordinates)
	    {
	        // Expects "latitude,longitude"; the parts are kept as untrimmed text, and a value
	        // without a comma throws on coordinates[1].
	        var coordinates = newCoordinates.Split(',');
	        _latitude = coordinates[0];
	        _longitude = coordinates[1];
	    }

	    private void MapReady(string arg1, string arg2)
	    {
	        // Only the first MapReady message for this dialog acts; later ones are ignored.
	        if (_mapPreviouslyReady)
	        {
	            return;
	        }

	        _mapPreviouslyReady = true;

	        _initialMapMovedIntoPosition = false;

	        MoveInitialMapIfNecessary();

	        // A pin is placed only when coordinates were passed in or have already been tapped.
	        if (!string.IsNullOrEmpty(_latitude) && !string.IsNullOrEmpty(_longitude))
	        {
	            SetupMapPin();
	        }
        }

	    private void MoveInitialMapIfNecessary()
		{
			if (_initialMapMovedIntoPosition)
			{
				return;
			}

			if (_busyMovingMapIntoInitialPosition)
			{
				return;
			}

			_busyMovingMapIntoInitialPosition = true;

			try
			{
				// Fallback centre, used when no coordinates were passed in and no flight with a
				// transmitter position exists.
				string latitude = "36.2382224";
				string longitude = "-113.7747159";

			    if (!string.IsNullOrEmpty(_latitude) && !string.IsNullOrEmpty(_longitude))
			    {
			        latitude = _latitude;
			        longitude = _longitude;
                }
			    else
			    {
                    var flight = _iocContainer.DatabaseManager.FetchLastFlightWithTransmitterPosition();
			        if (flight != null)
			        {
			            latitude = flight.Transmitter_Latitude;
			            longitude = flight.Transmitter_Longitude;
                    }
			    }

				// Strings are parsed with the invariant culture, so a decimal point is required:
				// "-113.77" parses, while "-113,77" would not. The region is a 10 km radius around
				// the point.
				MapDisplay.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(latitude, CultureInfo.InvariantCulture),
					Convert.ToDouble(longitude, CultureInfo.InvariantCulture)), Distance.FromKilometers(10)));

				// Set only after a successful move; an exception leaves it false.
				_initialMapMovedIntoPosition = true;
			}
			finally
			{
				_busyMovingMapIntoInitialPosition = false;
			}
		}

	    private void SetupMap()
		{
			if (!_iocContainer.NetworkManager.NetworkAvailability())
			{
				MapLayout.IsVisible = false;
				MapButtons.IsVisible = false;
				MapTextLayout.IsVisible = true;

				MapText.Text = "No connectivity";

				return;
			}

		    MapButtons.IsVisible = true;
            MapLayout.IsVisible = true;
			MapTextLayout.IsVisible = false;
		}

	    private void SetupMapPin()
		{
            // Cleared first so that only one pin shows.
            MapDisplay.Pins.Clear();

			var position = new Position(MapHelper.CoordinateElementToInvariantMapCoordinate(_latitude), MapHelper.CoordinateElementToInvariantMapCoordinate(_longitude));
			var pin = new Pin
					  {
						  Type = PinType.Place,
						  Position = position,
						  Address = _latitude + ", " + _longitude,
						  Label = "Location"
					  };

            MapDisplay.Pins.Add(pin);

	        // Starts another connectivity poll alongside the constructor's; it too stops once
	        // _closed is set.
	        Device.StartTimer(new TimeSpan(0, 0, 0, 1), CheckConnectivity);

            // Notifies SetupMapPins subscribers after the pin has been added.
            _iocContainer.MessageManager.Send("SetupMapPins", "SetupMapPins", "Arg1");
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private void MapTypeClick(object sender, EventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            switch (button.Text)
            {
                case "STREET":
                    _iocContainer.MessageManager.Send("MapTypeChanged", "MapTypeChanged", "STREET");
                    break;
                case "HYBRID":
                    _iocContainer.MessageManager.Send("MapTypeChanged", "MapTypeChanged", "HYBRID");
                    break;
                // Any button text other than STREET or HYBRID selects SAT.
                default:
                    _iocContainer.MessageManager.Send("MapTypeChanged", "MapTypeChanged", "SAT");
                    break;

            }
        }
        
        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // Both coordinates must be set, from the start values or a tap; otherwise an alert
            // shows and the dialog stays open.
            if (string.IsNullOrEmpty(_latitude) || string.IsNullOrEmpty(_longitude))
            {
                await DisplayAlert("No Selection", "No location selected. First tap on the map to select a location to check.", "OK");
                return;
            }

            // Set before popping so the polling timers stop; Selected fires only after the pop
            // completes.
            _closed = true;
            await Navigation.PopPopupAsync();
            Selected?.Invoke(_latitude, _longitude);
        }
    }
}
