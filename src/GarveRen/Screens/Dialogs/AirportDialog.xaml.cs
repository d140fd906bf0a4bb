/*
 * Shows one airport's details relative to a flight position in a popup, lets the user flip the
 * permission flag, and opens child popups for frequencies and a map of illegal locations. The
 * constructor builds an AirportDialogViewModel from the coordinates and airport item and makes it
 * the binding context. Historical flights get different regulation text and cannot change
 * permission. The back button, OK and a permission change all go through DialogSelected, which
 * pops this page and then raises Selected. Child popups are held in fields, then unsubscribed and
 * disposed when they report Cancelled or when this page is disposed.
 */
using System;
using System.Collections.Generic;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirportDialog : PopupPage, IDisposable
    {
        public delegate void SelectionEventHandler(AirportItem airportItem);

        private FrequenciesDialog _frequenciesDialog;

        private readonly IEnumerable<LegalLocationItem> _illegalLocations;
        private readonly IIocContainer _iocContainer;
        private readonly bool _isHistorical;

        private AirportDialogViewModel _model;

        private ViolatedLocationMapDialog _violatedLocationMapDialog;

        public AirportDialog(IIocContainer iocContainer,
            string flightLatitude,
            string flightLongitude,
            IEnumerable<LegalLocationItem> illegalLocations,
            AirportItem airportItem,
            bool isHistorical,
            bool isPermissionSelectionVisible)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            _illegalLocations = illegalLocations;
            _isHistorical = isHistorical;

            // Historical flights show a single regulation line and past-tense permission wording.
            // The same flag later blocks permission changes.
            if (_isHistorical)
            {
                RegulationText1.Text = "• Regulations required that the flight be 10 kms(6.2 miles) or more away.";
                RegulationText2.IsVisible = false;
                PermissionText.Text = "Had all permissions / Under ATC control";
            }

            _model = new AirportDialogViewModel(flightLatitude, flightLongitude, airportItem);
            _model.IsPermissionSelectionVisible = isPermissionSelectionVisible;
            BindingContext = _model;
        }

        public event SelectionEventHandler Selected;

        public void Dispose()
        {
            DisposeFrequenciesDialog();
            DisposeViolatedLocationMapDialog();

            // The model is nulled after disposal, so a second Dispose call skips it through the
            // null-conditional.
            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true stops the platform from handling the back press itself.
            // DialogSelected does the pop and raises Selected, so the back button behaves like OK.
            DialogSelected();
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the user taps outside it.
            return false;
        }

        private async void DialogSelected()
        {
            // The item is read before the await, so subscribers get the model's item after the
            // popup has already left the stack.
            var airportItem = _model.AirportItem;
            await Navigation.PopPopupAsync();
            Selected?.Invoke(airportItem);
        }

        private void DisposeFrequenciesDialog()
        {
            if (_frequenciesDialog == null)
            {
                return;
            }

            // The handler is detached before disposal so the finished child no longer calls back
            // into this page.
            _frequenciesDialog.Cancelled -= FrequencyDialogCancelled;
            _frequenciesDialog.Dispose();
            _frequenciesDialog = null;
        }

        private void DisposeViolatedLocationMapDialog()
        {
            if (_violatedLocationMapDialog == null)
            {
                return;
            }

            _violatedLocationMapDialog.Cancelled -= ViolatedLocationMapDialogCancelled;
            _violatedLocationMapDialog.Dispose();
            _violatedLocationMapDialog = null;
        }

        private void Frequency_OnClicked(object sender, EventArgs e)
        {
            _frequenciesDialog = new FrequenciesDialog(_model);
            _frequenciesDialog.Cancelled += FrequencyDialogCancelled;

            // The push runs on the main thread with animation enabled.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_frequenciesDialog, true);
            });
        }

        private void FrequencyDialogCancelled()
        {
            DisposeFrequenciesDialog();
        }

        private void Map_OnClicked(object sender, EventArgs e)
        {
            // The child map gets the flight position and this airport, with null passed as its
            // final argument.
            _violatedLocationMapDialog = new ViolatedLocationMapDialog(_iocContainer,
                _model.FlightLatitude,
                _model.FlightLongitude,
                _illegalLocations,
                _model.AirportItem,
                null);
            _violatedLocationMapDialog.Cancelled += ViolatedLocationMapDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_violatedLocationMapDialog, true);
            });
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            DialogSelected();
        }

        private async void Permission_OnClicked(object sender, EventArgs e)
        {
            if (_isHistorical)
            {
                // Historical flights are read only, so the alert is shown and nothing changes.
                await DisplayAlert("Information",
                    "Flight is READ ONLY - you may not change permission/s for an historical flight.", "OK");
                return;
            }

            // Each tap flips the flag once and refreshes the switch image. The dialog then closes
            // and reports the updated item through Selected.
            _model.AirportItem.HavePermission = !_model.AirportItem.HavePermission;
            _model.SetupPermissionSwitchImage();
            DialogSelected();
        }

        private void ViolatedLocationMapDialogCancelled()
        {
            DisposeViolatedLocationMapDialog();
        }
    }
}
