/*
 * Shows a popup of aircraft bound to a view model built from the container. Tapping an aircraft
 * closes the popup and raises Selected with its Id. The Cancel button or the back button closes it
 * and raises Cancelled, while background taps leave it open. The Filter button opens a child
 * filter popup whose choice is saved to the user profile and then applied to the view model.
 * Dispose tears down the child popup and the view model.
 */
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AircraftSelectionDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Set only while the filter popup is open; Filter_OnClicked creates it and
        /// DisposeAircraftFilterDialog clears it.
        /// </summary>
        private AircraftFilterDialog _aircraftFilterDialog;
        private AircraftSelectionDialogViewModel _model;
        /// <summary>
        /// Kept so the filter popup gets the same container.
        /// </summary>
        private readonly IIocContainer _iocContainer;

        public AircraftSelectionDialog(IIocContainer iocContainer)
        {
            // Track which page we're on
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;

            _model = new AircraftSelectionDialogViewModel(iocContainer);
            BindingContext = _model;
        }

        public event CancelledEventHandler Cancelled;
        public delegate void CancelledEventHandler();

        public event SelectionEventHandler Selected;
        public delegate void SelectionEventHandler(string selection);

        public void Dispose()
        {
            DisposeAircraftFilterDialog();

            _model?.Dispose();
            // Nulling the model makes a second Dispose call do nothing to it.
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // Suppress back button
            CancelDialog();
            // Returning true stops the default back navigation, so CancelDialog does the closing
            // instead.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Suppress background click
            return false;
        }

        private async void CancelDialog()
        {
            // Popping first means Cancelled handlers run after this popup is gone.
            await Navigation.PopPopupAsync();

            Cancelled?.Invoke();
        }

        private void DisposeAircraftFilterDialog()
        {
            // With no filter popup open this returns at once, so repeat calls from Dispose and
            // both callbacks do nothing.
            if (_aircraftFilterDialog == null)
                return;

            // Handlers are removed before Dispose so the child cannot call back into this page
            // afterwards.
            _aircraftFilterDialog.Selected -= AircraftFilterDialogSelected;
            _aircraftFilterDialog.Cancelled -= AircraftFilterDialogCancelled;
            _aircraftFilterDialog.Dispose();
            _aircraftFilterDialog = null;
        }

        protected async void Aircraft_Tapped(object sender, ItemTappedEventArgs e)
        {
            var aircraft = e.Item as Aircraft;

            await Navigation.PopPopupAsync();

            // An item that is not an Aircraft yields an empty string rather than null.
            Selected?.Invoke(aircraft != null ? aircraft.Id : string.Empty);
        }

        private void AircraftFilterDialogCancelled()
        {
            DisposeAircraftFilterDialog();
        }

        private async void AircraftFilterDialogSelected(bool active, bool retired, bool fixedWing, bool rotaryWing, bool multiRotor)
        {
            DisposeAircraftFilterDialog();

            // The profile save is awaited, so the view model's filter changes only after it
            // completes.
            await _model.SaveCurrentFilterToUserProfile(active, retired, fixedWing, rotaryWing, multiRotor);

            _model.SetFilter(active, retired, fixedWing, rotaryWing, multiRotor);
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private void Filter_OnClicked(object sender, EventArgs e)
        {
            _aircraftFilterDialog = new AircraftFilterDialog(_iocContainer);
            _aircraftFilterDialog.Selected += AircraftFilterDialogSelected;
            _aircraftFilterDialog.Cancelled += AircraftFilterDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_aircraftFilterDialog);
            });
        }
    }
}
