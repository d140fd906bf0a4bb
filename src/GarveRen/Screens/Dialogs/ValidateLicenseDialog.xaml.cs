/*
 * Blocks the user with a popup until the latest license expiry has been fetched from the server,
 * then closes itself and raises Completed. Once the appearing animation ends, a one-second
 * repeating timer calls CheckToValidate, which starts CheckLicenseOnServer. The first successful
 * fetch only sets _licenseChecked; the following tick pops the popup and invokes Completed. A
 * failed fetch shows an alert, and the next tick tries again.
 */
using System;
using Alvoro.Interfaces;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alvoro.Helpers;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidateLicenseDialog : PopupPage, IDisposable
    {
        private readonly IAlvoroMobileClient _alvoroMobileClient;
        private bool _busyGettingOut;
        private bool _isBusyChecking;
        /// <summary>
        /// Set only after a fetch succeeds; the next timer tick then closes the dialog.
        /// </summary>
        private bool _licenseChecked;
        public ValidateLicenseDialog(IAlvoroMobileClient alvoroMobileClient)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _alvoroMobileClient = alvoroMobileClient;
        }

        public delegate void SelectionEventHandler();

        public event SendingLicenseInstructionsDialog.SelectionEventHandler Completed;

        public void Dispose()
        {
        }

        protected override void OnAppearingAnimationEnd()
        {
            // The callback always returns true, so this keeps firing every second.
            Device.StartTimer(new TimeSpan(0, 0, 0, 1), CheckToValidate);
            base.OnAppearingAnimationEnd();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the dialog cannot be dismissed before the
            // check finishes.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the background is tapped.
            return false;
        }

        private async void CheckLicenseOnServer()
        {
            if (_licenseChecked)
            {
                // Set before awaiting the pop, so ticks that arrive while it is closing do
                // nothing.
                _busyGettingOut = true;
                await Navigation.PopPopupAsync();
                Completed?.Invoke();
            }
            else
            {
                // The timer keeps ticking while a fetch is awaited, so this stops fetches from
                // overlapping.
                if (!_isBusyChecking)
                {
                    try
                    {
                        _isBusyChecking = true;

                        await _alvoroMobileClient.FetchLatestLicenseExpiryFromServer();

                        _licenseChecked = true;
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("License Validation", "There was a problem validating your license. Please ensure your device's WiFi / data capability is switched on and try again.", "OK");
                    }
                    finally
                    {
                        // Cleared only after the alert is dismissed, so no retry starts while the
                        // alert is showing.
                        _isBusyChecking = false;
                    }
                }
            }
        }

        private bool CheckToValidate()
        {
            if (_busyGettingOut)
                return true;
            CheckLicenseOnServer();
            return true;
        }
    }
}
