/*
 * Hosts the app's master-detail shell, with the main menu as the master and a navigation page as
 * the detail that starts on the About screen. Each time the page appears it runs a fixed sequence:
 * initialise the local database, send the user to sign-in if none is stored, record usage, check
 * the license, load system counts into the menu, then prompt for a missing profile photo and for
 * missing aircraft. License handling chains popup dialogs through their completion events, and
 * each handler unsubscribes and disposes its dialog before acting. Photo capture reports problems
 * as a message string, and an empty string means there is nothing to show.
 */
namespace GarveRen
{
	using Plugin.Media;
	using Plugin.Media.Abstractions;
	using Plugin.Permissions;
	using Plugin.Permissions.Abstractions;
	using System;
	using Alvoro.Constants;
	using Alvoro.Enumerations;
	using Alvoro.Helpers;
	using Alvoro.Interfaces;
	using Alvoro.Models;
	using GarveRen.Screens;
	using GarveRen.Screens.Dialogs;
	using Rg.Plugins.Popup.Extensions;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

    /// <summary>
    /// The page owns the menu and up to three license dialogs; each dialog field is null whenever
    /// no dialog of that kind is live, which the Dispose helpers rely on.
    /// </summary>
    public class RootPage : MasterDetailPage, IDisposable
	{
        /// <summary>
        /// Compared with the result of DatabaseManager.CheckLicense; any value other than these two
        /// is handled as an expired license.
        /// </summary>
        const short ValidLicense = 0;
        const short LicenseAboutToExpire = 2;
        /// <summary>
        /// Size handed to LoadAndResizePhoto when shrinking the picked or taken picture.
        /// </summary>
        const int UserPhotoSize = 75;
        /// <summary>
        /// Name used both to load the saved photo into the menu and to queue it for offline sync,
        /// so the two must stay the same.
        /// </summary>
        const string UserPhotoFilename = "user.png";

        readonly IIocContainer _iocContainer;
        /// <summary>
        /// Makes CheckLicenseOnServer return at once while an earlier call is still awaiting the
        /// server.
        /// </summary>
        bool _isBusyChecking;
        LicenseExpiredDialog _licenseExpiredDialog;
        MainMenu _mainMenu;
        SendingLicenseInstructionsDialog _sendingLicenseInstructionsDialog;
        ValidateLicenseDialog _validateLicenseDialog;

        public RootPage(IIocContainer iocContainer)
        {
            _iocContainer = iocContainer;
            _mainMenu = new MainMenu(this, _iocContainer);
            Master = _mainMenu;
            Detail = new NavigationPage(new About(_iocContainer));
            // The menu starts open, and every open or close raises PresentedPageChanged, which
            // reloads the menu's view model.
            IsPresented = true;
            IsPresentedChanged += PresentedPageChanged;
        }

        /// <summary>
        /// Each helper checks its field for null first, so Dispose works when no dialog was ever
        /// opened and when called more than once.
        /// </summary>
        public void Dispose()
        {
            DisposeLicenseExpiredDialog();
            DisposeSendingLicenseInstructionsDialog();
            DisposeValidateLicenseDialog();
            _mainMenu?.Dispose();
            _mainMenu = null;
        }

        /// <summary>
        /// Returns an error message for the caller to display, or an empty string when the photo
        /// was saved or when nothing should be reported, such as a dismissed picker, no signed-in
        /// user or an empty image. Both branches resize to UserPhotoSize and dispose the media
        /// file, then share the save path. Exceptions thrown outside the final try, for example by
        /// the camera permission check, leave this method instead of becoming a message.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetPhotoAsync(PhotoEnumerations.PhotoSource photoSource)
        {
            // Initialize is awaited first so the support and availability flags read below are
            // set.
            await CrossMedia.Current.Initialize();
            byte[] photo;
            
            if (photoSource == PhotoEnumerations.PhotoSource.Gallery)
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    return "Gallery not available";
                }

                // Confirm we have permission
                if (!await HasPermissionForGallery())
                {
                    return "Permission denied - Unable to access photo gallery";
                }

                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                {
                    CompressionQuality = 100,
                    PhotoSize = PhotoSize.Full
                });
                // A null file means the user backed out of the picker, which is treated as no
                // error.
                if (file == null)
                    return "";

