/*
 * Shows battery discharge analytics in a popup whose view model is built from the title, battery
 * cycles and voltage limits passed to the constructor. The back button and the Cancel button both
 * close the popup through one shared path, which raises Cancelled once the popup has been popped.
 * Background taps leave it open, and Dispose releases the view model.
 */
using Alvoro.Models;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatteryDischargesAnalyticsDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        /// <summary>
        /// Created and bound in the constructor; Dispose disposes it and sets it to null.
        /// </summary>
        BatteryDischargesAnalyticsDialogViewModel _model;

        public delegate void CancelledEventHandler();
        public event CancelledEventHandler Cancelled;

        // ************************************************************************
        /// <summary>
        /// Public constructor
        /// </summary>
        public BatteryDischargesAnalyticsDialog  (string title, ObservableCollection<BatteryCycleListItem> batteryCycles, decimal maxVoltage, decimal minVoltage)
        {
            // The event is named after the runtime type, so a subclass would report its own name.
            Alvoro.Helpers.TelemetryHelper.TrackEvent(this.GetType().Name);

            // The XAML elements are created before the view model is assigned as BindingContext.
            InitializeComponent();

            _model = new BatteryDischargesAnalyticsDialogViewModel(title, batteryCycles, maxVoltage, minVoltage);

            BindingContext = _model;
        }

        // ************************************************************************
        /// <summary>
        /// IDispose
        /// </summary>
        public void Dispose()
        {
            // The null-conditional call makes a second Dispose a no-op.
            _model?.Dispose();
            _model = null;
        }

        // ************************************************************************
        /// <summary>
        /// OnBackButtonPressed
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();

            // Returning true marks the press as handled, so the platform does not also navigate
            // back.
            return true;
        }
        
        protected override bool OnBackgroundClicked()
        {
            // We don't close our dialog when the background is (presumably accidentally) clicked

            return false;
        }


        // ************************************************************************
        /// <summary>
        /// CancelDialog
        /// </summary>
        private async void CancelDialog()
        {
            // Close the dialog

            await Navigation.PopPopupAsync();

            // Subscribers are notified only after the popup has been removed from navigation.
            Cancelled?.Invoke();       
        }

        // ************************************************************************
        /// <summary>
        /// Cancel_OnClicked event handler
        /// </summary>
        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            // The Cancel button and the back button share this closing path.
            CancelDialog();
        }

    }
}
