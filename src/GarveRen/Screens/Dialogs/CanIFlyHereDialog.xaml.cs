/*
 * Shows a popup that tells the user whether they may fly at the current position, using a view
 * model built from the IoC container. The view model reports connectivity, GPS and
 * location-legality status. Button handlers either show an alert or push a child popup (general
 * regulations, safe location or violated locations). Each child is kept in a field and hooked to
 * its Cancelled or Selected event. When a child raises that event, the matching Dispose helper
 * unhooks the handler, disposes the child and clears the field. Dispose runs all three helpers and
 * then disposes the model.
 */
using System;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CanIFlyHereDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Raised with no arguments, only after this popup has been popped.
        /// </summary>
        public delegate void CancelledEventHandler();

        /// <summary>
        /// Each child-dialog field holds the currently tracked child so it can be unhooked and
        /// disposed later, and is null when none is tracked.
        /// </summary>
        private GeneralRegulationsDialog _generalRegulationsDialog;
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Set to null by Dispose.
        /// </summary>
        private CanIFlyHereDialogViewModel _model;
        private SafeLocationDialog _safeLocationDialog;
        private ViolatedLocationsDialog _violatedLocationsDialog;

        public event CancelledEventHandler Cancelled;

        public CanIFlyHereDialog(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            _model = new CanIFlyHereDialogViewModel(_iocContainer);
            BindingContext = _model;
            // Starts the legal-location indicator at red, set after the model has become the
            // BindingContext.
            _model.LegalLocationColor = Color.Red;
        }

        /// <summary>
        /// Each helper returns early when its field is null, and the model is disposed through a
        /// null-conditional call, so a second call or a call with no child open does nothing extra.
        /// </summary>
        public void Dispose()
        {
            DisposeGeneralRegulationsDialog();
            DisposeViolatedLocationsDialog();
            DisposeSafeLocationDialog();
            _model?.Dispose();
            _model = null;
        }

        /// <summary>
        /// Returning true tells the popup framework the back press is handled, so it does not close
        /// the page itself; CancelDialog closes it and notifies listeners.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // so do nothing here to prevent the dialog from closing
            return false;
        }

        /// <summary>
        /// Awaits the pop before raising Cancelled, so listeners run after this popup has left the
        /// popup stack.
        /// </summary>
        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        private void ShowSafeLocationDialog()
        {
            _safeLocationDialog = new SafeLocationDialog();
            _safeLocationDialog.Cancelled += SafeLocationDialogCancelled;

            // The push is queued onto the main thread and not awaited here, so this method returns
            // before the popup appears.
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_safeLocationDialog); });
        }

        #region Event Handlers

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void Connectivity_OnClicked(object sender, EventArgs e)
        {
            // Network availability is read at click time, not cached.
            if (!_iocContainer.NetworkManager.IsNetworkAvailable)
            {
                await DisplayAlert("Safety Problem",
                    "Your device is offline. Ensure your Wifi / Data capability is switched on.",
                    "OK");
                return;
            }

            await DisplayAlert("Information", "Your device is online - no problem.", "OK");
        }

        private void Disclaimer_OnClicked(object sender, EventArgs e)
        {
            // Opens the same safe-location popup that a legal-location result shows.
            ShowSafeLocationDialog();
        }

        private void GeneralRegulationsDialogCancelled()
        {
            DisposeGeneralRegulationsDialog();
        }

        private void DisposeGeneralRegulationsDialog()
        {
            if (_generalRegulationsDialog == null)
            {
                return;
            }

            // Unsubscribing before disposing stops the disposed child's event from still
            // referencing this dialog.
            _generalRegulationsDialog.Cancelled -= GeneralRegulationsDialogCancelled;
            _generalRegulationsDialog.Dispose();
            _generalRegulationsDialog = null;
        }

        private async void Gps_OnClicked(object sender, EventArgs e)
        {
            // Answers from the view model's GPS flag.
            if (!_model.HasGpsPosition)
            {
                await DisplayAlert("Safety Problem",
                    "Your GPS location has not been established - please ensure location services or the GPS is enabled for your device and wait for a few seconds.",
                    "OK");
                return;
            }

            await DisplayAlert("Information", "Your GPS location is established - no problem.", "OK");
        }

        private void Regulations_OnClicked(object sender, EventArgs e)
        {
            // Tracked in the field so GeneralRegulationsDialogCancelled can unhook and dispose it
            // when the user closes it.
            _generalRegulationsDialog = new GeneralRegulationsDialog();
            _generalRegulationsDialog.Cancelled += GeneralRegulationsDialogCancelled;

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_generalRegulationsDialog); });
        }

        /// <summary>
        /// Checks run in a fixed order: busy, offline, no GPS, lookup problem, then legal. The
        /// first one that applies ends the method. For example, when the device is offline and has
        /// no GPS fix, only the offline alert is shown.
        /// </summary>
        private async void SafeLocation_OnClicked(object sender, EventArgs e)
        {
            if (_model.IsCheckingLegalLocation)
            {
                await DisplayAlert("Information",
                    "Busy establishing if you are in a safe location - wait for a few seconds.",
                    "OK");
                return;
            }

            if (!_iocContainer.NetworkManager.IsNetworkAvailable)
            {
                await DisplayAlert("Safety Problem",
                    "Your device is offline - it is not possible to establish if you are in a safe location. Ensure your Wifi / Data capability is switched on.",
                    "OK");
                return;
            }

            if (!_model.HasGpsPosition)
            {
                await DisplayAlert("Safety Problem",
                    "Your GPS location has not been established - it is not possible to establish if you are in a safe location - please ensure location services or the GPS is enabled for your device and wait for a few seconds.",
                    "OK");
                return;
            }

            if (_model.ProblemEstablishingIfLegalLocation)
            {
                await DisplayAlert("Safety Problem",
                    "There was a problem establishing if you are in a safe location. Ensure your Wifi / Data capability is switched on and that you have connectivity.",
                    "OK");
                return;
            }

            if (_model.IsLegalLocation)
            {
                ShowSafeLocationDialog();
                return;
            }

            // Not legal, so the model's illegal locations are listed for its coordinates; the two
            // false flags are passed through unchanged.
            _violatedLocationsDialog = new ViolatedLocationsDialog(_iocContainer, _model.Latitude, _model.Longitude,
                _model.IllegalLocations, false, false);
            _violatedLocationsDialog.Selected += ViolatedLocationsDialogSelected;

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_violatedLocationsDialog); });
        }

        private void SafeLocationDialogCancelled()
        {
            DisposeSafeLocationDialog();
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

        #region Violated Locations Dialog Event Handlers

        /// <summary>
        /// Closes the list, then stores whether every location has permission as the model's
        /// legality. When that value is true, the next SafeLocation click opens the safe-location
        /// popup instead of the list.
        /// </summary>
        private void ViolatedLocationsDialogSelected(bool allLocationsHavePermission)
        {
            DisposeViolatedLocationsDialog();
            _model.IsLegalLocation = allLocationsHavePermission;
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

        #endregion

        #endregion
    }
}
