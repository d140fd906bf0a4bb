/*
 * Shows a popup list bound to a LocationBrowseViewModel and ends in one of two ways. Tapping an
 * AircraftFlight row closes the popup and passes that item's Location string to Selected. The back
 * button or cancel button closes it and raises Cancelled. Dispose releases the view model.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationListDialog : PopupPage, IDisposable
    {
        // delegates
        public delegate void SelectionEventHandler(string selection);
        public delegate void CancelledEventHandler();

        // events
        public event SelectionEventHandler Selected;
        public event CancelledEventHandler Cancelled;

        private LocationBrowseViewModel _model;

        public LocationListDialog(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _model = new LocationBrowseViewModel(iocContainer);
            BindingContext = _model;
            
        }
        public void Dispose()
        {
            // Clearing the field after disposing makes a second Dispose call do nothing.
            _model?.Dispose();
            _model = null;
        }
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();

            // Returning true stops the platform's default back handling; CancelDialog closes the
            // popup itself so Cancelled is raised.
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open on background taps.
            return false;
        }
        private async void CancelDialog()
        {
            // The popup is popped before Cancelled is raised, so handlers run after it has closed.
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }
        protected async void Location_Tapped(object sender, ItemTappedEventArgs e)
        {
            var selection = e.Item as AircraftFlight;
            // Items that are not AircraftFlight are ignored and the dialog stays open.
            if (selection == null) return;
            var loc = selection.Location;
            await Navigation.PopPopupAsync();
            Selected?.Invoke(loc);
        }
        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }
    }
}
