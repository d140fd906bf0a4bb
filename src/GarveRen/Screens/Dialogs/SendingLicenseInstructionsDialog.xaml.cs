/*
 * A modal popup that repeatedly asks the server to email license-renewal instructions for
 * App.UserEmail until a request succeeds, then closes itself and raises Completed. A one-second
 * timer started after the opening animation drives SendMessage, and three flags shared between
 * ticks keep requests from overlapping and stop the work once closing begins.
 */
using System;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendingLicenseInstructionsDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        /// <summary>
        /// True while a request is awaited, so overlapping ticks return without sending again.
        /// </summary>
        private bool _isBusySending;
        /// <summary>
        /// Set only after a successful request; the next tick closes the popup instead of sending.
        /// </summary>
        private bool _messageSent;
        /// <summary>
        /// Set before popping, so ticks after closing starts skip SendMessage.
        /// </summary>
        private bool _busyGettingOut;

        private SendingLicenseInstructionsDialogViewModel _model;
        private readonly IDatabaseManager _databaseManager;

        public delegate void SelectionEventHandler();
        public event SelectionEventHandler Completed;

        public SendingLicenseInstructionsDialog(IDatabaseManager databaseManager, string email)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _databaseManager = databaseManager;
            _model = new SendingLicenseInstructionsDialogViewModel(email);
            BindingContext = _model;
        }

        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }

        protected override void OnAppearingAnimationEnd()
        {
            // The callback always returns true, which keeps the timer repeating; a failed send is
            // retried on a later tick.
            Device.StartTimer(new TimeSpan(0, 0, 0, 1),
                () =>
                {
                    CheckToSendMessage();
                    return true;
                });
            base.OnAppearingAnimationEnd();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the back button cannot dismiss
            // the dialog.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        private bool CheckToSendMessage()
        {
            if (_busyGettingOut) return true;

            SendMessage();

            return true;
        }

        private async void SendMessage()
        {
            // Success is handled one tick later: a send finishing near 1s leads to closing around
            // 2s.
            if (_messageSent)
            {
                _busyGettingOut = true;
                await Navigation.PopPopupAsync();
                Completed?.Invoke();
                return;
            }

            if (_isBusySending) return;
            try
            {
                _isBusySending = true;
                // The response is ignored; returning without an exception is what counts as sent.
                var contents = await _databaseManager.FetchClientService().InvokeApiAsync<string>("Auth/HowToPay",
                    System.Net.Http.HttpMethod.Post, new System.Collections.Generic.Dictionary<string, string>() { { "userEmail", App.UserEmail } });
                _messageSent = true;
            }
            catch (Exception ex)
            {
                // _messageSent stays false here, so a later tick tries the request again.
                await DisplayAlert("License Expired", "There was a problem sending you instructions on how to renew your license. Please ensure your device's WiFi / data capability is switched on and try again.", "OK");
                _isBusySending = false;
            }
            finally
            {
                _isBusySending = false;
            }
        }
    }
}
