/*
 * Login page that checks connectivity before each network action, then posts credentials to the
 * mobile service's "Auth" API or an email to "Auth/Resend". A successful sign-in sets a
 * MobileServiceUser on the shared client service, saves the token through the vault manager,
 * initialises the database and replaces the application's main page. The sign-in and resend flows
 * both hide the sign-in, sign-up, forgot-password and terms controls and show a progress element
 * while the call runs, then restore them in a finally block. Terms and privacy popups are kept in
 * fields so their handlers can be removed and the dialogs disposed on cancel or when the page is
 * disposed. `_signInAttemptCount` counts invalid passwords for the page's lifetime and triggers an
 * automatic credential resend on the third.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using Microsoft.WindowsAzure.MobileServices;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
// ReSharper disable AccessToDisposedClosure

namespace GarveRen.Screens
{
    /// <summary>
    /// Login screen consisting of credentials.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage, IDisposable
    {
        #region Events

        /// <summary>
        /// Resends credentials for the email in the view model and shows an alert chosen by the
        /// string returned from ResendCredentials.
        /// </summary>
        private async void ResendCredentials_OnClicked(object sender, EventArgs e)
        {
            var connectivityManager = DependencyService.Get<IConnectivityManager>();

            if (!connectivityManager.IsOnline())
            {
                await DisplayAlert("No connectivity", "Your device is offline. Ensure your Wifi / Data capability is switched on and try again.", "OK");
                return;
            }

            // Only null or empty is rejected here, so an email of spaces passes and is sent as an
            // empty string after trimming.
            if (string.IsNullOrEmpty(_model.Email))
            {
                await DisplayAlert("No Email", "Please specify your email address and try again.", "OK");
                return;
            }

            try
            {
                // Hiding the action buttons while the request is awaited stops them being tapped
                // again mid-call; the finally block restores them even if the call or an alert
                // throws.
                SignIn.IsVisible = false;
                SignUp.IsVisible = false;
                ForgotPassword.IsVisible = false;
                Terms.IsVisible = false;
                ResendingCredentials.IsVisible = true;

                var resendCredentialsResult = await ResendCredentials();
                // ResendCredentials returns null when any exception was caught, so null is
                // reported as a communication problem rather than a server answer.
                switch (resendCredentialsResult)
                {
                    case null:
                        await DisplayAlert("Communication Error", "There was a problem communicating with the cloud - please try again.", "OK");
                        break;
                    case "InvalidUser":
                        await DisplayAlert("Invalid User", "A user with the email address '" + _model.Email.ToLowerInvariant().Trim() + "' does not exist.", "OK");
                        break;
                    case "Error":
                        await DisplayAlert("Well, that's weird!", "Cannot resend your credentials - technical problem. Please try again, or contact support.", "OK");
                        break;
                    // Any other string, including an empty one, is treated as success.
                    default:
                        await DisplayAlert("Resent Credentials", "An email was sent to '" + _model.Email.ToLowerInvariant().Trim() + "' with your credentials.", "OK");
                        break;
                }
            }
            finally
            {
                ResendingCredentials.IsVisible = false;
                SignIn.IsVisible = true;
                SignUp.IsVisible = true;
                ForgotPassword.IsVisible = true;
                Terms.IsVisible = true;
            }
        }
        
        /// <summary>
        /// Terms and conditions disclaimer selected.
        /// </summary>
        private void Terms_OnClicked(object sender, EventArgs e)
        {
            // The popup is pushed on the main thread, and only Cancelled is handled, so the dialog
            // is released through DisposeTermsDialog on cancel or when the page is disposed.
            _termsDialog = new Dialogs.TermsDialog();
            _termsDialog.Cancelled += TermsDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_termsDialog); });
        }

        /// <summary>
        /// Terms and conditions cancelled.
        /// </summary>
        private void TermsDialogCancelled()
        {
            DisposeTermsDialog();
        }

        /// <summary>
        /// Clean-up terms dialog safely.
        /// </summary>
        private void DisposeTermsDialog()
        {
            // The null check lets both cancel and page Dispose call this in any order, and lets it
            // run more than once.
            if (_termsDialog == null)
                return;

            // The handler is removed before disposal so the dialog keeps no reference back to this
            // page.
            _termsDialog.Cancelled -= TermsDialogCancelled;
            _termsDialog.Dispose();
            _termsDialog = null;
        }

        /// <summary>
        /// Privacy policy selected.
        /// </summary>
        private void Privacy_OnClicked(object sender, EventArgs e)
        {
            // Same pattern as the terms dialog: stored in a field, only Cancelled handled, pushed
            // on the main thread.
            _privacyDialog = new Dialogs.PrivacyDialog();
            _privacyDialog.Cancelled += PrivacyDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_privacyDialog); });
        }

        /// <summary>
        /// Privacy policy cancelled.
        /// </summary>
        private void PrivacyDialogCancelled()
        {
            DisposePrivacyDialog();
        }

        /// <summary>
        /// Clean-up privacy dialog safely.
        /// </summary>
        private void DisposePrivacyDialog()
        {
            // The null guard lets both cancel and page Dispose call this, in any order and more
            // than once.
            if (_privacyDialog == null)
                return;

            _privacyDialog.Cancelled -= PrivacyDialogCancelled;
            _privacyDialog.Dispose();
            _privacyDialog = null;
        }

        /// <summary>
        /// Attempt to sign into web.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SignIn_OnClicked(object sender, EventArgs e)
        {
            // Signs in over the web API and, on success, installs the user on the client service
            // and moves to the synchronise screen.
            var connectivityManager = DependencyService.Get<IConnectivityManager>();

            if (!connectivityManager.IsOnline())
            {
                await DisplayAlert("No connectivity", "Your device is offline. Ensure your Wifi / Data capability is switched on and try again.", "OK");
                return;
            }

            try
            {
                SignIn.IsVisible = false;
                SignUp.IsVisible = false;
                ForgotPassword.IsVisible = false;
                Terms.IsVisible = false;
                Authenticating.IsVisible = true;

                // Null means SignInOverWeb caught an exception, which includes a null email or
                // password, since Trim is called on both.
                var signInResponse = await SignInOverWeb();

                if (signInResponse == null)
                {
                    await DisplayAlert("Communication Error", "There was a problem communicating with the cloud - please try again.", "OK");
                    return;
                }

                // SignInOverWeb sets Error only to "InvalidUser" or "InvalidPassword"; otherwise
                // it stays null and the default branch runs.
                switch (signInResponse.Error)
                {
                    case "InvalidUser":
                        await DisplayAlert("Invalid User", "A user with the email address '" + _model.Email + "' does not exist.", "OK");
                        return;
                    case "InvalidPassword":
                        // The counter is never reset on this page, so tries 1 and 2 show the plain
                        // message, try 3 resends credentials, and tries 4 onward show the plain
                        // message again.
                        _signInAttemptCount++;
                        if (_signInAttemptCount == 3)
                        {
                            // The resend result is not inspected; the alert below is shown
                            // whatever it returned.
                            await ResendCredentials();
                            await DisplayAlert("Invalid Password", "The password you entered is invalid. That's 3 failed attempts now. An email was sent to '" + _model.Email + "' in case you forgot your credentials.", "OK");
                            return;
                        }
                        await DisplayAlert("Invalid Password", "The password you entered is invalid.", "OK");
                        return;
                    default:
                        // SignInOverWeb sets Id to the lowercased email on every non-error path.
                        if (signInResponse.Id == null)
                        { 
                            await DisplayAlert("Invalid Credentials", "A user with those credentials does not exist.", "OK");
                            return;
                        }
                        break;
                }

                // The user id is the lowercased email and the token is the raw string the API
                // returned; setting CurrentUser makes later calls through this client service
                // carry that token.
                var mobileServiceUser = new MobileServiceUser(signInResponse.Id)
                {
                    MobileServiceAuthenticationToken = signInResponse.Token
                };
                _iocContainer.DatabaseManager.FetchClientService().CurrentUser = mobileServiceUser;

                // Store user's email as a fallback mechanism.
                App.UserEmail = _model.Email.ToLowerInvariant();

                // The order matters: CurrentUser and App.UserEmail are set before the token is
                // saved and the database is initialised. The finally block still runs after the
                // main page has been replaced.
                await SaveTokenAndNavigateToFirstPage();
            }
            finally
            {
                Authenticating.IsVisible = false;
                SignIn.IsVisible = true;
                SignUp.IsVisible = true;
                ForgotPassword.IsVisible = true;
                Terms.IsVisible = true;
            }
        }

        /// <summary>
        /// Attempt to sign-up with service - navigate to sign-up screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SignUp_OnClicked(object sender, EventArgs e)
        {
            var connectivityManager = DependencyService.Get<IConnectivityManager>();

            if (!connectivityManager.IsOnline())
            {
                await DisplayAlert("No connectivity", "Your device is offline. Ensure your Wifi / Data capability is switched on and try again.", "OK");
                return;
            }

            // Replacing MainPage, rather than pushing a page, leaves no login page to navigate
            // back to.
            Application.Current.MainPage = new SignUp(_iocContainer);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resend user credentials by email.
        /// </summary>
        private async Task<string> ResendCredentials()
        {
            // Returns the server's string, or null when anything throws, including a null Email,
            // on which ToLowerInvariant throws.
            try
            {
                var email = _model.Email.ToLowerInvariant().Trim();

                return await _iocContainer.DatabaseManager.FetchClientService().InvokeApiAsync<string>("Auth/Resend", HttpMethod.Post, new Dictionary<string, string>
                {
                    {"email", email}
                });

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Save the token to the vault and navigate to first screen.
        /// </summary>
        private async Task SaveTokenAndNavigateToFirstPage()
        {
            // The token is saved, then the database initialised, then the main page swapped; all
            // three happen only after sign-in has set CurrentUser.
            var vaultManager = DependencyService.Get<IVaultManager>();
            vaultManager.SaveMobileServiceToken();
            await _iocContainer.DatabaseManager.Initialise();

            Application.Current.MainPage = new SynchroniseStatus(_iocContainer, true, false, false);
        }

        /// <summary>
        /// Sign in over web.
        /// </summary>
        private async Task<Alvoro.Models.SignInResponse> SignInOverWeb()
        {
            // The email is trimmed and lowercased and the password trimmed, so " User@X " is sent
            // as "user@x". Source type, OS and device type are sent as their ToString values.
            try
            {
                var email = _model.Email.Trim().ToLowerInvariant();

                var response = new Alvoro.Models.SignInResponse();
                var result = await _iocContainer.DatabaseManager.FetchClientService().InvokeApiAsync<string>("Auth", HttpMethod.Post, new Dictionary<string, string>
                {
                    {"email", email},
                    {"password", _model.Password.Trim()},
                    { "sourceType", _iocContainer.AppContextManager.AppSource().ToString() },
                    { "os", _iocContainer.AppContextManager.AppOs().ToString() },
                    { "deviceType", _iocContainer.AppContextManager.AppDeviceType().ToString() }
                });

                // Exact, case-sensitive comparison; any other returned value, including null, is
                // stored below as the token.
                if (result == "InvalidUser" || result == "InvalidPassword")
                {
                    response.Error = result;
                    return response;
                }
                response.Email = email;
                // The email is already lowercase, so Id always equals Email here.
                response.Id = email.ToLowerInvariant();
                response.Token = result;

                return response;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Login page.
        /// </summary>
        public Login(IIocContainer iocContainer)
        {
            // The telemetry event is named after the runtime type, for example "Login".
            TelemetryHelper.TrackEvent(GetType().Name);

            // InitializeComponent creates the named XAML elements, so it must run before TitleText
            // is used.
            InitializeComponent();
            _iocContainer = iocContainer;
            TitleText.Text = _iocContainer.AppContextManager.AppTitle();
            // A fresh view model is created for each page and becomes the binding source for the
            // XAML fields.
            _model = new LoginViewModel();
            BindingContext = _model;
        }

        /// <summary>
        /// Clean-up of model and dispose of dialogs safely.
        /// </summary>
        public void Dispose()
        {
            // Each step is null-guarded, so calling Dispose twice does no harm; `_iocContainer` is
            // left alone because it is passed in from outside.
            DisposeTermsDialog();
            DisposePrivacyDialog();
            _model?.Dispose();
            _model = null;
        }

        #endregion

        #region Privates

        /// <summary>
        /// Model instance.
        /// </summary>
        private LoginViewModel _model;

        /// <summary>
        /// Can't work without this.
        /// </summary>
        private readonly IIocContainer _iocContainer;

        /// <summary>
        /// Count to prevent user guessing passwords.
        /// </summary>
        private short _signInAttemptCount;

        // Terms and conditions disclaimer.
        private Dialogs.TermsDialog _termsDialog;

        // DRONE privacy policy.
        private Dialogs.PrivacyDialog _privacyDialog;
        #endregion
    }
}
