/*
 * Popup page that sets up and starts a live flight, binding its view to a view model built from
 * the container and an aircraft id, and opening child popups for aircraft selection, regulations,
 * safety and flight progress. Each child is kept in a field, subscribed to while open, and later
 * unsubscribed, disposed and nulled by its own dispose helper. Starting a flight validates, warns
 * on a safety index below full, checks the busy state, logs the start and pushes the progress
 * popup. Landing or cancel-and-delete from that popup resets the model and closes this page
 * through the same path the cancel button uses.
 */
using System;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveFlightDialog : PopupPage, IDisposable {
        public delegate void SelectionEventHandler();

        /// <summary>
        /// Raised after this popup has been popped, whether by the cancel button, the back button,
        /// landing or cancel-and-delete.
        /// </summary>
        public event SelectionEventHandler Cancelled;

        private AircraftSelectionDialog _aircraftSelectionDialog;
        private GeneralRegulationsDialog _generalRegulationsDialog;
        /// <summary>
        /// Supplies the lock manager and communications manager, and is passed into child dialogs
        /// and the view model.
        /// </summary>
        private readonly IIocContainer _iocContainer;
        private LiveFlightProgressDialog _liveFlightProgressDialog;
        private LiveFlightDialogViewModel _model;
        private SafetyDialog _safetyDialog;

        public LiveFlightDialog(IIocContainer iocContainer, string aircraftId) {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _iocContainer = iocContainer;
            _model = new LiveFlightDialogViewModel(_iocContainer, aircraftId);
            BindingContext = _model;
            // Xamarin calls the callback once per second and keeps repeating for as long as
            // ChecksPerSecond returns true.
            Device.StartTimer(new TimeSpan(0, 0, 0, 1), _model.ChecksPerSecond);
        }

        /// <summary>
        /// Child dialogs are released before the model so that none of them outlives the view model
        /// it was given; _model is nulled, which OnAppearingAnimationEnd checks.
        /// </summary>
        public void Dispose() {
            DisposeLiveFlightProgressDialog();
            DisposeSafetyDialog();
            DisposeAircraftSelectionDialog();
            DisposeGeneralRegulationsDialog();
            _model?.Dispose();
            _model = null;
        }

        protected override void OnAppearingAnimationEnd() {
            if (_model != null) {
                // When no aircraft id was supplied, the aircraft picker opens as soon as this
                // popup has finished animating in.
                if (string.IsNullOrEmpty(_model.AircraftId)) AircraftLookup_OnClicked(this, null);
            }

            base.OnAppearingAnimationEnd();
        }

        protected override bool OnBackButtonPressed() {
            CancelDialog();
            // Returning true stops the default back handling; CancelDialog does the pop instead.
            return true;
        }

        private async void CancelDialog() {
            // Syncing is re-enabled before the pop, and Cancelled fires only after the pop has
            // been awaited.
            _iocContainer.LockManager.SetSynchingIsAllowed(true);
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked() { return false; }

        private void AircraftLookup_OnClicked(object sender, EventArgs e) {
            _aircraftSelectionDialog = new AircraftSelectionDialog(_iocContainer);
            _aircraftSelectionDialog.Selected += AircraftSelectionDialogSelected;
            _aircraftSelectionDialog.Cancelled += AircraftSelectionDialogCancelled;
            // The push is queued on the main thread; the handler returns before the picker is
            // shown.
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_aircraftSelectionDialog); });
        }

        private void AircraftSelectionDialogSelected(string selection) {
            DisposeAircraftSelectionDialog();
            _model.AircraftSelected(
                selection);
        }

        /// <summary>
        /// Handlers are detached before Dispose so the child keeps no link back to this page, and
        /// the field is nulled so a second call returns early; the other dispose helpers follow the
        /// same pattern.
        /// </summary>
        private void DisposeAircraftSelectionDialog() {
            if (_aircraftSelectionDialog == null) return;
            _aircraftSelectionDialog.Selected -= AircraftSelectionDialogSelected;
            _aircraftSelectionDialog.Cancelled -= AircraftSelectionDialogCancelled;
            _aircraftSelectionDialog.Dispose();
            _aircraftSelectionDialog = null;
        }

        private void AircraftSelectionDialogCancelled() { DisposeAircraftSelectionDialog(); }

        private void Cancel_OnClicked(object sender, EventArgs e) { CancelDialog(); }

        private void GeneralRegulationsDialogCancelled() { DisposeGeneralRegulationsDialog(); }

        private void DisposeGeneralRegulationsDialog() {
            if (_generalRegulationsDialog == null) return;
            _generalRegulationsDialog.Cancelled -= GeneralRegulationsDialogCancelled;
            _generalRegulationsDialog.Dispose();
            _generalRegulationsDialog = null;
        }

        /// <summary>
        /// The progress popup is released first, the flight deletion is awaited, and only then is
        /// the model reset and this popup closed.
        /// </summary>
        private async void LiveFlightCancelAndDeleteFromDialog() {
            DisposeLiveFlightProgressDialog();
            await _model.LiveFlightDialogViewModelHelper.CancelAndDeleteFlight();
            _model.Reset();
            CancelDialog();
        }

        private void DisposeLiveFlightProgressDialog() {
            if (_liveFlightProgressDialog == null) return;
            _liveFlightProgressDialog.CancelAndDelete -= LiveFlightCancelAndDeleteFromDialog;
            _liveFlightProgressDialog.LandingSelected -= LiveFlightProgressLandingSelectedFromDialog;
            _liveFlightProgressDialog.Dispose();
            _liveFlightProgressDialog = null;
        }

        private void LiveFlightProgressLandingSelectedFromDialog() {
            DisposeLiveFlightProgressDialog();
            // StopTime must have a value by the time LandingSelected is raised, because .Value
            // throws on an empty nullable.
            _iocContainer.CommunicationsManager.LogFinishedFlight(_model.Model.StopTime.Value);
            _model.Reset();
            CancelDialog();
        }

        private void Regulations_OnClicked(object sender, EventArgs e) {
            _generalRegulationsDialog = new GeneralRegulationsDialog();
            _generalRegulationsDialog.Cancelled += GeneralRegulationsDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_generalRegulationsDialog); });
        }

        private void SafetyIndex_OnClicked(object sender, EventArgs e) {
            _safetyDialog = new SafetyDialog(_iocContainer, _model);
            _safetyDialog.Cancelled += SafetyDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_safetyDialog); });
        }

        private void SafetyDialogCancelled() { DisposeSafetyDialog(); }

        private void DisposeSafetyDialog() {
            if (_safetyDialog == null) return;
            _safetyDialog.Cancelled -= SafetyDialogCancelled;
            _safetyDialog.Dispose();
            _safetyDialog = null;
        }

        private async void StartFlight_OnClicked(object sender, EventArgs e) {

            var validationResult =  _model.ValidateForNewFlight();
            // An empty or null string from validation means the flight may start; any other text
            // is shown as the error.
            if (!string.IsNullOrEmpty(validationResult))
            {
                await DisplayAlert("Error", validationResult, "OK");
                return;
            }

            // Any value other than exactly 100 asks for confirmation, and "No" abandons the start.
            if (_model.SafetyIndex != 100) {
                var dialogResult = await DisplayAlert("Warning", "It is not completely safe or legal to fly from this location. If you have insurance cover, your cover may be invalidated for this flight if you fly under these circumstances. Would you like to proceed with the flight anyway?", "Yes", "No");
                if (!dialogResult) return;
            }

            // A false result from the busy check stops the start here, before any state is
            // changed.
            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, _model.CheckBusy())) return;
       
            _model.StartFlight();
            _iocContainer.CommunicationsManager.LogStartOfFlight(_model.Model.Id, _model.StartTime, _model.TransmitterLatitude, _model.TransmitterLongitude, _model.Altitude);
            // Duration is cleared after StartFlight so the progress popup begins counting from
            // zero.
            _model.Duration = TimeSpan.Zero;
            _liveFlightProgressDialog = new LiveFlightProgressDialog(_iocContainer, _model);
            // Both handlers are detached again in DisposeLiveFlightProgressDialog, which runs
            // before either outcome resets the model.
            _liveFlightProgressDialog.LandingSelected += LiveFlightProgressLandingSelectedFromDialog;
            _liveFlightProgressDialog.CancelAndDelete += LiveFlightCancelAndDeleteFromDialog;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_liveFlightProgressDialog); });
        }
    }
}
