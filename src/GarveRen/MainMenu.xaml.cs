using System;
using System.Threading.Tasks;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.Models;
using GarveRen.Screens;
using GarveRen.Screens.Dialogs;
using Plugin.Share;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace GarveRen
{
    public partial class MainMenu : ContentPage, IDisposable
    {
        /// <summary>
        /// Re-entrancy flag for CheckLicenseOnServer. While a server fetch is in flight, further
        /// calls return at once instead of starting a second fetch.
        /// </summary>
        private bool _isBusyChecking;
        /// <summary>
        /// Created in the constructor and set as the BindingContext. OnAppearing reloads it, and
        /// Dispose disposes it and sets it to null.
        /// </summary>
        public Alvoro.ViewModels.MainMenuViewModel MainMenuViewModel;
        /// <summary>
        /// Each dialog field is non-null only while its popup is live. Opening a dialog assigns a
        /// fresh instance, and the matching Dispose method clears it.
        /// </summary>
        private CanIFlyHereChoiceDialog _canIFlyHereChoiceDialog;
        private CanIFlyHereDialog _canIFlyHereDialog;
        private CanIFlyHereFutureDialog _canIFlyHereFutureDialog;
        private CanIFlyHereMapChoiceDialog _canIFlyHereMapChoiceDialog;
        private ExtendedMainMenuDialog _extendedMainMenuDialog;
        private ExtendedMenu2Dialog _extendedMenu2Dialog;
        private GeneralRegulationsDialog _generalRegulationsDialog;
        /// <summary>
        /// Source of the database, lock, client, network, weather and app-context managers. The
        /// same instance is passed on to every page and dialog this menu creates.
        /// </summary>
        private readonly IIocContainer _iocContainer;
        private LiveFlightDialog _liveFlightDialog;
        private LocationServicesDialog _locationServicesDialog;
        private PrivacyDialog _privacyDialog;
        private ReleaseNotesDialog _releaseNotesDialog;
        private RootPage _rootPage;
        private TermsDialog _termsDialog;
        private WeatherDialog _weatherDialog;
        private LicenseExpiredDialog _licenseExpiredDialog;

        /// <summary>
        /// The rootPage passed in is the shell whose Detail and IsPresented this menu drives when
        /// it navigates.
        /// </summary>
        public MainMenu(RootPage rootPage, IIocContainer iocContainer)
        {
            InitializeComponent();

            _iocContainer = iocContainer;
            // The view model gets the same container, so it sees the same managers as this page.
            MainMenuViewModel = new Alvoro.ViewModels.MainMenuViewModel(_iocContainer);
            BindingContext = MainMenuViewModel;
            Title = _iocContainer.AppContextManager.AppTitle();
            BackgroundColor = Color.Blue;

            _rootPage = rootPage;

            // The aircraft tile's label and image come from the IAppContextManager registered with
            // Xamarin's DependencyService, not from _iocContainer.AppContextManager, which
            // supplies the title above.
            var appContextManager = DependencyService.Get<IAppContextManager>();
            AircraftMenuLabel.Text = appContextManager.AircraftPluralText();
            AircraftMenuImage.Source = appContextManager.AircraftMenuImage();
        }

        /// <summary>
        /// Tears down every dialog; each Dispose method does nothing when its field is already
        /// null. Then the view model is disposed and the root page reference dropped. The dialogs
        /// go first because their handlers still refer to this page.
        /// </summary>
        public void Dispose()
        {
            DisposeLiveFlightDialog();
            DisposeCanIFlyHereFutureDialog();
            DisposeLocationServicesDialog();
            DisposeWeatherDialog();
            DisposeCanIFlyHereChoiceDialog();
            DisposeCanIFlyHereMapChoiceDialog();
            DisposeCanIFlyHereDialog();
            DisposeGeneralRegulationsDialog();
            DisposeReleaseNotesDialog();
            DisposeTermsDialog();
            DisposePrivacyDialog();
            DisposeExtendedMenu2Dialog();
            DisposeExtendedMainMenuDialog();

            MainMenuViewModel?.Dispose();
            MainMenuViewModel = null;
            _rootPage = null;
        }

        /// <summary>
        /// Load runs on every appearance, not just the first, so the bound data is refreshed
        /// whenever the menu is shown again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MainMenuViewModel.Load();
        }

        /// <summary>
        /// Setting IsPresented to false hides the flyout so the new About detail page is visible.
        /// </summary>
        private void About()
        {
            _rootPage.Detail = new NavigationPage(new About(_iocContainer));
            _rootPage.IsPresented = false;
        }

        /// <summary>
        /// Guard pattern shared with the next two methods. It returns true when the action may
        /// proceed. Otherwise it awaits a dismissable alert and returns false, which makes callers
        /// return early.
        /// </summary>
        private async Task<bool> CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary()
        {
            if (_iocContainer.DatabaseManager.IsDatabaseInitialised())
            {
                return true;
            }

            await DisplayAlert("Busy", "Still initialising. Please try again in a few seconds.", "OK");
            return false;
        }

        /// <summary>
        /// Passes when the mobile client's local storage is not busy; a pending local operation
        /// blocks the action.
        /// </summary>
        private async Task<bool> CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary()
        {
            if (!_iocContainer.AlvoroMobileClient.LocalStorageIsBusy())
            {
                return true;
            }

            await DisplayAlert("Busy",
                "Still busy processing a previous operation. Please try again in a few seconds.",
                "OK");
            return false;
        }

        /// <summary>
        /// Passes when the LockManager reports no cloud synchronisation in progress.
        /// </summary>
        private async Task<bool> CheckIfSynchronisingAndDisplayWarningDialogIfNecessary()
        {
            if (!_iocContainer.LockManager.IsBusySynchronising())
            {
                return true;
            }

            await DisplayAlert("Busy",
                "Busy synchronising with the cloud. Please try again in a few seconds.",
                "OK");
            return false;
        }

        /// <summary>
        /// The null check makes teardown idempotent, so it is safe to call from both a handler and
        /// Dispose. Unsubscribing before Dispose removes the dialog's delegates that point back at
        /// this page.
        /// </summary>
        private void DisposeCanIFlyHereChoiceDialog()
        {
            if (_canIFlyHereChoiceDialog == null)
            {
                return;
            }
            _canIFlyHereChoiceDialog.Selected -= CanIFlyHereChoiceDialogSelected;
            _canIFlyHereChoiceDialog.Cancelled -= CanIFlyHereChoiceDialogCancelled;
            _canIFlyHereChoiceDialog.Dispose();
            _canIFlyHereChoiceDialog = null;
        }

        /// <summary>
        /// Same teardown pattern; this dialog only raises Cancelled.
        /// </summary>
        private void DisposeCanIFlyHereDialog()
        {
            if (_canIFlyHereDialog == null)
            {
                return;
            }
            _canIFlyHereDialog.Cancelled -= CanIFlyHereDialogCancelled;
            _canIFlyHereDialog.Dispose();
            _canIFlyHereDialog = null;
        }

        /// <summary>
        /// The future dialog raises Cancelled and MapChoice, and both are detached here.
        /// </summary>
        private void DisposeCanIFlyHereFutureDialog()
        {
            if (_canIFlyHereFutureDialog == null)
            {
                return;
            }
            _canIFlyHereFutureDialog.Cancelled -= CanIFlyHereFutureDialogCancelled;
            _canIFlyHereFutureDialog.MapChoice -= CanIFlyHereFutureDialogMapChoice;
            _canIFlyHereFutureDialog.Dispose();
            _canIFlyHereFutureDialog = null;
        }

        /// <summary>
        /// Detaches both events before disposing. This matters because Selected on this dialog
        /// opens the future dialog.
        /// </summary>
        private void DisposeCanIFlyHereMapChoiceDialog()
        {
            if (_canIFlyHereMapChoiceDialog == null)
            {
                return;
            }
            _canIFlyHereMapChoiceDialog.Cancelled -= CanIFlyHereMapChoiceDialogCancelled;
            _canIFlyHereMapChoiceDialog.Selected -= CanIFlyHereMapChoiceDialogSelected;
            _canIFlyHereMapChoiceDialog.Dispose();
            _canIFlyHereMapChoiceDialog = null;
        }

        /// <summary>
        /// Teardown for the first extended menu, whose Selected feeds SelectedFromMenu.
        /// </summary>
        private void DisposeExtendedMainMenuDialog()
        {
            if (_extendedMainMenuDialog == null)
            {
                return;
            }
            _extendedMainMenuDialog.Selected -= ExtendedMainMenuDialogSelected;
            _extendedMainMenuDialog.Cancelled -= ExtendedMainMenuDialogCancelled;
            _extendedMainMenuDialog.Dispose();
            _extendedMainMenuDialog = null;
        }

        /// <summary>
        /// Teardown for the second extended menu, which is opened via the "more2" key.
        /// </summary>
        private void DisposeExtendedMenu2Dialog()
        {
            if (_extendedMenu2Dialog == null)
            {
                return;
            }
            _extendedMenu2Dialog.Selected -= ExtendedMenu2DialogSelected;
            _extendedMenu2Dialog.Cancelled -= ExtendedMenu2DialogCancelled;
            _extendedMenu2Dialog.Dispose();
            _extendedMenu2Dialog = null;
        }

        /// <summary>
        /// Teardown for the regulations popup; this dialog only raises Cancelled.
        /// </summary>
        private void DisposeGeneralRegulationsDialog()
        {
            if (_generalRegulationsDialog == null)
            {
                return;
            }
            _generalRegulationsDialog.Cancelled -= GeneralRegulationsDialogCancelled;
            _generalRegulationsDialog.Dispose();
            _generalRegulationsDialog = null;
        }

        /// <summary>
        /// Teardown for the live flight popup opened by OnFlyNowTapped.
        /// </summary>
        private void DisposeLiveFlightDialog()
        {
            if (_liveFlightDialog == null)
            {
                return;
            }
            _liveFlightDialog.Cancelled -= LiveFlightDialogCancelled;
            _liveFlightDialog.Dispose();
            _liveFlightDialog = null;
        }

        private void DisposeLocationServicesDialog()
        {
            if (_locationServicesDialog == null)
            {
                return;
            }
            _locationServicesDialog.Selected -= LocationServicesDialogSelected;
            _locationServicesDialog.Cancelled -= LocationServicesDialogCancelled;
            _locationServicesDialog.Dispose();
            _locationServicesDialog = null;
        }

        /// <summary>
        /// Teardown for the privacy popup; this dialog only raises Cancelled.
        /// </summary>
        private void DisposePrivacyDialog()
        {
            if (_privacyDialog == null)
            {
                return;
            }
            _privacyDialog.Cancelled -= PrivacyDialogCancelled;
            _privacyDialog.Dispose();
            _privacyDialog = null;
        }

        /// <summary>
        /// Teardown for the release notes popup; this dialog only raises Cancelled.
        /// </summary>
        private void DisposeReleaseNotesDialog()
        {
            if (_releaseNotesDialog == null)
            {
                return;
            }
            _releaseNotesDialog.Cancelled -= ReleaseNotesDialogCancelled;
            _releaseNotesDialog.Dispose();
            _releaseNotesDialog = null;
        }

        /// <summary>
        /// Teardown for the terms popup; this dialog only raises Cancelled.
        /// </summary>
        private void DisposeTermsDialog()
        {
            if (_termsDialog == null)
            {
                return;
            }

            _termsDialog.Cancelled -= TermsDialogCancelled;
            _termsDialog.Dispose();
            _termsDialog = null;
        }

        /// <summary>
        /// The weather dialog is created without event subscriptions, so there is nothing to
        /// detach. The null-conditional call covers the case where it was never opened.
        /// </summary>
        private void DisposeWeatherDialog()
        {
            _weatherDialog?.Dispose();
            _weatherDialog = null;
        }

        /// <summary>
        /// Passes only when both the user's Description and Email are non-empty. Otherwise it shows
        /// an alert, navigates straight to EditUserProfile and returns false, so the user lands on
        /// the profile editor instead of the screen they tapped.
        /// </summary>
        private async Task<bool> EnsureProfileIsComplete()
        {
            var currentUser = _iocContainer.DatabaseManager.CurrentUser();
            if (!string.IsNullOrEmpty(currentUser.Description)
                && !string.IsNullOrEmpty(currentUser.Email))
            {
                return true;
            }

            await DisplayAlert("Information",
                "First complete your profile - your phone number and email address are required.", "OK");
            _rootPage.Detail = new NavigationPage(new EditUserProfile(_rootPage, _iocContainer));
            _rootPage.IsPresented = false;
            return false;
        }

        /// <summary>
        /// Popup pattern used throughout: create the dialog, subscribe to it, then queue the push
        /// on the UI thread. BeginInvokeOnMainThread returns before the popup appears, so this
        /// method returns immediately.
        /// </summary>
        private void ExtendedMenu2()
        {
            _extendedMenu2Dialog = new ExtendedMenu2Dialog();
            _extendedMenu2Dialog.Selected += ExtendedMenu2DialogSelected;
            _extendedMenu2Dialog.Cancelled += ExtendedMenu2DialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_extendedMenu2Dialog); });
        }

        /// <summary>
        /// Privacy dialog only raises Cancelled, which disposes it.
        /// </summary>
        private void Privacy()
        {
            _privacyDialog = new PrivacyDialog();
            _privacyDialog.Cancelled += PrivacyDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_privacyDialog); });
        }

        /// <summary>
        /// Runs only the database and local-storage guards. It skips EnsureProfileIsComplete, which
        /// would otherwise send an incomplete profile straight back to this same editor.
        /// </summary>
        private async Task Profile()
        {
            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            _rootPage.Detail = new NavigationPage(new EditUserProfile(_rootPage, _iocContainer));
            _rootPage.IsPresented = false;
        }

        /// <summary>
        /// Records a telemetry event and then opens the store URL from AppContextManager. With
        /// UseSafariWebViewController set to false, Plugin.Share opens the system browser on iOS
        /// rather than an in-app view.
        /// </summary>
        private async void Rating()
        {
            TelemetryHelper.TrackEvent($"{GetType().Name} - RATE THIS APP");
            var url = _iocContainer.AppContextManager.PlaystoreUrl();
            await CrossShare.Current.OpenBrowser(url, new Plugin.Share.Abstractions.BrowserOptions
            { UseSafariWebViewController = false });
        }

        /// <summary>
        /// Regulations dialog only raises Cancelled.
        /// </summary>
        private void Regulations()
        {
            _generalRegulationsDialog = new GeneralRegulationsDialog();
            _generalRegulationsDialog.Cancelled += GeneralRegulationsDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_generalRegulationsDialog); });
        }

        /// <summary>
        /// Release notes dialog receives the container, unlike the regulations, terms and privacy
        /// dialogs.
        /// </summary>
        private void ReleaseNotes()
        {
            _releaseNotesDialog = new ReleaseNotesDialog(_iocContainer);
            _releaseNotesDialog.Cancelled += ReleaseNotesDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_releaseNotesDialog); });
        }

        /// <summary>
        /// Dispatches the string keys raised by both extended menu dialogs. A null or empty key
        /// returns at once, and an unknown key matches no case and does nothing. It is async void
        /// because it is called from event handlers, and the awaited cases finish their guard
        /// alerts before this method completes.
        /// </summary>
        private async void SelectedFromMenu(string selected)
        {
            if (string.IsNullOrEmpty(selected)) return;

            switch (selected)
            {
                case "about":
                    About();
                    break;
                case "profile":
                    await Profile();
                    break;
                case "regulations":
                    Regulations();
                    break;
                case "releaseNotes":
                    ReleaseNotes();
                    break;
                // "more2" opens the second extended menu, which feeds its own selection back into
                // this same switch.
                case "more2":
                    ExtendedMenu2();
                    break;
                case "rating":
                    Rating();
                    break;
                case "synchronise":
                    await Synchronise();
                    break;
                case "signout":
                    await SignOut();
                    break;
                case "terms":
                    Terms();
                    break;
                case "privacy":
                    Privacy();
                    break;
                case "webPage":
                    WebPage();
                    break;
            }
        }

        /// <summary>
        /// Guards run in order: database, local storage, synchronisation, connectivity. The
        /// confirmation text then depends on the pending count. For example, a count of 3 gets the
        /// warning that unsynchronised updates will be lost, and a count of 0 gets a plain yes/no
        /// prompt. Answering No at either prompt returns without signing out.
        /// </summary>
        private async Task SignOut()
        {
            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await CheckIfSynchronisingAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            var connectivityManager = DependencyService.Get<IConnectivityManager>();
            if (!connectivityManager.IsOnline())
            {
                await DisplayAlert("No connectivity",
                    "Your device is offline. Ensure your Wifi / Data capability is switched on and try again.",
                    "OK");
                return;
            }

            // The count comes from DatabaseManager.PendingOperations(), whereas Synchronise reads
            // SyncContext.PendingOperations from the client service.
            var outstandingOperations = _iocContainer.DatabaseManager.PendingOperations();
            if (outstandingOperations > 0)
            {
                var outstandingOperationsResult = await DisplayAlert("Confirmation",
                    "There are still pending updates which have not been synchronised with the cloud. You will lose these updates if you continue. Are you sure you would still like to sign out?",
                    "Yes", "No");
                if (!outstandingOperationsResult) return;
            }
            else
            {
                var result = await DisplayAlert("Confirmation", "Are you sure you would like to sign out?", "Yes", "No");
                if (!result) return;
            }

            // Synchronisation is checked again because it may have started while the confirmation
            // alert was open.
            if (_iocContainer.LockManager.IsBusySynchronising())
            {
                await DisplayAlert("Busy",
                    "Your device is busy synchronising with the cloud - please wait until synchronised and then try again.",
                    "OK");
                return;
            }

            // Synching is disallowed through the LockManager before control passes to App.Login.
            _iocContainer.LockManager.SetSynchingIsAllowed(false);
            await App.Login();
        }

        /// <summary>
        /// Uses the same four guards as SignOut, then one of two confirmations chosen by
        /// SyncContext.PendingOperations. The count is fetched afresh for each test. With 0, the
        /// user is asked whether to force a re-sync; on Yes the second test sees 0 again and is
        /// skipped. With 2, the first test is skipped and the data-loss warning is shown instead.
        /// </summary>
        private async Task Synchronise()
        {
            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await CheckIfSynchronisingAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            var connectivityManager = DependencyService.Get<IConnectivityManager>();
            if (!connectivityManager.IsOnline())
            {
                await DisplayAlert("No connectivity",
                    "Your device is offline. Ensure your Wifi / Data capability is switched on and try again.",
                    "OK");
                return;
            }

            if (_iocContainer.DatabaseManager.FetchClientService().SyncContext.PendingOperations == 0)
            {
                var dialogResult = await DisplayAlert("Confirmation",
                    "All local data is synchronised to the cloud. Would you like to force a re-synchronisation?", "Yes",
                    "No");
                if (!dialogResult) return;
            }

            if (_iocContainer.DatabaseManager.FetchClientService().SyncContext.PendingOperations > 0)
            {
                var dialogResult = await DisplayAlert("Warning!",
                    "You have outstanding changes to your data which are not yet synchronised to the cloud. Forcing a re-synchronisation now could cause you to lose changes to your data which are not yet synchronised. Would you like to proceed with this risk?",
                    "Yes", "No");

                if (!dialogResult) return;
            }

            // Rechecks because a synchronisation may have begun while the confirmation alerts were
            // open.
            if (_iocContainer.LockManager.IsBusySynchronising())
            {
                await DisplayAlert("Busy",
                    "Your device is busy synchronising a previous operation with the cloud - please wait until synchronised and then try again.",
                    "OK");
                return;
            }

            // Synching is switched off before the whole application MainPage, not just the Detail,
            // is replaced by SynchroniseStatus.
            _iocContainer.LockManager.SetSynchingIsAllowed(false);

            Application.Current.MainPage =
                new SynchroniseStatus(_iocContainer, true, true, false);
            _rootPage.IsPresented = false;
        }

        private void Terms()
        {
            _termsDialog = new TermsDialog();
            _termsDialog.Cancelled += TermsDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_termsDialog); });
        }

        private async void WebPage()
        {
            TelemetryHelper.TrackEvent($"{GetType().Name} - RATE THIS APP");
            var url = "http://" + _iocContainer.AppContextManager.AppWebSite();
            await CrossShare.Current.OpenBrowser(url, new Plugin.Share.Abstractions.BrowserOptions
            { UseSafariWebViewController = false });
        }

        /// <summary>
        /// Cancelling the choice dialog only tears it down; nothing else in the chain opens.
        /// </summary>
        private void CanIFlyHereChoiceDialogCancelled()
        {
            DisposeCanIFlyHereChoiceDialog();
        }

        /// <summary>
        /// The choice dialog is disposed before the next popup is created. "current" opens the
        /// current-location dialog. Any other value, including null, opens the map choice dialog
        /// with null latitude and longitude.
        /// </summary>
        private void CanIFlyHereChoiceDialogSelected(string selected)
        {
            DisposeCanIFlyHereChoiceDialog();
            switch (selected)
            {
                case "current":
                    _canIFlyHereDialog = new CanIFlyHereDialog(_iocContainer);
                    _canIFlyHereDialog.Cancelled += CanIFlyHereDialogCancelled;
                    Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_canIFlyHereDialog); });
                    break;
                default:
                    _canIFlyHereMapChoiceDialog = new CanIFlyHereMapChoiceDialog(_iocContainer, null, null);
                    _canIFlyHereMapChoiceDialog.Selected += CanIFlyHereMapChoiceDialogSelected;
                    _canIFlyHereMapChoiceDialog.Cancelled += CanIFlyHereMapChoiceDialogCancelled;
                    Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_canIFlyHereMapChoiceDialog); });
                    break;
            }
        }

        /// <summary>
        /// After the current-location dialog closes, UpdateRatingFuncCount is awaited and decides
        /// whether to prompt for a rating. On Yes, SetHasRatedApp(true) is stored before the
        /// browser opens, and the telemetry tag names this "This Location" path.
        /// </summary>
        private async void CanIFlyHereDialogCancelled()
        {
            DisposeCanIFlyHereDialog();
            var shouldAskToRateApp = await _iocContainer.DatabaseManager.UpdateRatingFuncCount();
            if (shouldAskToRateApp)
            {
                var dialogResult = await DisplayAlert("Confirmation - App Rating",
                    "Please would you be so kind as to rate our app on the app store - it really helps! Would you like to rate this app now?",
                    "Yes", "No");
                if (dialogResult)
                {
                    await _iocContainer.DatabaseManager.SetHasRatedApp(true);
                    TelemetryHelper.TrackEvent($"{GetType().Name} - RATE THIS APP [Can I Fly Here - This Location]");
                    var url = _iocContainer.AppContextManager.PlaystoreUrl();
                    await CrossShare.Current.OpenBrowser(url, new Plugin.Share.Abstractions.BrowserOptions
                    { UseSafariWebViewController = false });
                }
            }
        }

        /// <summary>
        /// Same rating prompt as the current-location path, with a "Future Location" telemetry tag,
        /// run after the future dialog closes.
        /// </summary>
        private async void CanIFlyHereFutureDialogCancelled()
        {
            DisposeCanIFlyHereFutureDialog();
            var shouldAskToRateApp = await _iocContainer.DatabaseManager.UpdateRatingFuncCount();
            if (shouldAskToRateApp)
            {
                var dialogResult = await DisplayAlert("Confirmation - App Rating",
                    "Please would you be so kind as to rate our app on the app store - it really helps! Would you like to rate this app now?",
                    "Yes", "No");
                if (dialogResult)
                {
                    await _iocContainer.DatabaseManager.SetHasRatedApp(true);
                    TelemetryHelper.TrackEvent($"{GetType().Name} - RATE THIS APP [Can I Fly Here - Future Location]");
                    var url = _iocContainer.AppContextManager.PlaystoreUrl();
                    await CrossShare.Current.OpenBrowser(url, new Plugin.Share.Abstractions.BrowserOptions
                    { UseSafariWebViewController = false });
                }
            }
        }

        /// <summary>
        /// The future dialog asks to pick a new point. It is closed, and a map choice dialog is
        /// opened seeded with its latitude and longitude strings.
        /// </summary>
        private void CanIFlyHereFutureDialogMapChoice(string latitude, string longitude)
        {
            DisposeCanIFlyHereFutureDialog();
            _canIFlyHereMapChoiceDialog =
                new CanIFlyHereMapChoiceDialog(_iocContainer, latitude, longitude);
            _canIFlyHereMapChoiceDialog.Cancelled += CanIFlyHereMapChoiceDialogCancelled;
            _canIFlyHereMapChoiceDialog.Selected += CanIFlyHereMapChoiceDialogSelected;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_canIFlyHereMapChoiceDialog); });
        }

        /// <summary>
        /// Cancelling the map choice ends the chain without the rating prompt, which only follows
        /// the current and future dialogs.
        /// </summary>
        private void CanIFlyHereMapChoiceDialogCancelled()
        {
            DisposeCanIFlyHereMapChoiceDialog();
        }

        /// <summary>
        /// This closes the loop with CanIFlyHereFutureDialogMapChoice: map choice Selected opens
        /// the future dialog, and future MapChoice reopens the map choice. Each step disposes the
        /// previous dialog first, so only one of the two fields is live at a time.
        /// </summary>
        private void CanIFlyHereMapChoiceDialogSelected(string latitude, string longitude)
        {
            DisposeCanIFlyHereMapChoiceDialog();
            _canIFlyHereFutureDialog = new CanIFlyHereFutureDialog(_iocContainer, latitude, longitude);
            _canIFlyHereFutureDialog.Cancelled += CanIFlyHereFutureDialogCancelled;
            _canIFlyHereFutureDialog.MapChoice += CanIFlyHereFutureDialogMapChoice;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_canIFlyHereFutureDialog); });
        }

        private void ExtendedMainMenuDialogCancelled()
        {
            DisposeExtendedMainMenuDialog();
        }

        /// <summary>
        /// The menu is disposed before dispatching, so a key such as "more2" can open another popup
        /// without this one still showing.
        /// </summary>
        private void ExtendedMainMenuDialogSelected(string selected)
        {
            DisposeExtendedMainMenuDialog();
            SelectedFromMenu(selected);
        }

        private void ExtendedMenu2DialogCancelled()
        {
            DisposeExtendedMenu2Dialog();
        }

        /// <summary>
        /// Same as the first menu: close, then route the key through SelectedFromMenu.
        /// </summary>
        private void ExtendedMenu2DialogSelected(string selected)
        {
            DisposeExtendedMenu2Dialog();
            SelectedFromMenu(selected);
        }

        /// <summary>
        /// Cancelling the regulations popup only tears it down.
        /// </summary>
        private void GeneralRegulationsDialogCancelled()
        {
            DisposeGeneralRegulationsDialog();
        }

        /// <summary>
        /// Cancelling the live flight popup only tears it down.
        /// </summary>
        private void LiveFlightDialogCancelled()
        {
            DisposeLiveFlightDialog();
        }

        private void LocationServicesDialogCancelled()
        {
            DisposeLocationServicesDialog();
        }

        /// <summary>
        /// The selected value is never read, so any selection continues. It runs the database,
        /// local-storage and connectivity guards; the synchronisation guard already ran in
        /// OnCanIFlyHereTapped before this dialog opened. If all pass, the current-versus-map
        /// choice dialog is shown.
        /// </summary>
        private async void LocationServicesDialogSelected(string selected)
        {
            DisposeLocationServicesDialog();

            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary()) return;

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            var connectivityManager = DependencyService.Get<IConnectivityManager>();
            if (!connectivityManager.IsOnline())
            {
                await DisplayAlert("No connectivity",
                    "Your device is offline. Ensure your Wifi / Data capability is switched on and try again.",
                    "OK");
                return;
            }

            _canIFlyHereChoiceDialog = new CanIFlyHereChoiceDialog();
            _canIFlyHereChoiceDialog.Selected += CanIFlyHereChoiceDialogSelected;
            _canIFlyHereChoiceDialog.Cancelled += CanIFlyHereChoiceDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_canIFlyHereChoiceDialog); });
        }

        /// <summary>
        /// Guard order is database, local storage, then profile completeness; there is no
        /// synchronisation check. An incomplete profile redirects to EditUserProfile instead of the
        /// aircraft list.
        /// </summary>
        private async void OnAircraftTapped(object sender, EventArgs e)
        {
            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary()) return;

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await EnsureProfileIsComplete())
            {
                return;
            }
          
            _rootPage.Detail = new NavigationPage(new AircraftBrowse(_iocContainer, false));
            _rootPage.IsPresented = false;
        }

        /// <summary>
        /// Same guard chain as the aircraft tile, but it opens BatteryBrowse.
        /// </summary>
        private async void OnBatteryTapped(object sender, EventArgs e)
        {
            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary()) return;

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await EnsureProfileIsComplete())
            {
                return;
            }

            _rootPage.Detail = new NavigationPage(new BatteryBrowse(_iocContainer, false));
            _rootPage.IsPresented = false;
        }

        /// <summary>
        /// Runs database, local-storage and synchronisation guards, but not the profile check,
        /// before starting the chain with the location services dialog.
        /// </summary>
        private async void OnCanIFlyHereTapped(object sender, EventArgs e)
        {
            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary()) return;

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await CheckIfSynchronisingAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            _locationServicesDialog = new LocationServicesDialog();
            _locationServicesDialog.Selected += LocationServicesDialogSelected;
            _locationServicesDialog.Cancelled += LocationServicesDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_locationServicesDialog); });
        }

        /// <summary>
        /// After the database guard, it requires at least one active aircraft before checking local
        /// storage and synchronisation. It does not check profile completeness. The empty string is
        /// passed to LiveFlightDialog as given.
        /// </summary>
        private async void OnFlyNowTapped(object sender, EventArgs e)
        {
            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary()) return;

            if (!_iocContainer.DatabaseManager.HasActiveAircraft())
            {
                await DisplayAlert("No aircraft",
                    "No aircraft defined. First define an aircraft and then try again.",
                    "OK");
                return;
            }

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary()) return;

            if (!await CheckIfSynchronisingAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            _liveFlightDialog = new LiveFlightDialog(_iocContainer, "");
            _liveFlightDialog.Cancelled += LiveFlightDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_liveFlightDialog); });
        }

        /// <summary>
        /// Same guard chain as the aircraft and battery tiles, leading to LogbookBrowse.
        /// </summary>
        private async void OnLogbookTapped(object sender, EventArgs e)
        {
            if (!await CheckIfDatabaseInitialisedAndDisplayWarningDialogIfNecessary()) return;

            if (!await CheckIfStillProcessingAPreviousOperationAndDisplayWarningDialogIfNecessary())
            {
                return;
            }

            if (!await EnsureProfileIsComplete())
            {
                return;
            }

            _rootPage.Detail = new NavigationPage(new LogbookBrowse(_iocContainer));
            _rootPage.IsPresented = false;
        }

        /// <summary>
        /// Opens the first extended menu with no guards; the guards run later for whichever key is
        /// chosen.
        /// </summary>
        private void OnMoreTapped(object sender, EventArgs e)
        {
            _extendedMainMenuDialog = new ExtendedMainMenuDialog();
            _extendedMainMenuDialog.Selected += ExtendedMainMenuDialogSelected;
            _extendedMainMenuDialog.Cancelled += ExtendedMainMenuDialogCancelled;
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_extendedMainMenuDialog); });
        }

        /// <summary>
        /// The tile and the "profile" menu key share Profile, so both run the same guards.
        /// </summary>
        private async void OnProfileTapped(object sender, EventArgs e)
        {
            await Profile();
        }

        /// <summary>
        /// A null CurrentUser is treated as still initialising. Otherwise
        /// DatabaseManager.CheckLicense decides the route: a result of 1 shows
        /// LicenseExpiredDialog, and any other value pushes a weather popup built from
        /// WeatherManager.WeatherItemExtended.
        /// </summary>
        private async void OnWeatherTapped(object sender, EventArgs e)
        {
            var currentUser = _iocContainer.DatabaseManager.CurrentUser();
            if (currentUser == null)
            {
                await DisplayAlert("Information",
                    "Still initialising - please try again in a few seconds",
                    "OK");
                return;
            }

            var licenseInfo = _iocContainer.DatabaseManager.CheckLicense();
            if (licenseInfo == 1)
            {
                _licenseExpiredDialog = new LicenseExpiredDialog(_iocContainer);
                _licenseExpiredDialog.Selected += LicenseExpiredSelectedFromDialog;
                _licenseExpiredDialog.NotNow += LicenseExpiredNotNowSelectedFromDialog;
                Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_licenseExpiredDialog); });
            }
            else
            {
                _weatherDialog = new WeatherDialog(_iocContainer, _iocContainer.WeatherManager.WeatherItemExtended,
                    "THIS LOCATION", "TODAY", false);
                Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherDialog); });
            }
        }

        /// <summary>
        /// After the dialog closes, the license is refreshed and this handler re-enters
        /// OnWeatherTapped, which calls CheckLicense again. If the result is still 1, the expired
        /// dialog reappears. Null EventArgs is harmless because OnWeatherTapped ignores its
        /// arguments.
        /// </summary>
        private async void LicenseExpiredSelectedFromDialog()
        {
            DisposeLicenseExpiredDialog();
            await CheckLicense();
            OnWeatherTapped(this, null);
        }

        /// <summary>
        /// Detaches Selected and NotNow before disposing, following the same pattern as the other
        /// dialog teardowns.
        /// </summary>
        private void DisposeLicenseExpiredDialog()
        {
            if (_licenseExpiredDialog != null)
            {
                _licenseExpiredDialog.Selected -= LicenseExpiredSelectedFromDialog;
                _licenseExpiredDialog.NotNow -= LicenseExpiredNotNowSelectedFromDialog;
                _licenseExpiredDialog.Dispose();
                _licenseExpiredDialog = null;
            }
        }

        /// <summary>
        /// Returns without doing anything when there is no user or the user's Description is empty.
        /// The server fetch runs only when NetworkManager reports the network available. The local
        /// CheckLicense call's result is not used here; OnWeatherTapped reads it afresh.
        /// </summary>
        private async Task CheckLicense()
        {
            var currentUser = _iocContainer.DatabaseManager.CurrentUser();
            if (currentUser == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(currentUser.Description))
            {
                return;
            }

            if (_iocContainer.NetworkManager.NetworkAvailability())
            {
                await CheckLicenseOnServer();
            }

            _iocContainer.DatabaseManager.CheckLicense();
        }

        /// <summary>
        /// A fetch that throws is caught and reported with an alert rather than propagated, so
        /// CheckLicense still goes on to the local check. The finally block clears _isBusyChecking
        /// on every exit, whether the fetch succeeds or fails.
        /// </summary>
        private async Task CheckLicenseOnServer()
        {
            if (_isBusyChecking) return;

            try
            {
                _isBusyChecking = true;

                await _iocContainer.AlvoroMobileClient.FetchLatestLicenseExpiryFromServer();
            }
            catch (Exception)
            {
                await DisplayAlert("License Validation",
                    "There was a problem validating your license. Please ensure your device's WiFi / data capability is switched on and try again.",
                    "OK");
                _isBusyChecking = false;
            }
            finally
            {
                _isBusyChecking = false;
            }
        }

        /// <summary>
        /// "Not now" only closes the expired dialog; the weather popup is not opened.
        /// </summary>
        private void LicenseExpiredNotNowSelectedFromDialog()
        {
            DisposeLicenseExpiredDialog();
        }

        /// <summary>
        /// Cancelling the privacy popup only tears it down.
        /// </summary>
        private void PrivacyDialogCancelled()
        {
            DisposePrivacyDialog();
        }

        /// <summary>
        /// Cancelling the release notes popup only tears it down.
        /// </summary>
        private void ReleaseNotesDialogCancelled()
        {
            DisposeReleaseNotesDialog();
        }

        /// <summary>
        /// Cancelling the terms popup only tears it down.
        /// </summary>
        private void TermsDialogCancelled()
        {
            DisposeTermsDialog();
        }
    }
}
