/*
 * Tabbed page for entering or editing one aircraft flight, backed by an
 * EditAircraftFlightViewModel built from a flight id and an aircraft id. Aircraft, landing,
 * location and operation type are each picked through a popup. Each popup is created on tap, kept
 * in a field, subscribed to, and pushed on the main thread. A selection handler first unsubscribes
 * and disposes its dialog, then passes the chosen value to the matching view model setter. Save
 * pops the page only when the model's save result is valid, and Dispose releases any open dialogs
 * and the model.
 */
using System;
using System.Linq;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens
{
    /// <summary>
    /// New DRONE flight for pre-selected DRONE.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAircraftFlight : TabbedPage, IDisposable
    {
        #region Events

        /// <summary>
        /// DRONE lookup selection process.
        /// </summary>
        private void AircraftLookup_OnClicked(object sender, EventArgs e)
        {
            // A new dialog is built on every tap; keeping it in a field lets both handlers be
            // removed later.
            _aircraftSelectionDialog = new Dialogs.AircraftSelectionDialog(_iocContainer);
            _aircraftSelectionDialog.Selected += AircraftSelectionDialogSelected;
            _aircraftSelectionDialog.Cancelled += AircraftSelectionDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_aircraftSelectionDialog); });
        }

        /// <summary>
        /// The dialog is released before the selection is applied, so the view model update runs
        /// with no handlers left attached.
        /// </summary>
        private void AircraftSelectionDialogSelected(string selection)
        {
            DisposeAircraftSelectionDialog();
            _model.AircraftSelected(selection);
        }

        /// <summary>
        /// Clean-up aircraft selection dialog safely.
        /// </summary>
        private void DisposeAircraftSelectionDialog()
        {
            // The null guard lets selection, cancel and page Dispose each call this safely, in any
            // order.
            if (_aircraftSelectionDialog == null)
                return;

            _aircraftSelectionDialog.Selected -= AircraftSelectionDialogSelected;
            _aircraftSelectionDialog.Cancelled -= AircraftSelectionDialogCancelled;
            _aircraftSelectionDialog.Dispose();
            _aircraftSelectionDialog = null;
        }

        /// <summary>
        /// Cancelling only releases the dialog; the model is left unchanged.
        /// </summary>
        private void AircraftSelectionDialogCancelled()
        {
            DisposeAircraftSelectionDialog();
        }

        /// <summary>
        /// Landing selection process.
        /// </summary>
        private void Landing_OnClicked(object sender, EventArgs e)
        {
            // The model's current landing type, cross-wind and dead-stick flags and wing type are
            // passed in, so the dialog opens with them. Only Selected is subscribed; no cancel
            // handler is attached, so the dialog is released on selection or when the page is
            // disposed.
            _landingSelectionDialog = new Dialogs.LandingSelectionDialog(_iocContainer, _model.Model.LandingType,
                _model.Model.WasCrossWindLanding,
                _model.Model.WasDeadStickLanding, _model.Model.WingType, false);
            _landingSelectionDialog.Selected += LandingSelectionDialogSelected;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_landingSelectionDialog); });
        }

        /// <summary>
        /// Set flight landing status.
        /// </summary>
        private void LandingSelectionDialogSelected(short? landingType, bool? wasCrossWindLanding,
            bool? wasDeadStickLanding)
        {
            // The dialog is disposed first, then all three possibly-null values go to SetLanding
            // unchanged.
            DisposeLandingSelectionDialog();
            _model.SetLanding(landingType, wasCrossWindLanding, wasDeadStickLanding);
        }

        /// <summary>
        /// Clean-up landing dialog safely.
        /// </summary>
        private void DisposeLandingSelectionDialog()
        {
            // The null guard makes this a no-op when no landing dialog is open, as in page
            // Dispose.
            if (_landingSelectionDialog == null)
                return;

            _landingSelectionDialog.Selected -= LandingSelectionDialogSelected;
            _landingSelectionDialog.Dispose();
            _landingSelectionDialog = null;
        }

        /// <summary>
        /// Location selection process.
        /// </summary>
        private void LocationLookup_OnClicked(object sender, EventArgs e)
        {
            // The current location is passed so the dialog can start from the existing value.
            _locationSelectionDialog =
                new Dialogs.LocationSelectionDialog(_iocContainer, _model.Model.Location);
            _locationSelectionDialog.Selected += LocationSelectionDialogSelected;
            _locationSelectionDialog.Cancelled += LocationSelectionDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_locationSelectionDialog); });
        }

        /// <summary>
        /// Set DRONE flight location.
        /// </summary>
        private void LocationSelectionDialogSelected(string selection)
        {
            // After the dialog is released, the selected string goes straight to SetLocation.
            DisposeLocationSelectionDialog();
            _model.SetLocation(selection);
        }

        /// <summary>
        /// Location selection cancelled.
        /// </summary>
        private void LocationSelectionDialogCancelled()
        {
            DisposeLocationSelectionDialog();
        }

        /// <summary>
        /// Clean-up location dialog safely.
        /// </summary>
        private void DisposeLocationSelectionDialog()
        {
            // The null guard lets selection, cancel and page Dispose each call this safely.
            if (_locationSelectionDialog == null)
                return;

            _locationSelectionDialog.Selected -= LocationSelectionDialogSelected;
            _locationSelectionDialog.Cancelled -= LocationSelectionDialogCancelled;
            _locationSelectionDialog.Dispose();
            _locationSelectionDialog = null;
        }

        /// <summary>
        /// Operation selection process.
        /// </summary>
        private void Operation_OnClicked(object sender, EventArgs e)
        {
            // The list shows the keys of OperationTypes, so the string later passed to
            // SetOperation is one of those keys.
            _operationTypeListDialog =
                new Dialogs.ListDialog("SELECT TYPE OF OPERATION", _iocContainer.OperationHelper.OperationTypes().Select(selection => selection.Key).ToList(), true);
            _operationTypeListDialog.Selected += OperationTypeListDialogSelected;
            _operationTypeListDialog.Cancelled += OperationTypeListDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_operationTypeListDialog); });
        }

        /// <summary>
        /// Set DRONE flight operation type.
        /// </summary>
        private void OperationTypeListDialogSelected(string selection)
        {
            // The chosen key is applied only after the dialog has been unsubscribed and disposed.
            DisposeOperationTypeListDialog();
            _model.SetOperation(selection);
        }

        /// <summary>
        /// Operation selection cancelled.
        /// </summary>
        private void OperationTypeListDialogCancelled()
        {
            DisposeOperationTypeListDialog();
        }

        /// <summary>
        /// Clean-up operation type dialog safely.
        /// </summary>
        private void DisposeOperationTypeListDialog()
        {
            // The null guard lets selection, cancel and page Dispose each call this without
            // checking first.
            if (_operationTypeListDialog == null)
                return;

            _operationTypeListDialog.Selected -= OperationTypeListDialogSelected;
            _operationTypeListDialog.Cancelled -= OperationTypeListDialogCancelled;
            _operationTypeListDialog.Dispose();
            _operationTypeListDialog = null;
        }

        /// <summary>
        /// Save DRONE flight.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Save_OnClicked(object sender, EventArgs e)
        {
            // On a valid result the page is popped and then the toast shown; otherwise the
            // result's ToString text is shown and the page stays open for correction.
            var result = await _model.Save();

            if (result.IsValid())
            {
                await Navigation.PopAsync();
                _iocContainer.ToastManager.ShortAlert("Flight was saved");
            }
            else
                await DialogHelper.DisplayErrorDialog(this, result.ToString());
        }

        /// <summary>
        /// Cancel edit.
        /// </summary>
        protected async void Cancel_OnClicked(object sender, EventArgs e)
        {
            // Pops without calling Save on the model.
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Share a screenshot of the flight.
        /// </summary>
        private void Sharing_OnClicked(object sender, EventArgs e)
        {
            // Delegates to the share manager; nothing on this page is passed to it.
            _iocContainer.ShareManager.ShareScreenShot();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// DRONE flight constructor for a new or an existing record.
        /// </summary>
        public NewAircraftFlight(IIocContainer iocContainer, string aircraftFlightId, string aircraftId)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();
            _iocContainer = iocContainer;
            // Both ids go straight to the view model, which loads or prepares the record; the page
            // title is fixed whatever the ids are.
            _model = new EditAircraftFlightViewModel(iocContainer, aircraftFlightId, aircraftId);
            BindingContext = _model;
            Title = "Flight";
        }

        /// <summary>
        /// Clean-up model and dispose of dialogs safely.
        /// </summary>
        public void Dispose()
        {
            // All four dialogs are released before the model; each helper is null-guarded, so
            // closed dialogs are skipped and repeat calls do no harm.
            DisposeOperationTypeListDialog();
            DisposeAircraftSelectionDialog();
            DisposeLandingSelectionDialog();
            DisposeLocationSelectionDialog();
            _model?.Dispose();
            _model = null;
        }

        #endregion

        #region Privates

        /// <summary>
        /// Model instance.
        /// </summary>
        private EditAircraftFlightViewModel _model;

        /// <summary>
        /// Can't work without this.
        /// </summary>
        private readonly IIocContainer _iocContainer;

        /// <summary>
        /// Drone selection process.
        /// </summary>
        private Dialogs.AircraftSelectionDialog _aircraftSelectionDialog;

        /// <summary>
        /// Landing selection process.
        /// </summary>
        private Dialogs.LandingSelectionDialog _landingSelectionDialog;

        /// <summary>
        /// Location selection process.
        /// </summary>
        private Dialogs.LocationSelectionDialog _locationSelectionDialog;

        /// <summary>
        /// Operation type selection process.
        /// </summary>
        private Dialogs.ListDialog _operationTypeListDialog;

        #endregion
    }
}
