/*
 * Shows sync progress and decides where the user lands next. The constructor goes straight to
 * RootPage when it is asked to sync only if operations are pending and none are. Otherwise it
 * starts Synchronise, which pushes the pending changes or, when the queue is empty, destroys the
 * local database and rebuilds it from the cloud. Progress arrives as comma-separated strings
 * through MessageManager subscriptions, which are held only while the page is visible. After the
 * sync, a missing user record sends the user to Login; otherwise the profile is checked and
 * RootPage replaces this page.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.MobileService;
using Alvoro.Helpers;
using Alvoro.Enumerations;

namespace GarveRen.Screens
{
    public partial class SynchroniseStatus
    {
        /// <summary>
        /// Passed on to every AlvoroMobileClient.SyncWithCloud call made here.
        /// </summary>
        private readonly bool _includePhotos;
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// When true, a successful sync hides the progress controls and shows a completion alert
        /// before the page is left.
        /// </summary>
        private readonly bool _notificationWhenComplete;

        public SynchroniseStatus(IIocContainer iocContainer, bool includePhotos, bool notificationWhenComplete, bool onlyIfPendingOperations)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            _includePhotos = includePhotos;
            _notificationWhenComplete = notificationWhenComplete;

            if (onlyIfPendingOperations)
            {
                if (_iocContainer.DatabaseManager.FetchClientService().SyncContext.PendingOperations > 0)
                {
                    // Synchronise is async void, so the constructor returns once it reaches its
                    // first await. Later steps, including the final page swap, run after
                    // construction.
                    Synchronise();
                }
                else
                {
                    var rootPage = new RootPage(_iocContainer);
                    Application.Current.MainPage = rootPage;
                }
            }
            else
            {
                Synchronise();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscriptions exist only between OnAppearing and OnDisappearing, so progress
            // messages sent while the page is not shown are not handled here. Each handler ignores
            // its first argument and parses the second.
            _iocContainer.MessageManager.Subscribe<string>("HardSynchronise", "HardSynchronise", SynchroniseProgress);
            _iocContainer.MessageManager.Subscribe<string>("StartSubProgress", "StartSubProgress", StartSubProgress);
            _iocContainer.MessageManager.Subscribe<string>("StopSubProgress", "StopSubProgress", StopSubProgress);
            _iocContainer.MessageManager.Subscribe<string>("SubProgressProgress", "SubProgressProgress", SubProgressProgress);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _iocContainer.MessageManager.Unsubscribe<string>("HardSynchronise", "HardSynchronise");
            _iocContainer.MessageManager.Unsubscribe<string>("StartSubProgress", "StartSubProgress");
            _iocContainer.MessageManager.Unsubscribe<string>("StopSubProgress", "StopSubProgress");
            _iocContainer.MessageManager.Unsubscribe<string>("SubProgressProgress", "SubProgressProgress");
        }

        private void ClearLocalPhotoCache()
        {
            _iocContainer.PhotoManager.ClearLocalPhotoCache();
        }

        private async Task<EngagementEnumerations.EngageResult> DestroyAndReSyncLocalDatabase()
        {
            try
            {
                // Synching is turned off through LockManager for the whole rebuild. The finally
                // block turns it back on even if the deletion, the initialisation or the sync
                // throws.
                _iocContainer.LockManager.SetSynchingIsAllowed(false);

                // The signed-in user is captured before the database is destroyed and assigned to
                // the new client, so the rebuilt client keeps the same user object and its token.
                var user = _iocContainer.DatabaseManager.FetchClientService().CurrentUser;

                var fileManager = DependencyService.Get<IFileManager>();
                fileManager.DestroyLocalDatabase();

                _iocContainer.DatabaseManager.SetClientService(new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Alvoro.Constants.ClientConstants.ServerUrl)
                {
                    CurrentUser = user
                }
                );
                _iocContainer.DatabaseManager.SetIsInitialised(false);
                await _iocContainer.DatabaseManager.Initialise();
                var syncResult = await _iocContainer.AlvoroMobileClient.SyncWithCloud(_includePhotos, false, true);
                // On NoConnectivity, TimeOut or Error the user sees the alert from
                // ProcessSyncResult and then the sign-in-again alert in Synchronise.
                await ProcessSyncResult(syncResult);
                return syncResult;
            }
            finally
            {
                _iocContainer.LockManager.SetSynchingIsAllowed(true);
            }
        }

        private async Task EnsureUserProfileConfiguredCorrectly()
        {
            var currentUser = _iocContainer.DatabaseManager.CurrentUser();
            // With no local user record, one is created from App.UserEmail, inserted and pushed by
            // a LoginUser-only sync that uses the photo save and load callbacks. The profile
            // prompt then appears unless both Description and Email are non-empty after that sync.
            if (currentUser == null)
            {
                var loginUser = new LoginUser
                {
                    Email = App.UserEmail
                };
                _iocContainer.DatabaseManager.SetLoginUser(loginUser);
                await _iocContainer.AlvoroMobileClient.InsertAsync(loginUser, true);
                await _iocContainer.ClientSyncManager.SyncWithCloud(
                    typeof(LoginUser),
                    false,
                    false,
                    _iocContainer.AlvoroMobileClient.SaveLoginUserPhotosToCloud,
                    _iocContainer.AlvoroMobileClient.LoadLoginUserPhotoFromCloud
                    );
                if (!string.IsNullOrEmpty(loginUser.Description) && !string.IsNullOrEmpty(loginUser.Email))
                    return;
                await DisplayAlert("Information", "Please complete your profile - your contact number and email address are required.", "OK");
                return;
            }

            // An empty Email is filled from App.UserEmail on the object only; this method does not
            // insert or sync it. The prompt appears when Description is empty or Email is still
            // empty.
            if (string.IsNullOrEmpty(currentUser.Email)) currentUser.Email = App.UserEmail;
            if (string.IsNullOrEmpty(currentUser.Description) || string.IsNullOrEmpty(currentUser.Email))
            {
                await DisplayAlert("Information", "Please complete your profile - your contact number and email address are required.", "OK");
            }
        }

        private async Task ProcessSyncResult(EngagementEnumerations.EngageResult syncResult)
        {
            // Successful and NothingPerformed are silent, NoConnectivity gets its own alert and
            // TimeOut and Error share one, and any other result does nothing. None of these stops
            // the caller.
            switch (syncResult)
            {
                case (EngagementEnumerations.EngageResult.Successful):
                    return;

                case (EngagementEnumerations.EngageResult.NothingPerformed):
                    return;

                case (EngagementEnumerations.EngageResult.NoConnectivity):
                    await DisplayAlert("Sync Error", "No online connectivity. Synchronisation was aborted.", "OK");
                    return;

                case (EngagementEnumerations.EngageResult.TimeOut):
                case (EngagementEnumerations.EngageResult.Error):
                    await DisplayAlert("Sync Error", "There was a problem synchronising to the cloud - please try again. If the problem persists, try signing out and back in again.", "OK");
                    break;
            }
        }

        private void StartSubProgress(string arg1, string arg2)
        {
            SubProgressStatus.IsVisible = true;
        }

        private void StopSubProgress(string arg1, string arg2)
        {
            SubProgressStatus.IsVisible = false;
        }

        private async void SubProgressProgress(string arg1, string arg2)
        {
            // arg2 is "current,total" as two integers; "3,10" gives 0.3, animated over 1000 ms.
            // The order is the reverse of SynchroniseProgress.
            var arguments = arg2.Split(',');
            float currentOperation = Convert.ToInt32(arguments[0], CultureInfo.InvariantCulture);
            float totalOperations = Convert.ToInt32(arguments[1], CultureInfo.InvariantCulture);
            var percentage = currentOperation / totalOperations;
            await SubProgressStatus.ProgressTo(percentage, 1000, Easing.Linear);
        }

        private async void Synchronise()
        {
            EngagementEnumerations.EngageResult syncResult;
            // Pending local operations lead to a normal sync only. An empty queue triggers a full
            // destroy-and-rebuild, and a failed rebuild returns to Login at once. A failed normal
            // sync still goes on to the checks below.
            if (_iocContainer.DatabaseManager.FetchClientService().SyncContext.PendingOperations > 0)
            {
                syncResult = await _iocContainer.AlvoroMobileClient.SyncWithCloud(_includePhotos, false, true);
                await ProcessSyncResult(syncResult);
            }
            else
            {
                syncResult = await DestroyAndReSyncLocalDatabase();
                if (syncResult != EngagementEnumerations.EngageResult.Successful)
                {
                    await DisplayAlert("Error", "There was a problem synchronising with the cloud - you need to sign in again", "OK");
                    Application.Current.MainPage = new Login(_iocContainer);
                    return;
                }
            }

            // The photo cache is cleared after either path, whatever the result.
            ClearLocalPhotoCache();

            if (syncResult == EngagementEnumerations.EngageResult.Successful)
            {
                if (_notificationWhenComplete)
                {
                    ProgressStatus.IsVisible = false;
                    SubProgressStatus.IsVisible = false;
                    OverAllProgressDescription.IsVisible = false;
                    SynchDescription.IsVisible = false;
                    BusyIndicator.IsVisible = false;
                    await DisplayAlert("Complete", "Synchronisation successful.", "OK");
                }
            }

            // Hidden on every path that reaches this point, before the user check and any alerts
            // it shows.
            SynchroniseLayout.IsVisible = false;

            // If the sync left no local user record, the user is sent to Login instead of
            // RootPage.
            if (_iocContainer.DatabaseManager.CurrentUser() == null)
            {
                await DisplayAlert("Error", "There was a problem synchronising with the cloud - you need to sign in again", "OK");
                Application.Current.MainPage = new Login(_iocContainer);
                return;
            }
            await EnsureUserProfileConfiguredCorrectly();
            Application.Current.MainPage = new RootPage(_iocContainer);
        }

        private async void SynchroniseProgress(string arg1, string arg2)
        {
            // arg2 is "operation,total,current": "Uploading,8,2" sets the label to Uploading and
            // moves the bar to 0.25 over 1000 ms.
            var arguments = arg2.Split(',');
            var operation = arguments[0];
            float totalOperations = Convert.ToInt32(arguments[1], CultureInfo.InvariantCulture);
            float currentOperation = Convert.ToInt32(arguments[2], CultureInfo.InvariantCulture);
            var percentage = currentOperation / totalOperations;
            OverAllProgressDescription.Text = operation;
            await ProgressStatus.ProgressTo(percentage, 1000, Easing.Linear);
        }
    }
}
