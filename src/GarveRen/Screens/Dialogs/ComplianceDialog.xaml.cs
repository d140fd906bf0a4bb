/*
 * A popup that summarizes a recorded flight's compliance on connectivity, GPS position and legal
 * location. The constructor builds a view model from the recorded flags and transmitter
 * coordinates and binds it to the page. Each button handler reads that model and shows an alert,
 * and the location handler may open a ViolatedLocationsDialog instead. Child dialogs are kept in
 * fields and released either when they raise their own event or when Dispose runs. Closing through
 * OK or the back button pops the popup and then raises Cancelled.
 */
using System;
using System.Linq;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplianceDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;
        
        /// <summary>
        /// Holds the flags the click handlers test; Dispose disposes it and sets it to null.
        /// </summary>
        private ComplianceDialogViewModel _model;
        
        private SafeLocationDialog _safeLocationDialog;
        
        /// <summary>
        /// The child list dialog opened by SafeLocation_OnClicked; each click that opens one
        /// overwrites this field.
        /// </summary>
        private ViolatedLocationsDialog _violatedLocationsDialog;
        
        public ComplianceDialog(IIocContainer iocContainer, bool hadConnectivity, bool hadGpsPosition, bool wasLegalLocation, string transmitterLatitude, string transmitterLongitude)
        {
            TelemetryHelper.TrackEvent(this.GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;

            _model = new ComplianceDialogViewModel(hadConnectivity, hadGpsPosition, wasLegalLocation, transmitterLatitude, transmitterLongitude);

            BindingContext = _model;
        }

        public delegate void CancelledEventHandler();

        public event CancelledEventHandler Cancelled;

        public void Dispose()
        {
            // Each helper returns early when its field is null, so calling Dispose a second time
            // does nothing for the children.
            DisposeViolatedLocationsDialog();

            DisposeSafeLocationDialog();

            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press so the platform does not navigate as well;
            // CancelDialog pops the popup itself.
            CancelDialog();

            return true;
        }

        private async void CancelDialog()
        {
            // Cancelled is raised only after the pop completes, so subscribers see the popup
            // already gone.
            await Navigation.PopPopupAsync();

            Cancelled?.Invoke();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped, so closing
            // goes through OK or back, both of which raise Cancelled.
            return false;
        }

      
        private void OK_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void Connectivity_OnClicked(object sender, EventArgs e)
        {
            if (_model.HadConnectivity)
            {
                await DisplayAlert("Connectivity Compliance", "Flight was recorded with connectivity - no problem.", "OK");
            }
            else
            {
                await DisplayAlert("Connectivity Compliance", "Flight was not recorded with connectivity, which compromised safety.", "OK");
            }
        }

        private async void Gps_OnClicked(object sender, EventArgs e)
        {
            if (_model.HadGpsPosition)
            {
                await DisplayAlert("GPS Compliance", "Flight was recorded with GPS position - no problem.", "OK");
            }
            else
            {
                await DisplayAlert("GPS Compliance", "Flight was not recorded with GPS position, which compromised safety.", "OK");
            }
        }

        private async void SafeLocation_OnClicked(object sender, EventArgs e)
        {
            var illegalLocations = _iocContainer.LegalLocationManager.GetIllegalLocations();

            // Reuses the sequence if it is already an array, otherwise copies it once, so Any and
            // the child dialog do not enumerate it separately.
            var legalLocationItems = illegalLocations as LegalLocationItem[] ?? illegalLocations.ToArray();

            // The plain alert appears only when both conditions hold; for example,
            // WasLegalLocation true with one illegal item still opens the list dialog.
            if (_model.WasLegalLocation && !legalLocationItems.Any())
            {
                await DisplayAlert("Safety Compliance", "Flight was recorded with full safety compliance - no problem.", "OK");

                return;
            }

            _violatedLocationsDialog = new ViolatedLocationsDialog(_iocContainer,
                                                                   _model.TransmitterLatitude,
                                                                   _model.TransmitterLongitude,
                                                                   legalLocationItems,
                                                                   true,
                                                                   true);

            _violatedLocationsDialog.Selected += ViolatedLocationsDialogSelected;

            // The push is queued on the main thread and not awaited, so this handler returns
            // before the child appears.
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_violatedLocationsDialog));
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

        private void ViolatedLocationsDialogSelected(bool allLocationsHavePermission)
        {
            // The permission flag is ignored; a selection only releases the child dialog.
            DisposeViolatedLocationsDialog();
        }
        
        private void DisposeViolatedLocationsDialog()
        {
            if (_violatedLocationsDialog == null)
            {
                return;
            }
            
            // Unhooked before disposal so the child keeps no reference back to this page through
            // its event.
            _violatedLocationsDialog.Selected -= ViolatedLocationsDialogSelected;

            _violatedLocationsDialog.Dispose();
            _violatedLocationsDialog = null;
        }
    }
}