                photo = _iocContainer.PhotoManager.LoadAndResizePhoto(file.Path, UserPhotoSize);
                file.Dispose();
            }
            else
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    return "No camera available";
                }

                // Confirm we have permission
                if (!await HasPermissionForCamera())
                {
                    return "Permission denied - Unable to access camera";
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    CompressionQuality = 100,
                    PhotoSize = PhotoSize.Full
                });
                if (file == null)
                    return "";

                photo = _iocContainer.PhotoManager.LoadAndResizePhoto(file.Path, UserPhotoSize);
                file.Dispose();
            }

            // The user is looked up after resizing, so with no signed-in user the resized photo is
            // discarded and an empty string is returned.
            var loginUser = _iocContainer.DatabaseManager.CurrentUser();

            if (loginUser == null)
            {
                return "";
            }

            // Create file on device and save
            try
            {
                if (photo.Length == 0)
                {
                    return "";
                }

                // The limit is applied to the resized bytes, not to the original file.
                if (photo.Length > ClientConstants.MaxPhotoSizeInBytes)
                {
                    return "Photo is too large - choose / take another photo.";
                }

                // One new GUID ties together the file on the device, the user's PhotoGuid, the
                // menu picture and the sync queue entry; the file is written before the user
                // record is changed to point at it.
                var guid = System.Guid.NewGuid().ToString();
                _iocContainer.PhotoManager.SavePhotoToDevice(photo, guid);

                loginUser.PhotoGuid = guid;
                await _iocContainer.AlvoroMobileClient.SaveAsync(loginUser);
                _mainMenu.MainMenuViewModel.Picture = _iocContainer.PhotoSyncManager.LoadPictureFromDevice(guid, UserPhotoFilename);

                // Finally, update our offline sync cache so the photo gets sync-ed.
                _iocContainer.AlvoroMobileClient.InsertPhotoModification(guid, UserPhotoFilename);
                return "";
            }
            catch
            {
                return "Unknown error";
            }
        }

        /// <summary>
        /// Asks the user only when the permission is not already granted, and returns true only if
        /// the request result for Camera is Granted.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> HasPermissionForCamera()
        {
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            if (cameraStatus == PermissionStatus.Granted)
            {
                return true;
            }

            var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
            cameraStatus = results[Permission.Camera];
            return cameraStatus == PermissionStatus.Granted;
        }

        /// <summary>
        /// Same check-then-request pattern for storage, but any exception becomes false, which
        /// GetPhotoAsync reports as permission denied.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> HasPermissionForGallery()
        {
           
            try
            {
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (storageStatus == PermissionStatus.Granted)
                {
                    return true;
                }

                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                storageStatus = results[Permission.Storage];
                return storageStatus == PermissionStatus.Granted;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs on every appearance, so all these checks repeat whenever the page comes back into
        /// view. The database must be initialised before CurrentUser is read.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await _iocContainer.DatabaseManager.Initialise();

            if (_iocContainer.DatabaseManager.CurrentUser() == null)
            {
                _iocContainer.ToastManager.ShortAlert("You need to sign-in again");
                await App.Login();
                return;
            }
            
            // The steps are awaited one after another; a failure in an earlier step stops the
            // later ones for this appearance.
            await UpdateLastUsage();

            await CheckLicense();

            await FetchSystemStatusFromServer();

            // Ensure profile photo
            if (!await CheckProfilePhoto())
                return;

            // Check for aircraft
            await CheckAircraft();

            var wxManager = _iocContainer.WeatherManager;
        }

        /// <summary>
        /// Always returns true, so the platform never handles back itself and the app closes only
        /// through the confirmation below.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Pages pushed on the detail navigation stack are popped before any exit prompt.
            if (Detail is NavigationPage detailNavigation && detailNavigation.Navigation.NavigationStack.Count > 1)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await detailNavigation.PopAsync();
                });
                return true;
            }

            // Are there any pages? - if not, we are at root page, so confirm exit...
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count == 0)
            {
                // The alert runs after this method has already returned; stopping GPS before
                // closing ends location listening on exit.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await DisplayAlert("Confirmation","Are you sure you would like to close the app?","Yes","No");
                    if (result)
                    {
                        _iocContainer.GpsManager.StopListening();
                        _iocContainer.ApplicationManager.CloseApplication();
                    }
                });
            }

            return true;
        }

        /// <summary>
        /// Returns false only when it has replaced Detail with the aircraft browser. For example,
        /// with an empty aircraft list and a Yes answer, Detail becomes AircraftBrowse and the menu
        /// closes; with any aircraft stored or a No answer it returns true without changing
        /// anything.
        /// </summary>
        async System.Threading.Tasks.Task<bool> CheckAircraft()
        {
            if (_iocContainer.DatabaseManager.FetchAircraftList().Count > 0)
            {
                return true;
            }

            var dialogResult = await DisplayAlert("Confirmation", "You have no " + _iocContainer.AppContextManager.AircraftPluralText().ToLowerInvariant() + " defined - would you like to define one now?", "Yes", "No");

            if (!dialogResult)
            {
                return true;
            }

            Detail = new NavigationPage(new AircraftBrowse(_iocContainer, true));
            IsPresented = false;
            return false;
        }

        /// <summary>
        /// Skips users with no Description. When online it first refreshes the expiry from the
        /// server, then reads the local result: 0 does nothing, 2 offers renewal instructions, and
        /// anything else opens the validation popup if online. Offline, it shows an alert and then
        /// calls itself again, checking connectivity once more each time.
        /// </summary>
        async System.Threading.Tasks.Task CheckLicense()
        {
            var loginUser = _iocContainer.DatabaseManager.CurrentUser();
            if (loginUser == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(loginUser.Description))
            {
                return;
            }

            // Check for connectivity
            if (_iocContainer.NetworkManager.NetworkAvailability())
            {
                await CheckLicenseOnServer();
            }

            var licenseInfo = _iocContainer.DatabaseManager.CheckLicense();
            switch(licenseInfo)
            {
                case ValidLicense:
                    break;
                case LicenseAboutToExpire:
                    // Answering No leaves the license as it is until the next check.
                    var dialogResult = await DisplayAlert("License", "Your license will expire within the next 7 days. Would you like to renew your license now?", "Yes", "No");
                    if (!dialogResult) return;

                    // Ensure that network available, so that we can send license reissue request
                    if (!_iocContainer.NetworkManager.NetworkAvailability()) 
                    {
                        await DisplayAlert("No connectivity", "Your device is offline - we are unable to send you instructions on how to renew your license. Ensure your Wifi / Data capability is switched on and try again.", "OK");
                        return;
                    }

                    // Kept in a field so DisposeSendingLicenseInstructionsDialog can detach the
                    // Completed handler later.
                    _sendingLicenseInstructionsDialog = new SendingLicenseInstructionsDialog(_iocContainer.DatabaseManager, App.UserEmail);
                    _sendingLicenseInstructionsDialog.Completed += SendingLicenseInstructionsCompletedFromDialog;

                    // The popup is pushed through the main-thread dispatcher, and CheckLicense
                    // returns without waiting for it; the outcome arrives through the Completed
                    // handler.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PushPopupAsync(_sendingLicenseInstructionsDialog);
                    });
                    break;
                default:
                    // If we have connectivity, ping the cloud DB to see if license has been updated since.
                    if (_iocContainer.NetworkManager.NetworkAvailability())
                    {
                        // Once validation finishes, ValidateLicenseCompletedFromDialog reads the
                        // license again and may chain on to the expired-license dialog.
                        _validateLicenseDialog = new ValidateLicenseDialog(_iocContainer.AlvoroMobileClient);
                        _validateLicenseDialog.Completed += ValidateLicenseCompletedFromDialog;

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PushPopupAsync(_validateLicenseDialog);
                        });
                    }
                    else
                    {
                        await DisplayAlert("LICENSE EXPIRED - No Connectivity", "Your license appears to have expired, and we are not able to validate your license against the cloud - your device is offline. Ensure your Wifi / Data capability is switched on and try again.", "OK");
                        await CheckLicense();
                    }

                    break;
            }
        }

        /// <summary>
        /// A failed expiry fetch is reported in an alert instead of being thrown, so CheckLicense
        /// goes on to use whatever expiry is stored locally. The finally block clears the busy flag
        /// even if the alert throws.
        /// </summary>
        async System.Threading.Tasks.Task CheckLicenseOnServer()
        {
            if (_isBusyChecking)
            {
                return;
            }

            try
            {
                _isBusyChecking = true;

                try
                {
                    await _iocContainer.AlvoroMobileClient.FetchLatestLicenseExpiryFromServer();
                }
                catch (Exception)
                {
                    await DisplayAlert("License Validation", "There was a problem validating your license. Please ensure your device's WiFi / data capability is switched on and try again.", "OK");
                }

                _isBusyChecking = false;
            }
            finally
            {
                _isBusyChecking = false;
            }
        }

        /// <summary>
        /// Returns true when the photo flow was not started: no user, a photo already set, or the
        /// user declined. Returns false after a camera or gallery attempt, whether or not it
        /// succeeded, which makes OnAppearing skip the aircraft check.
        /// </summary>
        async System.Threading.Tasks.Task<bool> CheckProfilePhoto()
        {
            var loginUser = _iocContainer.DatabaseManager.CurrentUser();

            if (loginUser == null)
            {
                return true;
            }

            if (string.IsNullOrEmpty(loginUser.PhotoGuid))
            {
                var dialogResult = await DisplayAlert("Confirmation", "You have not set a photo for yourself - would you like to set one now?", "Yes", "No");
                if (dialogResult)
                {
                    // Camera is the accept button, so true selects the camera and false the
                    // gallery.
                    dialogResult = await DisplayAlert("Photo Source", "Camera or gallery?", "Camera", "Gallery");

                    await System.Threading.Tasks.Task.Delay(500);

                    if (dialogResult)
                    {
                        await GetPhoto(PhotoEnumerations.PhotoSource.Camera);
                    }
                    else
                    {
                        await GetPhoto(PhotoEnumerations.PhotoSource.Gallery);
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Handlers are removed before disposal so the page holds no subscriptions on a dialog it
        /// no longer tracks.
        /// </summary>
        void DisposeLicenseExpiredDialog()
        {
            if (_licenseExpiredDialog != null)
            {
                _licenseExpiredDialog.Selected -= LicenseExpiredSelectedFromDialog;
                _licenseExpiredDialog.NotNow -= LicenseExpiredNotNowSelectedFromDialog;
                _licenseExpiredDialog.Dispose();
                _licenseExpiredDialog = null;
            }
        }

        void DisposeSendingLicenseInstructionsDialog()
        {
            if (_sendingLicenseInstructionsDialog == null) return;

            _sendingLicenseInstructionsDialog.Completed -= SendingLicenseInstructionsCompletedFromDialog;
            _sendingLicenseInstructionsDialog?.Dispose();
            _sendingLicenseInstructionsDialog = null;
        }

        void DisposeValidateLicenseDialog()
        {
            if (_validateLicenseDialog == null) return;

            _validateLicenseDialog.Completed -= ValidateLicenseCompletedFromDialog;
            _validateLicenseDialog?.Dispose();
            _validateLicenseDialog = null;
        }

        /// <summary>
        /// The three counts are read only after the cloud fetch completes and are combined into one
        /// description string for the menu.
        /// </summary>
        async System.Threading.Tasks.Task FetchSystemStatusFromServer()
        {
            await _iocContainer.AlvoroMobileClient.FetchSystemStatusFromCloud();
            _mainMenu.MainMenuViewModel.PilotCount = SystemStatusHelper.StatusCountDescription(_iocContainer.AlvoroMobileClient.GetPilotCount(),
                                                                                              _iocContainer.AlvoroMobileClient.GetAircraftCount(),
                                                                                              _iocContainer.AlvoroMobileClient.GetAircraftFlightCount());
        }

        /// <summary>
        /// Only a non-empty message is shown, so a dismissed picker or a successful save shows no
        /// alert.
        /// </summary>
        async System.Threading.Tasks.Task GetPhoto(PhotoEnumerations.PhotoSource photoSource)
        {
            var getPhotoResult = await GetPhotoAsync(photoSource);
            if (!string.IsNullOrEmpty(getPhotoResult))
            {
                await DisplayAlert("Error", getPhotoResult, "OK");
            }
        }
        
        async System.Threading.Tasks.Task UpdateLastUsage()
        {
            await _iocContainer.DatabaseManager.UpdateLastUsage();
        }

        // ## Event Methods ##

        async void LicenseExpiredSelectedFromDialog()
        {
            // The dialog is disposed before CheckLicense runs again, because that call may store a
            // new dialog in one of the dialog fields.
            DisposeLicenseExpiredDialog();

            // STEP 1: Check license status
            await CheckLicense();
        }

        void PresentedPageChanged(object sender, EventArgs e)
        {
            // Refreshes menu data each time the menu is shown or hidden.
            _mainMenu.MainMenuViewModel.Load();
        }

        async void SendingLicenseInstructionsCompletedFromDialog()
        {
            // The sending dialog is released before the confirmation so its field is free if
            // another license check runs.
            DisposeSendingLicenseInstructionsDialog();
            await DisplayAlert("License Instructions", "A message was sent to '" + App.UserEmail.Trim() + "' describing how to renew your license. Or, you can sign-in to www.licensing-portal.example to renew your license.", "OK");
        }

        void ValidateLicenseCompletedFromDialog()
        {
            DisposeValidateLicenseDialog();

            // Reads the local license again after validation; any result other than ValidLicense,
            // including the about-to-expire value 2, opens the expired-license dialog.
            var licenseInfo = _iocContainer.DatabaseManager.CheckLicense();
            if (licenseInfo == ValidLicense) return;

            _licenseExpiredDialog = new LicenseExpiredDialog(_iocContainer);
            _licenseExpiredDialog.Selected += LicenseExpiredSelectedFromDialog;
            _licenseExpiredDialog.NotNow += LicenseExpiredNotNowSelectedFromDialog;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_licenseExpiredDialog);
            });
        }

        void LicenseExpiredNotNowSelectedFromDialog()
        {
            // Only closes the dialog; the license is checked again the next time the page appears.
            DisposeLicenseExpiredDialog();
        }
    }
}
