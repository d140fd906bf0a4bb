/*
 * A popup offering two location choices: each choice button closes the popup and then raises
 * Selected with a fixed key, while Cancel or the hardware back button closes it and raises
 * Cancelled; tapping the background does nothing.
 */
using System;
using Alvoro.Helpers;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationServicesDialog : PopupPage, IDisposable
    {
        public LocationServicesDialog()
        {
            // Logged before the XAML loads, under the runtime type name.
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
        }

        public event CancelledEventHandler Cancelled;
        public event SelectionEventHandler Selected;
        public delegate void SelectionEventHandler(string selected);
        public delegate void CancelledEventHandler();

        public void Dispose()
        {
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press handled, so CancelDialog alone closes the popup
            // and Cancelled still fires.
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
        /// <summary>
        /// The popup is popped before the event fires, so handlers run once it has left the stack.
        /// </summary>
        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }
        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void CanIFlyHere_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            // Subscribers must match the exact keys "canIFlyHere" or "whoHasFlownHere".
            Selected?.Invoke("canIFlyHere");
        }

        private async void WhoHasFlownHere_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            Selected?.Invoke("whoHasFlownHere");
        }
    }
}
