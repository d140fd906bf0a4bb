/*
 * Shows a popup menu that reports which of three entries the user picked, or that the user
 * dismissed it. Each handler first awaits removal of the popup from the navigation stack and then
 * raises Selected with a fixed key ("terms", "privacy", "webPage") or raises Cancelled.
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
    public partial class ExtendedMenu2Dialog : PopupPage, IDisposable
    {
        public ExtendedMenu2Dialog()
        {
            // The event name comes from the runtime type, so a subclass reports its own name.
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
        }

        public event SelectionEventHandler Selected;
        public event CancelledEventHandler Cancelled;

        public delegate void SelectionEventHandler(string selected);
        public delegate void CancelledEventHandler();

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // True marks the back press as handled, so no default back navigation runs as well.
            return true;
        }

        async void CancelDialog()
        {
            // The pop is awaited before Cancelled fires, so handlers run after the popup has
            // closed.
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        protected override bool OnBackgroundClicked()
        {
            // False keeps the popup open when the area outside it is tapped.
            return false;
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void Terms_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            Selected?.Invoke("terms");
        }

        private async void Privacy_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            Selected?.Invoke("privacy");
        }

        private async void WebPage_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            Selected?.Invoke("webPage");
        }

        public void Dispose()
        {
        }
    }
}
