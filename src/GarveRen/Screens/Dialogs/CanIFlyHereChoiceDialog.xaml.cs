/*
 * Shows a popup where the user picks a current or future location, or cancels. Each choice pops
 * the popup and then raises Selected with "current" or "future", or raises Cancelled. Pressing
 * back also cancels, while background taps leave the popup open.
 */
using System;
using Alvoro.Helpers;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CanIFlyHereChoiceDialog : PopupPage, IDisposable
    {
        public delegate void SelectionEventHandler(string selected);
        public event SelectionEventHandler Selected;

        public delegate void CancelledEventHandler();
        public event CancelledEventHandler Cancelled;

        public CanIFlyHereChoiceDialog()
        {
            // Records the dialog's type name with telemetry on each construction, before the XAML
            // layout is loaded.
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
        }

        public void Dispose()
        {
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled, so CancelDialog alone closes the
            // popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private async void CancelDialog()
        {
            // The popup is popped before Cancelled fires, so handlers run after the dialog has
            // closed.
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void CurrentLocation_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            // Subscribers must match these exact lowercase strings.
            Selected?.Invoke("current");
        }

        private async void FutureLocation_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            Selected?.Invoke("future");
        }        
    }
}
