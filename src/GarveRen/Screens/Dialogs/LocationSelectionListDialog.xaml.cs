/*
 * Shows location choices from a view model built from the container and reports the outcome
 * through one of two events: Selected, with the tapped row's description, coordinates and range,
 * or Cancelled. Both paths pop the popup first and raise the event afterwards. Dispose releases
 * the view model and clears the field.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

using Alvoro.Helpers;
using Alvoro.ViewModels;
using Alvoro.Models;


namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationSelectionListDialog : PopupPage, IDisposable
    {
        private LocationSelectionListDialogViewModel _model;
        public event CancelledEventHandler Cancelled;
        public delegate void CancelledEventHandler();

        public event SelectionEventHandler Selected;
        public delegate void SelectionEventHandler(string selection, string latitude, string longitude, int range);

        public LocationSelectionListDialog(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _model = new LocationSelectionListDialogViewModel(iocContainer);
            BindingContext = _model;
        }

        public void Dispose()
        {
            // The null check makes a repeated Dispose call do nothing once the field has been
            // cleared.
            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true suppresses the default back handling, so the dialog closes itself
            // through CancelDialog.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        /// <summary>
        /// Callers cannot await this async void method, so Cancelled fires after they have
        /// returned.
        /// </summary>
        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        protected async void Location_Tapped(object sender, ItemTappedEventArgs e)
        {
            var selectedRow = e.Item as LocationSelection;
            // Taps on items that are not LocationSelection rows are ignored, and the popup stays
            // open.
            if (selectedRow == null) return;

            var selection = selectedRow.Description;
            string latitude = selectedRow.Latitude;
            string longitude = selectedRow.Longitude;
            int range = selectedRow.Range;

            await Navigation.PopPopupAsync();
            Selected?.Invoke(selection, latitude, longitude, range);
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }
    }
}
