/*
 * Shows a modal license-expired popup with three choices: open a renewal page in the external
 * browser, or close the popup and raise Selected or NotNow. Neither the back button nor a
 * background tap closes it. A held instructions dialog is unsubscribed and disposed either when it
 * completes, before an alert is shown, or when this popup is disposed.
 */
using System;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Alvoro.Helpers;

namespace GarveRen.Screens.Dialogs
{
    public partial class LicenseExpiredDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Handlers get no arguments, so subscribers learn which button was pressed only from which
        /// event fired.
        /// </summary>
        public delegate void SelectionEventHandler();
        public event SelectionEventHandler Selected;
        public event SelectionEventHandler NotNow;

        private readonly IIocContainer _iocContainer;
        private SendingLicenseInstructionsDialog _sendingLicenseInstructionsDialog;

        public LicenseExpiredDialog(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
        }

        public void Dispose()
        {
            DisposeSendingLicenseInstructionsDialog();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button cannot close the
            // popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private async void Renew_OnClicked(object sender, EventArgs e)
        {
            // Escaping turns characters such as '@' and '+' into percent codes so the email stays
            // one query value; a null email gives an empty value.
            string url = "https://client.example/Charge/Charge?email=" + Uri.EscapeDataString(App.UserEmail ?? string.Empty);

            await CrossShare.Current.OpenBrowser(url, new BrowserOptions { UseSafariWebViewController = false });
        }

        private async void Retry_OnClicked(object sender, EventArgs e)
        {
            // The popup is closed before the event fires, so handlers run after it has left the
            // stack.
            await Navigation.PopPopupAsync();

            Selected?.Invoke();
        }

        private async void NotNow_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            NotNow?.Invoke();
        }

        private async void SendingLicenseInstructionsCompletedFromDialog()
        {
            DisposeSendingLicenseInstructionsDialog();

            await DisplayAlert("License Instructions", 
                $"A message was sent to '{App.UserEmail.Trim()}' describing how to " +
                "renew your license. Or, you can sign-in to www.licensing.example to " +
                "renew your license.", "OK");
        }

        private void DisposeSendingLicenseInstructionsDialog()
        {
            // Because of this null check, Dispose and the completion handler can both call this
            // method safely.
            if (_sendingLicenseInstructionsDialog == null)
                return;

            // The handler is removed before disposal so that a later Completed event no longer
            // reaches this page.
            _sendingLicenseInstructionsDialog.Completed -= SendingLicenseInstructionsCompletedFromDialog;
            _sendingLicenseInstructionsDialog.Dispose();
            _sendingLicenseInstructionsDialog = null;
        }
    }
}
