/*
 * A popup page of pre-flight safety checks, bound to a view model supplied by the caller. The
 * connectivity and GPS buttons only report current state in alerts. The flight-plan and
 * safe-location buttons open child popups, keep them in fields and subscribe to their events; when
 * an event arrives, the handler detaches, disposes and clears that child before writing its result
 * into the view model. Back and OK pop this page and then raise Cancelled, and Dispose tears down
 * any child still held.
 */
using System;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Child popups are kept so their handlers can be detached and they can be disposed; each
        /// field is null when no child of that kind is held.
        /// </summary>
        private FlightPlanDialog _flightPlanDialog;
        private readonly IIocContainer _iocContainer;
        private readonly LiveFlightDialogViewModel _model;
        private SafeLocationDialog _safeLocationDialog;
        private ViolatedLocationsDialog _violatedLocationsDialog;

        public delegate void CancelledEventHandler();

        /// <summary>
        /// Raised after this popup has been popped, whether closed by the back button or by OK.
        /// </summary>
        public event CancelledEventHandler Cancelled;

        public SafetyDialog(IIocContainer iocContainer, LiveFlightDialogViewModel model)
        {
// ReSharper disable once VirtualMemberCallInConstructor
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
            _model = model;
            // The XAML binds to the shared view model, which this dialog also updates through
            // SetFlightPlan and IsLegalLocation.
            BindingContext = _model;
        }

        public void Dispose()
        {
            DisposeFlightPlanDialog();
            DisposeViolatedLocationsDialog();
            DisposeSafeLocationDialog();
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled, so CancelDialog's pop is the only
            // navigation that happens.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped, so OK and
            // back are the only ways to close it.
            return false;
        }

        private async void CancelDialog()
        {
            // Cancelled is raised only after the pop completes, so listeners see this page already
            // off the stack.
            await Navigation.PopPopupAsync();

            Cancelled?.Invoke();
        }

        /// <summary>
        /// Each Dispose helper does nothing when its field is null, so it can be called both from
        /// Dispose and from the child's event handler without harm.
        /// </summary>
        private void DisposeFlightPlanDialog()
        {
            if (_flightPlanDialog == null)
            {
                return;
            }

            _flightPlanDialog.Selected -= FlightPlanDialogSelected;
            _flightPlanDialog.Dispose();
            _flightPlanDialog = null;
        }

        private void DisposeSafeLocationDialog()
        {
            if (_safeLocationDialog == null)
            {
                return;
            }

            _safeLocationDialog.Cancelled -= SafeLocationDialogCancelled;
            _safeLocationDialog.Dispose();
            _safeLocationDialog = null;
        }

        private void DisposeViolatedLocationsDialog()
        {
            if (_violatedLocationsDialog == null)
            {
                return;
            }

            _violatedLocationsDialog.Selected -= ViolatedLocationsDialogSelected;
            _violatedLocationsDialog.Dispose();
            _violatedLocationsDialog = null;
        }

        private async void Connectivity_OnClicked(object sender, EventArgs e)
        {
            if (!_iocContainer.NetworkManager.IsNetworkAvailable)
            {
                await DisplayAlert("Safety Problem", "Your device is offline. Ensure your Wifi / Data capability is switched on.", "OK");

                return;
            }

            await DisplayAlert("Information", "Your device is online - no problem.", "OK");
        }

        private void FlightPlan_OnClicked(object sender, EventArgs e)
        {
            // The child starts from the view model's current operation type, location and weather
            // values.
            _flightPlanDialog = new FlightPlanDialog(
                _iocContainer,
                _model.OperationType,
                _model.Location,
                _model.WindDirection,
                _model.WindSpeed,
                _model.CloudCover);

            _flightPlanDialog.Selected += FlightPlanDialogSelected;

            // The push runs on the main thread because navigation changes the UI.
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_flightPlanDialog); });
        }

        private void FlightPlanDialogSelected(short? operationType, string location)
        {
            // The child is disposed before the result is applied, so its Selected handler is
            // detached first.
            DisposeFlightPlanDialog();

            _model.SetFlightPlan(operationType, location);
        }

        private async void Gps_OnClicked(object sender, EventArgs e)
        {
            if (!_model.HasGpsPosition)
            {
                await DisplayAlert("Safety Problem", "Your GPS location has not been established - please ensure location services or the GPS is enabled for your device and wait for a few seconds.", "OK");

                return;
            }

            await DisplayAlert("Information", "Your GPS location is established - no problem.", "OK");
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void SafeLocation_OnClicked(object sender, EventArgs e)
        {
            // Checks run in order, and the first failing one shows its alert and returns; for
            // example, when offline with no GPS fix, only the offline message appears.
            if (_model.IsCheckingLegalLocation)
            {
                await DisplayAlert("Information", "Busy establishing if you are in a safe location - wait for a few seconds.", "OK");

                return;
            }

            if (!_iocContainer.NetworkManager.IsNetworkAvailable)
            {
                await DisplayAlert("Safety Problem", "Your device is offline - it is not possible to establish if you are in a safe location. Ensure your Wifi / Data capability is switched on.", "OK");

                return;
            }

            if (!_model.HasGpsPosition)
            {
                await DisplayAlert("Safety Problem", "Your GPS location has not been established - it is not possible to establish if you are in a safe location - please ensure location services or the GPS is enabled for your device and wait for a few seconds.", "OK");

                return;
            }

            if (_model.ProblemEstablishingIfLegalLocation)
            {
                await DisplayAlert("Safety Problem", "There was a problem establishing if you are in a safe location. Ensure your Wifi / Data capability is switched on and that you have connectivity.", "OK");

                return;
            }

            // The legality result is used only once every earlier check has passed.
            if (_model.IsLegalLocation)
            {
                _safeLocationDialog = new SafeLocationDialog();
                _safeLocationDialog.Cancelled += SafeLocationDialogCancelled;
                Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_safeLocationDialog); });
            }
            else
            {
                // Shows the transmitter coordinates together with the locations that failed the
                // check.
                _violatedLocationsDialog = new ViolatedLocationsDialog(
                    _iocContainer, _model.TransmitterLatitude, _model.TransmitterLongitude, _model.IllegalLocations, false, true);

                _violatedLocationsDialog.Selected += ViolatedLocationsDialogSelected;

                Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_violatedLocationsDialog); });
            }
        }

        private void SafeLocationDialogCancelled()
        {
            // Only cancellation is handled here, and it simply releases the child.
            DisposeSafeLocationDialog();
        }

        private void ViolatedLocationsDialogSelected(bool allLocationsHavePermission)
        {
            DisposeViolatedLocationsDialog();

            // The child's verdict overwrites IsLegalLocation, so if every location has permission,
            // the next click opens the safe-location confirmation.
            _model.IsLegalLocation = allLocationsHavePermission;
        }
    }
}
