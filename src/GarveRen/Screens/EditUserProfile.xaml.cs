/*
 * Lets the current user edit their profile on a tabbed page bound to an EditUserProfileViewModel,
 * which does the actual photo, validation, privacy and save work. Button handlers call into that
 * view model and use alerts to show errors and ask the user for choices. Saving runs validation,
 * may stop to offer a profile photo, saves the profile and then syncs LoginUser data and photos
 * with the cloud before reloading. Dispose releases the view model and clears the field, so the
 * handlers expect to run only before disposal.
 */
using System;
using System.Threading.Tasks;
using Alvoro.Core;
using Alvoro.Enumerations;
using Alvoro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alvoro.MobileService;
using Alvoro.Models;
using Alvoro.ViewModels;

namespace GarveRen.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserProfile : TabbedPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;
        private EditUserProfileViewModel _model;
        private readonly RootPage _rootPage;

        public EditUserProfile(RootPage rootPage, IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
            _rootPage = rootPage;

            var user = iocContainer.DatabaseManager.CurrentUser();
            // With no current user, the view model is still created and gets a null id instead of
            // an id.
            _model = user == null ? new EditUserProfileViewModel(_iocContainer, null) : new EditUserProfileViewModel(_iocContainer, user.Id);

            BindingContext = _model;

            Title = "Profile";
        }

        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }

        //This method gets a photo for the user from the camera or the gallery.
        private async Task GetPhoto(PhotoEnumerations.PhotoSource photoSource)
        {
            // The returned string is an error message: null or empty means the photo step
            // succeeded, so only a non-empty message is shown.
            string result = await _model.GetPhotoAsync(photoSource);

            if (!String.IsNullOrEmpty(result))
            {
                await DisplayAlert("Error", result, "OK");
            }
        }

        private async Task<bool> Validate()
        {
            // The view model adds its findings to this Notification, and ToString turns the
            // collected messages into the alert text.
            var validationResult = new Notification();
            await _model.Validate(validationResult);

            if (validationResult.IsValid())
            {
                return true;
            }

            await DisplayAlert("Error", validationResult.ToString(), "OK");
            return false;
        }

        //Toggle for user privacy
        private void Privacy_OnClicked(object sender, EventArgs e)
        {
            _model.TogglePrivacy();
        }

        //Save the user profile
        private async void Save_OnClicked(object sender, EventArgs e)
        {
            if (!await Validate())
                return;

            // When the user accepts the photo offer, a photo is picked and the method returns
            // without saving, so Save must be tapped again; choosing No falls through to the save.
            if (String.IsNullOrEmpty(_model.Model.PhotoGuid))
            {
                bool dialogResult = await DisplayAlert("Confirmation", "You have not set a photo for yourself - would you like to set one now?", "Yes", "No");

                if (dialogResult)
                {
                    // DisplayAlert returns true for the accept button, so true selects Camera and
                    // false selects Gallery.
                    dialogResult = await DisplayAlert("Photo Source", "Camera or gallery?", "Camera", "Gallery");
                    // Waits half a second after the alert closes before the photo picker is
                    // opened.
                    await Task.Delay(500);

                    if (dialogResult)
                    {
                        await GetPhoto(PhotoEnumerations.PhotoSource.Camera);
                    }

                    else
                    {
                        await GetPhoto(PhotoEnumerations.PhotoSource.Gallery);
                    }

                    return;
                }
            }

            // This save runs first; if its result is invalid, the user sees the messages and the
            // cloud sync never starts.
            Notification result = await _model.Save();
            if (!result.IsValid())
            {
                await DisplayAlert("Error", result.ToString(), "OK");
                return;
            }

            _model.IsBusy = true;

            //save all local changes (including all photos), send to the cloud and update the local profile photos with the ones from the cloud
            try
            {
                // Syncs the LoginUser type and passes one delegate that uploads the user's photos
                // and one that loads the photo back from the cloud.
                await _iocContainer.ClientSyncManager.SyncWithCloud(typeof (LoginUser), false, false, _iocContainer.AlvoroMobileClient.SaveLoginUserPhotosToCloud, _iocContainer.AlvoroMobileClient.LoadLoginUserPhotoFromCloud);
                _model.Load();
            }
            finally
            {
                // The finally block clears IsBusy even if the sync or Load throws, but the toast
                // and IsPresented change below run only when both succeed.
                _model.IsBusy = false;
            }

            _iocContainer.ToastManager.ShortAlert("Profile was saved");
            _rootPage.IsPresented = true;
        }

        //share a screenshot of the current screen
        private void Sharing_OnClicked(object sender, EventArgs e)
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }

        //allow the user to pick a profile photo from the camera or the gallery
        private async void UserPhoto_OnClicked(object sender, EventArgs e)
        {
            bool dialogResult = await DisplayAlert("Photo Source", "Camera or gallery?", "Camera", "Gallery");
            await Task.Delay(500);

            if (dialogResult)
            {
                await GetPhoto(PhotoEnumerations.PhotoSource.Camera);
            }

            else
            {
                await GetPhoto(PhotoEnumerations.PhotoSource.Gallery);
            }
        }
    }
}
