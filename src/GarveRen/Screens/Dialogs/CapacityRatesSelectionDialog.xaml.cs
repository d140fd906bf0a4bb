/*
 * Popup dialog for entering a battery's cell count, capacity, voltage limits and maximum charge
 * and discharge rates, seeded from the constructor into a view model that the page binds to. OK
 * checks the entries, closes the popup and then raises Selected with the values. Cancel or the
 * back button closes it and raises Cancelled, and taps on the background are ignored.
 */
using Alvoro.Helpers;
using Rg.Plugins.Popup.Extensions;
using Alvoro.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CapacityRatesSelectionDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        // Events
        public delegate void SelectionEventHandler(short cells, int capacity, decimal maxVoltage, decimal minVoltage, int maxChargeRate, int maxDischargeRate);
        /// <summary>
        /// Subscribers get copies of the model values taken before the popup closed, not the model
        /// itself.
        /// </summary>
        public event SelectionEventHandler Selected;
        public delegate void CancelledEventHandler();
        public event CancelledEventHandler Cancelled;

        // Model.
        private CapacityRatesSelectionDialogViewModel _model;

        /// <summary>
        /// batteryType goes only to the model and is not passed back in Selected.
        /// </summary>
        public CapacityRatesSelectionDialog(short batteryType, short cells, int capacity, decimal maxVoltage, decimal minVoltage, int maxChargeRate, int maxDischargeRate)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _model = new CapacityRatesSelectionDialogViewModel(batteryType, cells, capacity, maxVoltage, minVoltage, maxChargeRate, maxDischargeRate);

            BindingContext = _model;
        }

        /// <summary>
        /// Clearing the field makes a repeated Dispose call do nothing.
        /// </summary>
        public void Dispose()
        {
            _model?.Dispose();

            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();

            // Returning true stops the platform's own back handling, so only CancelDialog closes
            // the popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Ignore background clicks.
            return false;
        }

        /// <summary>
        /// Being async void, callers cannot await this; Cancelled is raised only once the popup
        /// removal has finished.
        /// </summary>
        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();

            // Raise the event.
            Cancelled?.Invoke();
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // Ensure something was specified:

            if (_model.Cells <= 0)
            {
                // The checks run in order and stop at the first failure, leaving the dialog open;
                // capacity and voltages are not checked.
                await DisplayAlert("Error", "Please specify number of cells", "OK");
                return;
            }

            if (_model.MaxChargeRate <= 0)
            {
                await DisplayAlert("Error", "Please specify the maximum charge rate", "OK");
                return;
            }

            if (_model.MaxDischargeRate <= 0)
            {
                await DisplayAlert("Error", "Please specify the maximum discharge rate", "OK");
                return;
            }

            // Otherwise, record the user's choice for the caller and close the dialog:

            var cells = _model.Cells;
            // Values are read before popping, so the event carries what the model held when OK was
            // tapped.
            var capacity = _model.Capacity;
            var maxVoltage = _model.MaxVoltage;
            var minVoltage = _model.MinVoltage;
            var maxChargeRate = _model.MaxChargeRate;
            var maxDischargeRate = _model.MaxDischargeRate;

            await Navigation.PopPopupAsync();

            // Raise the event.
            Selected?.Invoke(cells, capacity, maxVoltage, minVoltage, maxChargeRate, maxDischargeRate);
        }
    }
}
