/*
 * A popup dialog that logs a telemetry event when created; both the back button and the OK button
 * close it through CancelDialog, which raises Cancelled.
 */
using System;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        public PrivacyDialog()
        {
            Alvoro.Helpers.TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
        }

        public event CancelledEventHandler Cancelled;

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled, so default back navigation does not
            // also run.
            return true;
        }

        private async void CancelDialog()
        {
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync (Navigation);
            // Cancelled fires only after the pop has completed.
            Cancelled?.Invoke();
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            // OK closes the same way as back, so it also raises Cancelled.
            CancelDialog();
        }

        public void Dispose()
        {
        }
    }
}
