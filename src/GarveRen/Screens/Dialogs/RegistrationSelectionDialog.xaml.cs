/*
 * A popup dialog that binds a view model built from a title and three registration strings, and
 * reports the outcome through two events. The back button and Cancel both pop the popup and then
 * raise Cancelled. OK reads the three values, pops the popup, then raises Selected with each value
 * trimmed and upper-cased. Tapping the background leaves the dialog open.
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
    public partial class RegistrationSelectionDialog : PopupPage, IDisposable
    {
        private RegistrationSelectionDialogViewModel _model;

        public RegistrationSelectionDialog(string title, string airframeSerialNumber, string registrationNumber, string uniqueIdentifier)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _model = new RegistrationSelectionDialogViewModel(title, airframeSerialNumber, registrationNumber, uniqueIdentifier);

            BindingContext = _model;
        }

        public delegate void CancelledEventHandler();

        public delegate void SelectionEventHandler(string airframeSerialNumber, string registrationNumber, string uniqueIdentifier);

        public event CancelledEventHandler Cancelled;
        public event SelectionEventHandler Selected;

        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled, so the default back navigation does
            // not also run.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            // Raised only after the pop completes, so handlers run with the dialog already closed.
            Cancelled?.Invoke();
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // The values are read from the view model before the popup is popped.
            var airframeSerialNumber = _model.AirframeSerialNumber;
            var registrationNumber = _model.RegistrationNumber;
            var uniqueIdentifier = _model.UniqueIdentifier;
            await Navigation.PopPopupAsync();
            // For example, " ab-123 " is passed on as "AB-123".
            Selected?.Invoke(airframeSerialNumber.Trim().ToUpperInvariant(), registrationNumber.Trim().ToUpperInvariant(), uniqueIdentifier.Trim().ToUpperInvariant());
        }
    }
}
