/*
 * Shows a location-entry popup whose view model holds the current location. OK validates the
 * model, closes the popup and then raises Selected with the location. Cancel or the back button
 * closes it and raises Cancelled. The lookup button opens a nested LocationListDialog only when
 * aircraft flights exist, and a pick there is written into this dialog's model. The owner should
 * call Dispose.
 */
using System;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationSelectionDialog : IDisposable
    {
        public delegate void SelectionEventHandler(string selection);
        public event SelectionEventHandler Selected;

        public delegate void CancelledEventHandler();
        public event CancelledEventHandler Cancelled;

        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Set only while a nested list dialog is open, and null otherwise.
        /// </summary>
        private LocationListDialog _locationListDialog;
        private LocationSelectionDialogViewModel _model;

        public LocationSelectionDialog(IIocContainer iocContainer, string currentLocation)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;

            _model = new LocationSelectionDialogViewModel(currentLocation);
            BindingContext = _model;
        }

        /// <summary>
        /// Releases any open list dialog before the model, and nulls both, so a second call does
        /// nothing more.
        /// </summary>
        public void Dispose()
        {
            DisposeLocationListDialog();

            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true stops the default back handling, so only CancelDialog closes the
            // dialog.
            return true;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            // Raised after the pop completes, so handlers see the dialog already closed.
            Cancelled?.Invoke();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the dialog open when the area outside it is tapped.
            return false;
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            var validationResult = _model.Validate();
            // A non-empty result is the error text, and the dialog stays open for correction.
            if (!string.IsNullOrEmpty(validationResult))
            {
                await DisplayAlert("Error", validationResult, "OK");
                return;
            }

            var location = _model.Location;

            await Navigation.PopPopupAsync();
            Selected?.Invoke(location);
        }

        private void LocationLookup_OnClicked(object sender, EventArgs e)
        {
            // Without recorded flights there are no previous locations to list.
            if (!_iocContainer.DatabaseManager.HasAircraftFlights())
            {
                _iocContainer.ToastManager.ShortAlert("No previous locations to choose from");
                return;
            }

            _locationListDialog = new LocationListDialog(_iocContainer);
            _locationListDialog.Selected += LocationListDialogSelected;
            _locationListDialog.Cancelled += LocationListDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_locationListDialog);
            });
        }

        private void LocationListDialogSelected(string selection)
        {
            DisposeLocationListDialog();
            // This dialog stays open, so the user must still press OK to confirm.
            _model.SetLocation(selection);
        }

        private void LocationListDialogCancelled()
        {
            DisposeLocationListDialog();
        }

        private void DisposeLocationListDialog()
        {
            if (_locationListDialog == null)
            {
                return;
            }

            // Unsubscribing before disposing means a disposed list dialog can no longer call back
            // into this one.
            _locationListDialog.Selected -= LocationListDialogSelected;
            _locationListDialog.Cancelled -= LocationListDialogCancelled;
            _locationListDialog.Dispose();
            _locationListDialog = null;
        }
    }
}
