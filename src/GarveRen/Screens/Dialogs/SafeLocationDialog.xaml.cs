/*
 * A popup page that logs a telemetry event when created, closes itself on the back button or OK,
 * and stays open when its background is tapped. Closing awaits the pop before raising Cancelled.
 * The regulations button opens a nested GeneralRegulationsDialog and subscribes to its Cancelled
 * event, so the nested dialog is unsubscribed, disposed and cleared when it cancels or when this
 * page is disposed.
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
    public partial class SafeLocationDialog : PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();

        public event CancelledEventHandler Cancelled;

        private GeneralRegulationsDialog _generalRegulationsDialog;

        public SafeLocationDialog()
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();
        }

        public void Dispose()
        {
            DisposeGeneralRegulationsDialog();
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();

            // Returning true suppresses the default back handling, because CancelDialog already
            // pops this page.
            return true;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            // Raised only after the pop completes, so handlers run once the page is gone.
            Cancelled?.Invoke();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private void GeneralRegulationsDialogCancelled()
        {
            DisposeGeneralRegulationsDialog();
        }

        private void DisposeGeneralRegulationsDialog()
        {
            if (_generalRegulationsDialog == null)
            {
                return;
            }

            // Unsubscribing before disposal drops the nested dialog's reference back to this page.
            _generalRegulationsDialog.Cancelled -= GeneralRegulationsDialogCancelled;

            _generalRegulationsDialog.Dispose();
            _generalRegulationsDialog = null;
        }

        private void Regulations_OnClicked(object sender, EventArgs e)
        {
            _generalRegulationsDialog = new GeneralRegulationsDialog();
            _generalRegulationsDialog.Cancelled += GeneralRegulationsDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_generalRegulationsDialog);
            });
        }
    }
}
