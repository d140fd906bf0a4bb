/*
 * Registers a new account. The sign-up handler trims and validates the bound SignUpViewModel
 * fields, checks connectivity and that the passwords match, then asks the user to confirm the
 * email, answer the age question and accept the terms and disclaimer before calling the sign-up
 * API. A returned token becomes the client's CurrentUser and App.UserEmail is set; the token is
 * then saved and the page is replaced by SynchroniseStatus. Known failure strings end in an alert
 * instead. Privacy and terms popups are created on each click and torn down through their
 * Cancelled events or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.Validators;
using Microsoft.WindowsAzure.MobileServices;
using Alvoro.Helpers;
using GarveRen.Screens.Dialogs;
using Rg.Plugins.Popup.Extensions;
using Alvoro.ViewModels;

namespace GarveRen.Screens
{
    public partial class SignUp : IDisposable
    {
        private readonly IIocContainer _iocContainer;
        private SignUpViewModel _model;
        private PrivacyDialog _privacyDialog;
        private TermsDialog _termsDialog;

        public SignUp(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _iocContainer = iocContainer;
            TitleText.Text = _iocContainer.AppContextManager.AppTitle();
            _model = new SignUpViewModel();
            BindingContext = _model;
        }

        public void Dispose()
        {
            // Dialogs are torn down before the model. Each helper returns early when its dialog is
            // already null, and the null-conditional on _model lets Dispose run more than once
            // without throwing.
            DisposeTermsDialog();
            DisposePrivacyDialog();

            _model?.Dispose();
            _model = null;
        }

        private void DisposePrivacyDialog()
        {
             if(_privacyDialog == null)
                return;

            // Detaching the handler before Dispose stops a later Cancelled event from calling back
            // into this page.
            _privacyDialog.Cancelled -= PrivacyDialogCancelled;
            _privacyDialog.Dispose();
            _privacyDialog = null;
        }

        private void DisposeTermsDialog()
        {
             if(_termsDialog == null)
                return;

            _termsDialog.Cancelled -= TermsDialogCancelled;
            _termsDialog.Dispose();
            _termsDialog = null;
        }

        private async Task<string> ResendCredentials()
        {
            try
            {
                // The email is lowercased and trimmed to match the form used at sign-up. Any
                // exception, whether from the service or from a null email, yields null instead of
                // propagating.
                var email = _model.Email.ToLowerInvariant().Trim();
                var res = await _iocContainer.DatabaseManager.FetchClientService().InvokeApiAsync<string>("Auth/Resend", HttpMethod.Post, new Dictionary<string, string>
                {
                    {"email", email}
                });
                return res;
            }
            catch
            {
                return null;
            }
        }

        private async Task SaveTokenAndNavigateToFirstPage()
        {
            var vaultManager = DependencyService.Get<IVaultManager>();
            vaultManager.SaveMobileServiceToken();
            await _iocContainer.DatabaseManager.Initialise();
            // Passes includePhotos true, notificationWhenComplete false and
            // onlyIfPendingOperations false, so SynchroniseStatus syncs at once; with an empty
            // pending queue it rebuilds the local database from the cloud.
            Application.Current.MainPage = new SynchroniseStatus(_iocContainer, true, false, false);
        }

        private async Task<string> SignUpOverWeb(bool exposePrivateInformation)
        {
            try
            {
                // The email is lowercased and the username uppercased before sending. The sign-up
                // handler has already trimmed every field. The source, OS and device enums are
                // sent as their ToString names.
                var signUpParams = new Dictionary<string, string>
                {
                    {"email", _model.Email.ToLowerInvariant()},
                    {"password", _model.Password},
                    {"username", _model.UserName.ToUpperInvariant()},
                    {"signUpSource", _iocContainer.AppContextManager.AppSource().ToString()},
                    {"signUpOs", _iocContainer.AppContextManager.AppOs().ToString()},
                    {"signUpDevice", _iocContainer.AppContextManager.AppDeviceType().ToString()},
                    {"exposePrivateInformation", StringHelper.BoolToString(exposePrivateInformation)},
                };

                // The reply is either an authentication token or one of the status strings the
                // sign-up handler switches on. Any thrown exception collapses to
                // "NoCommunications", which that switch reports as a communication error.
                return await _iocContainer.DatabaseManager.FetchClientService().InvokeApiAsync<string>("SignUp/NewUserB", HttpMethod.Get, signUpParams);
            }
            catch
            {
                return "NoCommunications";
            }
        }

        private void Privacy_OnClicked(object sender, EventArgs e)
        {
            // A new dialog is built on each click. PrivacyDialogCancelled releases it by unhooking
            // the handler and disposing it.
            _privacyDialog = new PrivacyDialog();
            _privacyDialog.Cancelled += PrivacyDialogCancelled;

            // The push is queued on the main thread, so the click handler returns before the popup
            // is shown.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_privacyDialog);
            });
        }

        private void PrivacyDialogCancelled()
        {
            DisposePrivacyDialog();
        }

        private void SignIn_OnClicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new Login(_iocContainer);
        }

        private async void SignUp_OnClicked(object sender, EventArgs e)
        {
            var validator = new LoginUserValidator();
            // Trimming writes back to the model, so validation, the password comparison and the
            // request all see the trimmed values, passwords included.
            _model.UserName = _model.UserName.Trim();
            _model.Email = _model.Email.Trim();
            _model.Password = _model.Password.Trim();
            _model.ConfirmPassword = _model.ConfirmPassword.Trim();
            // ValidateUserNameAndEmail returns an empty string when the input is valid; otherwise
            // it returns the message shown to the user.
            var validationResult = validator.ValidateUserNameAndEmail(_model.UserName, _model.Email);
            if(validationResult != string.Empty)
            {
                await DisplayAlert("Error", validationResult, "OK");
                return;
            }

            var connectivityManager = DependencyService.Get<IConnectivityManager>();
            if (!connectivityManager.IsOnline())
            {
                await DisplayAlert("No connectivity", "Your device is offline. Ensure your Wifi / Data capability is switched on and try again.", "OK");
                return;
            }

            if (_model.Password.Trim() != _model.ConfirmPassword.Trim())
            {
                await DisplayAlert("Password Mismatch", "Passwords do not match - please try again.", "OK");
                return;
            }

            // Each confirmation below can end the flow. A "No" simply returns and leaves the form
            // as it was.
            var dialogResult = await DisplayAlert("Sign Up", "You are signing up with the email address : '" + _model.Email + "' - Are you sure this email address is correct?", "Yes", "No");
            if (!dialogResult)
                return;

            // The age answer never stops sign-up. A "Yes" (under 13) is negated before the call,
            // so exposePrivateInformation is sent as false for under-13 users and as true
            // otherwise.
            var exposePrivateInformation = await DisplayAlert("Age Consent", "We are asking you this because we are required by US law to protect your privacy if you are under 13 years of age (you will still be able to use the app). Are you under 13 years of age?", "Yes", "No");

            dialogResult = await DisplayAlert("Terms & Conditions / Privacy", "By signing up, do you agree to our Terms & Conditions and our Privacy Statement?", "Yes", "No");
            if (!dialogResult)
            {
                return;
            }

            dialogResult = await DisplayAlert("Disclaimer", "Whilst every effort is made to ensure the accuracy of the information portrayed to you in this app, usage of this app is not the last say with regard to federal, civil, government, and local regulations due to factors beyond our control. It is still YOUR ultimate responsibility to comply with all regulations as appropriate. Do you accept this disclaimer?", "Yes", "No");
            if (!dialogResult)
            {
                return;
            }

            try
            {
                // The form and links are hidden and the Authenticating panel is shown while the
                // request runs. The finally block reverses this on every exit, including the early
                // returns inside the switch.
                SignUpLayout.IsVisible = false;
                Authenticating.IsVisible = true;
                Terms.IsVisible = false;
                SignIn.IsVisible = false;
                var result = await SignUpOverWeb(!exposePrivateInformation);
                switch (result)
                {
                    case ("UserAlreadyExists"):
                        // The resend result is ignored: the duplicate-user alert is shown whether
                        // or not ResendCredentials got a reply.
                        await ResendCredentials();
                        await DisplayAlert("Error - Duplicate User", "A user with the email address '" + _model.Email.Trim() + "' already exists. An email was sent to '" + _model.Email.Trim() + "' in case you forgot what they are.", "OK");
                        return;

                    case ("Error"):
                        await DisplayAlert("Well, that's weird!", "Cannot sign you up as a user - technical problem. Please try again, or contact support.", "OK");
                        return;

                    case ("NoCommunications"):
                        await DisplayAlert("Communication Error", "There was a problem communicating with the cloud - please try again.", "OK");
                        return;

                    default:
                        // Any other reply that contains "[ERROR]" is shown as it stands. Every
                        // remaining string falls through and is treated as the token.
                        if (result.Contains("[ERROR]"))
                        {
                            await DisplayAlert("Error", result, "OK");
                            return;
                        }
                        break;

                }
                // The client's CurrentUser is keyed by the lowercased email and given the returned
                // token. App.UserEmail gets the same email, and SynchroniseStatus reads it when it
                // has to create the user record.
                _iocContainer.DatabaseManager.FetchClientService().CurrentUser = new MobileServiceUser(_model.Email.ToLowerInvariant());
                _iocContainer.DatabaseManager.FetchClientService().CurrentUser.MobileServiceAuthenticationToken = result;
                App.UserEmail = _model.Email.ToLowerInvariant();

                await SaveTokenAndNavigateToFirstPage();
            }
            finally
            {
                Authenticating.IsVisible = false;
                SignUpLayout.IsVisible = true;
                Terms.IsVisible = true;
                SignIn.IsVisible = true;
            }


        }

        private void Terms_OnClicked(object sender, EventArgs e)
        {
            _termsDialog = new TermsDialog();
            _termsDialog.Cancelled += TermsDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_termsDialog);
            });
        }

        private void TermsDialogCancelled()
        {
            DisposeTermsDialog();
        }
    }
}
