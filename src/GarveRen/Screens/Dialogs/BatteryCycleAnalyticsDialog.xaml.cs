/*
 * Shows a popup of battery cycle analytics built from a list of cycles and maximum and minimum
 * voltages, and opens one of three child popups (cycles, charges, discharges) from its buttons.
 * Each child gets the title, cycles and voltages held by the view model, is kept in its own field
 * and is pushed on the main thread. When a child raises Cancelled, this page unsubscribes,
 * disposes it and clears the field. Dispose does the same for any child still held, then disposes
 * the view model.
 */
using System;
using System.Collections.ObjectModel;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatteryCycleAnalyticsDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();

        /// <summary>
        /// Raised only after this page has been popped, whether through the back button or the
        /// Cancel button.
        /// </summary>
        public event CancelledEventHandler Cancelled;

        /// <summary>
        /// Serves as the binding context and as the source of the values passed to each child
        /// popup; it is null after Dispose.
        /// </summary>
        private BatteryCycleAnalyticsDialogViewModel _model = null;
        private BatteryCyclesAnalyticsDialog _batteryCyclesAnalyticsDialog = null;
        private BatteryChargesAnalyticsDialog _batteryChargesAnalyticsDialog = null;
        private BatteryDischargesAnalyticsDialog _batteryDischargesAnalyticsDialog = null;

        public BatteryCycleAnalyticsDialog(string title, ObservableCollection<BatteryCycleListItem> batteryCycles, decimal maxVoltage, decimal minVoltage)
        {
            // The event is named after the runtime type, so a subclass would be tracked under its
            // own name.
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _model = new BatteryCycleAnalyticsDialogViewModel(title, batteryCycles, maxVoltage, minVoltage);

            BindingContext = _model;
            SetupCycleChart();
        }

        private void SetupCycleChart()
        {
        }
        public void Dispose()
        {
            // Children are released before the view model, whose values they were built from.
            DisposeBatteryCyclesAnalyticsDialog();
            DisposeBatteryChargesAnalyticsDialog();
            DisposeBatteryDischargesAnalyticsDialog();

            _model?.Dispose();
            _model = null;
        }

        /// <summary>
        /// Called when (hardware) back button is pressed. See https://github.com/rotorgames/Rg.Plugins.Popup/issues/177
        /// This method is overriden to cancel the dialog instead of the default back navigation.
        /// </summary>
        /// <returns>True if popup page should be closed.</returns>
        protected override bool OnBackButtonPressed()
        {
            // CancelDialog is async void and is not awaited, so true is returned before the pop
            // finishes.
            CancelDialog();
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped, leaving
            // Cancel and back as the ways out.
            return false;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            // Invoked after the pop has completed, so subscribers see this page already off the
            // navigation stack.
            Cancelled?.Invoke();
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private void Cycles_OnClicked(object sender, EventArgs e)
        {
            _batteryCyclesAnalyticsDialog = new BatteryCyclesAnalyticsDialog(_model.Title, _model.BatteryCycles,
                _model.MaxVoltage, _model.MinVoltage);
            // The handler is attached before the push so a cancel from the child is always seen
            // here.
            _batteryCyclesAnalyticsDialog.Cancelled += BatteryCyclesAnalyticsDialogCancelled;
            // The push is queued on the main thread and this handler returns before it happens.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_batteryCyclesAnalyticsDialog);
            });
        }

        private void Charges_OnClicked(object sender, EventArgs e)
        {
            _batteryChargesAnalyticsDialog = new BatteryChargesAnalyticsDialog(_model.Title, _model.BatteryCycles,
                _model.MaxVoltage, _model.MinVoltage);
            _batteryChargesAnalyticsDialog.Cancelled += BatteryChargesAnalyticsDialogCancelled;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_batteryChargesAnalyticsDialog);
            });
        }

        private void Discharges_OnClicked(object sender, EventArgs e)
        {
            _batteryDischargesAnalyticsDialog = new  BatteryDischargesAnalyticsDialog(_model.Title, _model.BatteryCycles,
                _model.MaxVoltage, _model.MinVoltage);
            _batteryDischargesAnalyticsDialog.Cancelled += BatteryDischargesAnalyticsDialogCancelled;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_batteryDischargesAnalyticsDialog);
            });
        }

        private void BatteryCyclesAnalyticsDialogCancelled()
        {
            // The child has already popped itself; this only releases it.
            DisposeBatteryCyclesAnalyticsDialog();
        }

        private void BatteryChargesAnalyticsDialogCancelled()
        {
            DisposeBatteryChargesAnalyticsDialog();
        }
        private void BatteryDischargesAnalyticsDialogCancelled()
        {
            DisposeBatteryDischargesAnalyticsDialog();
        }

        private void DisposeBatteryCyclesAnalyticsDialog()
        {
            // The null check makes a second call, from Dispose after a cancel, do nothing.
            if (_batteryCyclesAnalyticsDialog == null)
                return;

            // Unsubscribing first means the disposed child keeps no reference back to this page
            // through its event.
            _batteryCyclesAnalyticsDialog.Cancelled -= BatteryCyclesAnalyticsDialogCancelled;
            _batteryCyclesAnalyticsDialog.Dispose();
            _batteryCyclesAnalyticsDialog = null;
        }

        private void DisposeBatteryChargesAnalyticsDialog()
        {
            if (_batteryChargesAnalyticsDialog == null)
                return;

            _batteryChargesAnalyticsDialog.Cancelled -= BatteryChargesAnalyticsDialogCancelled;
            _batteryChargesAnalyticsDialog.Dispose();
            _batteryChargesAnalyticsDialog = null;
        }

        private void DisposeBatteryDischargesAnalyticsDialog()
        {
            if (_batteryDischargesAnalyticsDialog == null)
                return;

            _batteryDischargesAnalyticsDialog.Cancelled -= BatteryDischargesAnalyticsDialogCancelled;
            _batteryDischargesAnalyticsDialog.Dispose();
            _batteryDischargesAnalyticsDialog = null;
        }
    }
}
