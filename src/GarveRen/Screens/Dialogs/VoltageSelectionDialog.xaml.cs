/*
 * Shows a popup for choosing a voltage with its date and time, and reports the outcome to the
 * opener through the Cancelled, Selected or Deleted events. The constructor builds a view model
 * from the given id, bounds and timestamp, and binds the page to it. The Empty and Full buttons
 * change that model, and OK reads it back. Each closing path pops the popup first and only then
 * raises its event.
 */
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VoltageSelectionDialog : PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();
        public delegate void SelectionEventHandler(string id, DateTime voltageTimeStamp, decimal currentVoltage);
        public delegate void DeletedEventHandler(string id);
        public event CancelledEventHandler Cancelled;
        public event SelectionEventHandler Selected;
        public event DeletedEventHandler Deleted;

        private VoltageSelectionDialogViewModel _model;

        public VoltageSelectionDialog(string id, string title, string subTitle, decimal currentVoltage, decimal maxVoltage, decimal minVoltage, DateTime voltageTimeStamp)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();
            _model = new VoltageSelectionDialogViewModel(id, title, subTitle, currentVoltage, maxVoltage, minVoltage, voltageTimeStamp);
            BindingContext = _model;
        }

        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true suppresses the default back handling, so the dialog closes only
            // through CancelDialog, which also raises Cancelled.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false means a tap outside the dialog does not dismiss it, so only the
            // buttons or back close it.
            return false;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private void Empty_OnClicked(object sender, EventArgs e)
        {
            _model.SetEmptyVoltage();
        }

        private void Full_OnClicked(object sender, EventArgs e)
        {
            _model.SetFullVoltage();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // A value outside MinVoltage..MaxVoltage shows an alert and leaves the dialog open;
            // with bounds 11 and 14, 10.5 fails here, 14.2 fails the next check, and 11 or 14
            // pass.
            if (_model.CurrentVoltage < _model.MinVoltage)
            {
                await DisplayAlert("Error", "Voltage must be at least " + _model.MinVoltage + " volts.", "OK");
                return;
            }

            if (_model.CurrentVoltage > _model.MaxVoltage)
            {
                await DisplayAlert("Error", "Voltage must be no more than " + _model.MaxVoltage + " volts.", "OK");
                return;
            }

            decimal currentVoltage = _model.CurrentVoltage;
            // Takes the date from StartDate and the hours, minutes and seconds from StartTimeSpan;
            // a span of 1.02:30:15 yields 02:30:15, dropping days and milliseconds.
            var voltageDate = new DateTime(_model.StartDate.Year, _model.StartDate.Month, _model.StartDate.Day, _model.StartTimeSpan.Hours, _model.StartTimeSpan.Minutes, _model.StartTimeSpan.Seconds);
            var id = _model.Id;
            await Navigation.PopPopupAsync();
            Selected?.Invoke(id, voltageDate, currentVoltage);
        }

        private async void Delete_OnClicked(object sender, EventArgs e)
        {
            // Nothing is deleted unless the user answers Yes.
            bool result = await DisplayAlert("Confirmation", "Are you sure you would like to delete this voltage?", "Yes", "No");
            if (!result) return;
            var id = _model.Id;
            await Navigation.PopPopupAsync();
            Deleted?.Invoke(id);
        }
    }
}
