/*
 * Shows a popup that reports whether a given latitude/longitude is a legal place to fly, and lets
 * the user open regulations, a safe-location notice or a list of violated locations. The
 * constructor builds the view model, sets its texts, colour and coordinates, then runs a
 * synchronous check whose result sets IsLegalLocation. Child dialogs are created on demand and
 * pushed on the main thread. They are kept in fields so their handlers can be detached and the
 * dialogs disposed when they close or when this page is disposed. Leaving pops the popup first,
 * then raises Cancelled, or MapChoice with the coordinates.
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
    public partial class CanIFlyHereFutureDialog : PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();
        /// <summary>
        /// Raised after the page has popped itself through the back button or the Cancel button.
        /// </summary>
        public event CancelledEventHandler Cancelled;
        public delegate void MapChoiceEventHandler(string latitude, string longitude);
        /// <summary>
        /// Receives the model's coordinate strings unchanged, after the page has already popped.
        /// </summary>
        public event MapChoiceEventHandler MapChoice;
        /// <summary>
        /// Each child-dialog field is non-null only while that child is open; while set, this
        /// page's handler is attached to it.
        /// </summary>
        private GeneralRegulationsDialog _generalRegulationsDialog;
        private readonly IIocContainer _iocContainer;
        private CanIFlyHereFutureDialogViewModel _model;
        private SafeLocationDialog _safeLocationDialog;
        private ViolatedLocationsDialog _violatedLocationsDialog;
        public CanIFlyHereFutureDialog(IIocContainer iocContainer, string latitude, string longitude)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _iocContainer = iocContainer;
            _model = new CanIFlyHereFutureDialogViewModel(_iocContainer);
            BindingContext = _model;
            _model.CanFlyHereDescription = "Yes, you can fly there";
            _model.CannotFlyHereDescription = "No, you cannot fly there";
            _model.LegalLocationColor = Color.OrangeRed;
            _model.Latitude = latitude;
            _model.Longitude = longitude;
            // Must run after Latitude and Longitude are assigned, because the check reads them
            // from the model.
            CheckIfValidLocation();
        }
        /// <summary>
        /// Tears down any open children before the model. A second call finds every field null and
        /// does nothing further.
        /// </summary>
        public void Dispose()
        {
            DisposeGeneralRegulationsDialog();
            DisposeViolatedLocationsDialog();
            DisposeSafeLocationDialog();
            _model?.Dispose();
            _model = null;
        }
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled, so the page pops itself only through
            // CancelDialog.
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped, so it
            // closes only through its buttons or the back button.
            return false;
        }
        private async void CancelDialog()
        {
            // The popup is removed before Cancelled fires, so listeners run with this page already
            // off the stack.
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }
        private void CheckIfValidLocation()
        {
            var isLegalLocation = _model.LocationManagerHelper.CheckLocation(_iocContainer.LegalLocationManager, _model.Latitude, _model.Longitude, string.Empty, string.Empty);
            // A null result leaves IsLegalLocation at its existing value instead of forcing a
            // verdict.
            if (isLegalLocation != null)
                _model.IsLegalLocation = isLegalLocation.Value;
        }
        private void ShowSafeLocationDialog()
        {
            _safeLocationDialog = new SafeLocationDialog();
            _safeLocationDialog.Cancelled += SafeLocationDialogCancelled;
            // The push is posted to the main thread, while the field and handler are set
            // immediately on the calling thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_safeLocationDialog);
            });
        }
        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }
        private async void Connectivity_OnClicked(object sender, EventArgs e)
        {
            // Only reports network state; it does not re-run the location check.
            if (!_iocContainer.NetworkManager.IsNetworkAvailable)
            {
                await DisplayAlert("Information", "Your device is offline. Ensure your Wifi / Data capability is switched on, before validating another location.", "OK");
                return;
            }
            await DisplayAlert("Information", "Your device is online - no problem.", "OK");
        }
        private void Disclaimer_OnClicked(object sender, EventArgs e)
        {
            ShowSafeLocationDialog();
        }
        private void GeneralRegulationsDialogCancelled()
        {
            DisposeGeneralRegulationsDialog();
        }
        private void DisposeGeneralRegulationsDialog()
        {
            if (_generalRegulationsDialog == null)
                return;
            _generalRegulationsDialog.Cancelled -= GeneralRegulationsDialogCancelled;
            _generalRegulationsDialog.Dispose();
            _generalRegulationsDialog = null;
        }
        private async void Location_OnClicked(object sender, EventArgs e)
        {
            // Refuses while a legal-location check is in progress, so MapChoice never carries
            // coordinates whose check is unfinished.
            if (_model.IsCheckingLegalLocation)
            {
                await DisplayAlert("Information", "Busy establishing if the existing location chosen is a safe location - wait for a few seconds before choosing a different location.", "OK");
                return;
            }
            await Navigation.PopPopupAsync();
            MapChoice?.Invoke(_model.Latitude, _model.Longitude);
        }
        private void Regulations_OnClicked(object sender, EventArgs e)
        {
            _generalRegulationsDialog = new GeneralRegulationsDialog();
            _generalRegulationsDialog.Cancelled += GeneralRegulationsDialogCancelled;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_generalRegulationsDialog);
            });
        }
        private async void SafeLocation_OnClicked(object sender, EventArgs e)
        {
            // The checks run in a fixed order: busy, offline, earlier failure, then legal. For
            // example, online with no error and IsLegalLocation false skips every early return and
            // opens the violated-locations list.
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
            if (_model.ProblemEstablishingIfLegalLocation)
            {
                await DisplayAlert("Safety Problem", "There was a problem establishing if you are in a safe location. Ensure your Wifi / Data capability is switched on and that you have connectivity.", "OK");
                return;
            }
            if (_model.IsLegalLocation)
            {
                ShowSafeLocationDialog();
                return;
            }
            // Passes the model's IllegalLocations so the child can show which restrictions apply
            // to these coordinates.
            _violatedLocationsDialog = new ViolatedLocationsDialog(_iocContainer, _model.Latitude, _model.Longitude, _model.IllegalLocations, false, false);
            _violatedLocationsDialog.Selected += ViolatedLocationsDialogSelected;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_violatedLocationsDialog);
            });
        }
        private void SafeLocationDialogCancelled()
        {
            DisposeSafeLocationDialog();
        }
        private void DisposeSafeLocationDialog()
        {
            if (_safeLocationDialog == null)
                return;
            _safeLocationDialog.Cancelled -= SafeLocationDialogCancelled;
            _safeLocationDialog.Dispose();
            _safeLocationDialog = null;
        }
        /// <summary>
        /// Replaces the earlier verdict. If the child reports true (every violated location has
        /// permission), the page then treats the location as legal.
        /// </summary>
        private void ViolatedLocationsDialogSelected(bool allLocationsHavePermission)
        {
            DisposeViolatedLocationsDialog();
            _model.IsLegalLocation = allLocationsHavePermission;
        }
        /// <summary>
        /// Detaches the handler before Dispose so the child no longer references this page, then
        /// nulls the field so a later Dispose skips it.
        /// </summary>
        private void DisposeViolatedLocationsDialog()
        {
            if (_violatedLocationsDialog == null)
                return;
            _violatedLocationsDialog.Selected -= ViolatedLocationsDialogSelected;
            _violatedLocationsDialog.Dispose();
            _violatedLocationsDialog = null;
        }
    }
}
