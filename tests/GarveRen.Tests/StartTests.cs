/*
 * Tests the app's start on the host platform. A fresh start shows Login. A signed-in user restarts
 * straight into RootPage. Signing out returns to Login, even after a restart. A locally inserted
 * aircraft reaches the service by the background push only while the licence date lies ahead.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Enumerations;
using Alvoro.MessagingConstants;
using Alvoro.Models;
using GarveRen.Screens;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The start of the app on the host platform: Login on a fresh device, the session kept over a restart until
    /// sign-out, and the background push of local changes. Each test has its own device folder and service folder.
    /// </summary>
    [Collection("Cloud service")]
    public class StartTests : AppDriver
    {
        [Fact]
        public void FreshStartShowsLogin()
        {
            var app = Start();

            Assert.IsType<Login>(app.MainPage);
            Assert.Contains("Page: Login", _platform.Shown);
        }

        [Fact]
        public void RestartAfterSignInGoesToRootPageWithTheUsersEmail()
        {
            RegisterAndSignIn();

            var app = Start();

            // The current user is polled for, not read once, so the page and email checks don't
            // race the restarted app's start-up.
            Until(() => app.IocContainer.DatabaseManager.CurrentUser() != null, true);
            Assert.IsType<RootPage>(app.MainPage);
            Assert.DoesNotContain("Page: Login", _platform.Shown);
            Assert.Equal(Email, App.UserEmail);
            Assert.Equal(Email, app.IocContainer.DatabaseManager.CurrentUser().Email);
        }

        [Fact]
        public void SignOutBringsLoginBackAndARestartShowsLoginAgain()
        {
            var app = RegisterAndSignIn();

            // App.Login() is what signs out here, so the email is cleared.
            Run(App.Login());

            Assert.IsType<Login>(app.MainPage);
            Assert.Null(App.UserEmail);
            Assert.IsType<Login>(Start().MainPage);
        }

        [Theory]
        [InlineData(180, true)]
        [InlineData(-30, false)]
        public void AircraftSavedLocallyReachesTheServiceThroughTheBackgroundPushOnlyWithAValidLicence(int licenceDaysLeft, bool reachesService)
        {
            var ioc = RegisterAndSignIn().IocContainer;
            var user = ioc.DatabaseManager.CurrentUser();
            // The licence date is saved before the insert so the push that follows sees it: 180
            // days ahead counts as valid, 30 days back as lapsed.
            user.SubscriptionExpiresOn = DateTime.Now.AddDays(licenceDaysLeft);
            Assert.Equal(EngagementEnumerations.EngageResult.Successful, Run(ioc.AlvoroMobileClient.SaveAsync(user)));

            Assert.Equal(EngagementEnumerations.EngageResult.Successful, Run(ioc.AlvoroMobileClient.InsertAsync(new Aircraft { Description = "Push test drone" })));

            // A push that finishes from here on started after the insert, so it carries the aircraft.
            var pushed = false;
            MessagingCenter.Subscribe<string, string>(this, MessageConstants.Synchronised, (sender, args) => pushed = true);
            // Waiting two sync intervals plus 5 seconds lets a whole push cycle start after the
            // insert, even if one was already running; an interval of 30 gives 65 seconds.
            var pushedInTime = _platform.RunUntil(() => pushed, TimeSpan.FromSeconds(ClientConstants.BackgroundSyncIntervalSeconds * 2 + 5));
            // MessagingCenter is process-wide, so the handler is removed before the next test.
            MessagingCenter.Unsubscribe<string, string>(this, MessageConstants.Synchronised);

            Assert.Equal(reachesService, pushedInTime);
            Assert.Equal(reachesService, ServiceRows("Aircraft").Any(row => (string)row["Description"] == "Push test drone"));
            // Zero pending operations means the local queue was emptied by the push; with a lapsed
            // licence they stay queued.
            Assert.Equal(reachesService, ioc.DatabaseManager.PendingOperations() == 0);
        }
    }
}
