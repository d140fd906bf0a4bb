/*
 * Shows one aircraft flight for viewing or editing, bound to an EditAircraftFlightViewModel built
 * from the flight and aircraft ids. The constructor picks whether the map is shown. OnAppearing
 * pins the transmitter position, starts a one-second connectivity poll and adds a Close toolbar
 * item for open flights. Field, operation and location buttons either show compliance messages
 * when the flight has a GPS position or open popup dialogs, whose events pass the choice back to
 * the view model before the dialog is unhooked and disposed. Save, Close and Delete call the view
 * model, show an error dialog on an invalid result, and otherwise pop the page and show a toast.
 */
using System;
using System.Linq;
using Alvoro.Core;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using GarveRen.Screens.Dialogs;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens
{
    public partial class EditAircraftFlight : IDisposable
    {
        /// <summary>
        /// Popup dialogs currently open, one field per kind; each is unhooked, disposed and set to
        /// null by its Dispose helper when its event fires or when the page is disposed.
        /// </summary>
        private ComplianceDialog _complianceDialog;
        private readonly IIocContainer _iocContainer;
        private LandingSelectionDialog _landingSelectionDialog;
        private LocationSelectionDialog _locationSelectionDialog;
        private EditAircraftFlightViewModel _model;
        /// <summary>
        /// Network availability last seen, so CheckConnectivity can re-run SetupMap only when it
        /// changes.
        /// </summary>
        private bool _onlineStatus;
        /// <summary>
        /// Each timer captures this value when started and stops once it differs; OnAppearing,
        /// OnDisappearing and Dispose all increment it.
        /// </summary>
        private int _timerGeneration;
        private ListDialog _operationTypeListDialog;

        public EditAircraftFlight(IIocContainer iocContainer, string aircraftFlightId, string aircraftId)
        {
            // Records a telemetry event named after the page type each time the page is created.
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();
            _iocContainer = iocContainer;
            _model = new EditAircraftFlightViewModel(_iocContainer, aircraftFlightId, aircraftId);
            BindingContext = _model;

            // SetupMap reads the network state itself, so it does not depend on _onlineStatus
            // being set first.
            SetupMap();

            // Baseline for the connectivity poll; without it the first tick would compare against
            // false and could redraw needlessly.
            _onlineStatus = _iocContainer.NetworkManager.NetworkAvailability();

            if (_model.DoesNotHaveGpsPosition)
            {
                // This runs only in the constructor, so the child at index 1 is taken to be the
                // map page and stays removed for the page's lifetime.
                Children.RemoveAt(1); // hide map tab page
            }
            Title = "Flight";
        }

        public void Dispose()
        {
            // Releases any dialog still open so its event handlers no longer point at this page.
            DisposeOperationTypeListDialog();
            DisposeComplianceDialog();
            DisposeLandingSelectionDialog();
            DisposeLocationSelectionDialog();
            // Stops the running connectivity timer on its next tick. A second Dispose finds every
            // dialog field and the model null and only bumps this counter again.
            _timerGeneration++;
            _model?.Dispose();
            _model = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The pin is placed only when both coordinates are present and neither is the text
            // "Unknown".
            if (!string.IsNullOrEmpty(_model.Model.Transmitter_Latitude) && !string.IsNullOrEmpty(_model.Model.Transmitter_Longitude))
            {
                if (_model.Model.Transmitter_Latitude != "Unknown" && _model.Model.Transmitter_Longitude != "Unknown")
                {
                    var latString = _model.Model.Transmitter_Latitude.Replace(",", ".").Trim();
                    var lonString = _model.Model.Transmitter_Longitude.Replace(",", ".").Trim();
                    
                    var latitude = Convert.ToDouble(latString, System.Globalization.CultureInfo.InvariantCulture);
                    var longitude = Convert.ToDouble(lonString, System.Globalization.CultureInfo.InvariantCulture);
                    
                    // Centres the map on the transmitter with a 1 km radius.
                    MapDisplay.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromKilometers(1.0)));

                    var position = new Position(latitude, longitude);
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = "Transmitter Location",
                        Address = latString + ", " + lonString
                    };

                    // Clearing first keeps a single pin even though OnAppearing runs every time
                    // the page is shown.
                    MapDisplay.Pins.Clear();
                    MapDisplay.Pins.Add(pin);
                }
            }

            // This polls every second. The timer stops once the page disappears, is disposed, or a
            // newer timer replaces it.
            var generation = ++_timerGeneration;
            // CheckConnectivity always returns true, so only the generation comparison ends the
            // timer. The && short-circuits, so a stale timer returns false without querying the
            // network.
            Device.StartTimer(new TimeSpan(0, 0, 0, 1), () => generation == _timerGeneration && CheckConnectivity());

            if (_model.Model.FlightIsOpen)
            {
                // OnAppearing can run many times, so this check stops a second Close item from
                // being added.
                if (!ToolbarItems.Any(item => item.Text == "Close"))
                {
                    var close = new ToolbarItem
                    {
                        Text = "Close",
                        Icon = "menuClose.png"
                    };
                    close.Clicked += Close_OnClicked;
                    ToolbarItems.Add(close);
                }
            }
        }

        protected override void OnDisappearing()
        {
            // Makes the running timer's captured generation stale, so it stops on its next tick.
            _timerGeneration++;
            base.OnDisappearing();
        }

        /// <summary>
        /// Runs on every timer tick. SetupMap is called only on a change, for example going offline
        /// swaps the map for the "No connectivity" text.
        /// </summary>
        private bool CheckConnectivity()
        {
            var isAvailable = _iocContainer.NetworkManager.NetworkAvailability();
            if (isAvailable == _onlineStatus)
            {
                return true;
            }

            _onlineStatus = isAvailable;
            SetupMap();
            return true;
        }

        private void DisposeLandingSelectionDialog()
        {
            if (_landingSelectionDialog == null)
            {
                return;
            }

            _landingSelectionDialog.Selected -= LandingSelectionDialogSelected;
            _landingSelectionDialog.Dispose();
            _landingSelectionDialog = null;
        }

        private void DisposeOperationTypeListDialog()
        {
            if (_operationTypeListDialog == null)
            {
                return;
            }

            _operationTypeListDialog.Selected -= OperationTypeListDialogSelected;
            _operationTypeListDialog.Cancelled -= OperationTypeListDialogCancelled;
            _operationTypeListDialog.Dispose();
            _operationTypeListDialog = null;
        }

        private void SetupMap()
        {
            // Connectivity is checked before GPS, so an offline device shows "No connectivity"
            // even when the flight also lacks coordinates.
            if (!_iocContainer.NetworkManager.NetworkAvailability())
            {
                MapLayout.IsVisible = false;
                MapTextLayout.IsVisible = true;
                MapText.Text = "No connectivity";
                return;
            }

            if (_model.DoesNotHaveGpsPosition)
            {
                MapLayout.IsVisible = false;
                MapTextLayout.IsVisible = true;
                MapText.Text = "No transmitter GPS coordinates for flight";
                return;
            }
            MapLayout.IsVisible = true;
            MapTextLayout.IsVisible = false;
        }

        protected async void Cancel_OnClicked(object sender, EventArgs e)
        {
            // The view model's cancel finishes before the page is popped.
            await _model.Cancel();
            await Navigation.PopAsync();
        }

        private async void Close_OnClicked(object sender, EventArgs e)
        {
            // Stops here if the busy check returns false.
            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, _model.CheckBusy())) return;

            var dialogResult = await DisplayAlert("Confirmation",
                "Are you sure you would like to close this flight?", "Yes", "No");
            if (!dialogResult)
            {
                return;
            }

            // Status text and IsClosing are shown for the duration of the close call and put back
            // to the open state if it fails.
            _model.FlightStatusDescription = "Flight is busy closing...Please Wait";
            _model.IsClosing = true;

            var result = await _model.CloseAircraftFlight();
            if (!result.IsValid())
            {
                _model.FlightStatusDescription = "FLIGHT IS OPEN";
                _model.IsClosing = false;
                await DialogHelper.DisplayErrorDialog(this, result.ToString());
                return;
            }
            await Navigation.PopAsync();
            _iocContainer.ToastManager.ShortAlert("Flight was closed");
        }


        /// <summary>
        /// Passes the connectivity, GPS and legality flags and the raw coordinate strings. Only
        /// Cancelled is handled, so this dialog is released on cancel or when the page is disposed.
        /// </summary>
        private void Compliance_OnClicked(object sender, EventArgs e)
        {
            _complianceDialog = new ComplianceDialog(
                _iocContainer,
                _model.Model.HadConnectivity,
                _model.HasGpsPosition,
                _model.IsLegalLocation,
                _model.Model.Transmitter_Latitude,
                _model.Model.Transmitter_Longitude);
            _complianceDialog.Cancelled += ComplianceDialogCancelled;

            // The popup push is scheduled on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_complianceDialog);
            });
        }

        private void ComplianceDialogCancelled()
        {
            DisposeComplianceDialog();
        }

        private void DisposeComplianceDialog()
        {
            if (_complianceDialog == null)
            {
                return;
            }

            _complianceDialog.Cancelled -= ComplianceDialogCancelled;
            _complianceDialog.Dispose();
            _complianceDialog = null;
        }

        private async void Delete_OnClicked(object sender, EventArgs e)
        {
            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, _model.CheckBusy())) return;

            var result = await DisplayAlert("Confirmation", "Are you sure you would like to delete the flight?", "Yes", "No");
            if (!result)
            {
                return;
            }

            // Deletion runs only after the busy check and the user's confirmation; a failure keeps
            // the page open and shows the error text.
            var resultDelete = await _model.DeleteAircraftFlight();
            if (!resultDelete.IsValid())
            {
                await DialogHelper.DisplayErrorDialog(this, resultDelete.ToString());
                return;
            }
            await Navigation.PopAsync();
            _iocContainer.ToastManager.ShortAlert("Flight was deleted");
        }

        private async void Landing_OnClicked(object sender, EventArgs e)
        {
            // A flight with a GPS position is treated as historical and read-only, so no landing
            // dialog opens.
            if (_model.DoesHaveGpsPosition)
            {
                await DisplayAlert("Information", "Flight is READ ONLY - you may not change landing information for an historical flight.", "OK");
                return;
            }

            // The dialog is seeded with the flight's current landing values.
            _landingSelectionDialog = new LandingSelectionDialog(_iocContainer, _model.Model.LandingType, _model.Model.WasCrossWindLanding, _model.Model.WasDeadStickLanding, _model.Model.WingType, false);
            _landingSelectionDialog.Selected += LandingSelectionDialogSelected;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_landingSelectionDialog);
            });

        }

        private void LandingSelectionDialogSelected(short? landingType, bool? wasCrossWindLanding, bool? wasDeadStickLanding)
        {
            // The dialog is released before the choice is stored; the nullable values go to
            // SetLanding unchanged.
            DisposeLandingSelectionDialog();
            _model.SetLanding(landingType, wasCrossWindLanding, wasDeadStickLanding);
        }

        private async void LocationLookup_OnClicked(object sender, EventArgs e)
        {
            // For read-only flights, this only reports whether a location was recorded.
            if (_model.DoesHaveGpsPosition)
            {
                if (string.IsNullOrEmpty(_model.Model.Location))
                {
                    await DisplayAlert("Location Compliance", "Flight was not recorded with a location specified, which compromised safety.", "OK");
                    return;
                }

                await DisplayAlert("Location Compliance", "Flight was recorded with a location specified - no problem.", "OK");
                return;
            }

            _locationSelectionDialog = new LocationSelectionDialog(_iocContainer, _model.Model.Location);
            _locationSelectionDialog.Selected += LocationSelectionDialogSelected;
            _locationSelectionDialog.Cancelled += LocationSelectionDialogCancelled;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_locationSelectionDialog);

            });
        }

        private void LocationSelectionDialogSelected(string selection)
        {
            // Disposes the dialog, then stores the chosen location text in the view model.
            DisposeLocationSelectionDialog();
            _model.SetLocation(selection);
        }

        private void LocationSelectionDialogCancelled()
        {
            DisposeLocationSelectionDialog();
        }

        private void DisposeLocationSelectionDialog()
        {
            if (_locationSelectionDialog == null)
            {
                return;
            }

            _locationSelectionDialog.Selected -= LocationSelectionDialogSelected;
            _locationSelectionDialog.Cancelled -= LocationSelectionDialogCancelled;
            _locationSelectionDialog.Dispose();
            _locationSelectionDialog = null;
        }

        private void MapTypeClick(object sender, EventArgs e)
        {
            // Handles several buttons by their text. Anything other than "STREET" or "HYBRID"
            // selects satellite view.
            var selection = sender as Button;
            if (selection == null)
            {
                return;
            }

            switch (selection.Text)
            {
                case "STREET":
                    MapDisplay.MapType = MapType.Street;
                    break;
                case "HYBRID":
                    MapDisplay.MapType = MapType.Hybrid;
                    break;
                default:
                    MapDisplay.MapType = MapType.Satellite;
                    break;
            }
        }

        private async void Operation_OnClicked(object sender, EventArgs e)
        {
            if (_model.DoesHaveGpsPosition)
            {
                // An operation type of 0 counts as none specified.
                if (_model.Model.OperationType == 0)
                {
                    await DisplayAlert("Operation Compliance", "No operation type was specified for the flight, which compromised safety.", "OK");
                    return;
                }

                await DisplayAlert("Operation Compliance", "Flight was recorded with an operation type specified - no problem.", "OK");
                return;
            }

            // The list shows the keys of the operation types map; the chosen key is later given to
            // SetOperation.
            _operationTypeListDialog = new ListDialog("SELECT TYPE OF OPERATION",
                _iocContainer.OperationHelper.OperationTypes().Select(selection => selection.Key).ToList(), true);
            _operationTypeListDialog.Selected += OperationTypeListDialogSelected;
            _operationTypeListDialog.Cancelled += OperationTypeListDialogCancelled;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_operationTypeListDialog);
            });
        }

        private void OperationTypeListDialogCancelled()
        {
            DisposeOperationTypeListDialog();
        }

        private void OperationTypeListDialogSelected(string selection)
        {
            DisposeOperationTypeListDialog();
            _model.SetOperation(selection);
        }

        private async void Save_OnClicked(object sender, EventArgs e)
        {
            // An invalid save keeps the page open and shows the error text.
            var result = await _model.Save();
            if (!result.IsValid())
            {
                await DialogHelper.DisplayErrorDialog(this, result.ToString());
                return;
            }

            // After a valid save, UpdateRatingFuncCount returns whether to ask for a rating.
            var shouldAskToRateApp = await _iocContainer.DatabaseManager.UpdateRatingFuncCount();
            if (shouldAskToRateApp)
            {
                var dialogResult = await DisplayAlert("Confirmation - App Rating", "Please would you be so kind as to rate our app on the app store - it really helps! Would you like to rate this app now?", "Yes", "No");
                if (dialogResult)
                {
                    // If the user accepts, the app is marked as rated before the store URL opens
                    // in the external browser, not a Safari web view.
                    await _iocContainer.DatabaseManager.SetHasRatedApp(true);
                    TelemetryHelper.TrackEvent(GetType().Name + " - RATE THIS APP");
                    var url = _iocContainer.AppContextManager.PlaystoreUrl();
                    await CrossShare.Current.OpenBrowser(url, new BrowserOptions { UseSafariWebViewController = false });
                }
            }
            // The page is popped after a valid save whatever the user answered to the rating
            // prompt.
            await Navigation.PopAsync();
            _iocContainer.ToastManager.ShortAlert("Flight was saved");
        }

        private void Sharing_OnClicked(object sender, EventArgs e)
        {
            // Sharing is handed entirely to the share manager's screenshot share.
            _iocContainer.ShareManager.ShareScreenShot();
        }
    }

}
