/*
 * Popup dialog for editing a manufacturer and model pair, which closes itself and then reports the
 * outcome through the Cancelled or Selected event. The constructor logs a telemetry event and
 * binds a new view model built from the given title and starting values. Cancel and the back
 * button both go through CancelDialog, and tapping the background leaves the dialog open.
 */
using System;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManufacturerModelSelectionDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Owned by this page and released in Dispose.
        /// </summary>
        private ManufacturerModelSelectionDialogViewModel _model;

        public event CancelledEventHandler Cancelled;
        public event SelectionEventHandler Selected;

        public ManufacturerModelSelectionDialog(string title, string manufacturer, string model)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _model = new ManufacturerModelSelectionDialogViewModel(title, manufacturer, model);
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
            // Returning true marks the back press as handled, so CancelDialog does the popping.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            // Listeners hear of the cancel only after the popup has been removed.
            Cancelled?.Invoke();
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // Both values are read before the pop, while the view model is still in place.
            var manufacturer = _model.Manufacturer;
            var model = _model.Model;

            await Navigation.PopPopupAsync();
            // Both values are trimmed and upper-cased, so " ford " arrives as "FORD".
            Selected?.Invoke(manufacturer.Trim().ToUpperInvariant(), model.Trim().ToUpperInvariant());
        }

        public delegate void CancelledEventHandler();

        public delegate void SelectionEventHandler(string manufacturer, string model);
    }
}
