using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Enumerations;
using Alvoro.MessagingConstants;
using Alvoro.Models;
using GarveRen.Host;
using GarveRen.Screens;
using Microsoft.WindowsAzure.MobileServices;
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
    public class StartTests
    {
        private const string Email = "pilot@example.com";
        private const string Password = "secret";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "garveren-start-" + Guid.NewGuid().ToString("N"));
        private HostPlatform _platform;

        public StartTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_folder, "device"));
            Environment.SetEnvironmentVariable("GARVEREN_SERVICE_DIR", Path.Combine(_folder, "service"));
        }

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
            SignIn();

            var app = Start();

            RunUntil(() => app.IocContainer.DatabaseManager.CurrentUser() != null);
            Assert.IsType<RootPage>(app.MainPage);
            Assert.DoesNotContain("Page: Login", _platform.Shown);
            Assert.Equal(Email, App.UserEmail);
            Assert.Equal(Email, app.IocContainer.DatabaseManager.CurrentUser().Email);
        }

        [Fact]
        public void SignOutBringsLoginBackAndARestartShowsLoginAgain()
        {
            var app = SignIn();

            Await(App.Login());

            Assert.IsType<Login>(app.MainPage);
            Assert.Null(App.UserEmail);
            Assert.IsType<Login>(Start().MainPage);
        }

        [Theory]
        [InlineData(180, true)]
        [InlineData(-30, false)]
        public void AircraftSavedLocallyReachesTheServiceThroughTheBackgroundPushOnlyWithAValidLicence(int licenceDaysLeft, bool reachesService)
        {
            var ioc = SignIn().IocContainer;
            var user = ioc.DatabaseManager.CurrentUser();
            user.SubscriptionExpiresOn = DateTime.Now.AddDays(licenceDaysLeft);
            Assert.Equal(EngagementEnumerations.EngageResult.Successful, Await(ioc.AlvoroMobileClient.SaveAsync(user)));

            Assert.Equal(EngagementEnumerations.EngageResult.Successful, Await(ioc.AlvoroMobileClient.InsertAsync(new Aircraft { Description = "Push test drone" })));

            // A push that finishes from here on started after the insert, so it carries the aircraft.
            var pushed = false;
            MessagingCenter.Subscribe<string, string>(this, MessageConstants.Synchronised, (sender, args) => pushed = true);
            var pushedInTime = _platform.RunUntil(() => pushed, TimeSpan.FromSeconds(ClientConstants.BackgroundSyncIntervalSeconds * 2 + 5));
            MessagingCenter.Unsubscribe<string, string>(this, MessageConstants.Synchronised);

            Assert.Equal(reachesService, pushedInTime);
            Assert.Equal(reachesService, ServiceRows("Aircraft").Any(row => (string)row["Description"] == "Push test drone"));
            Assert.Equal(reachesService, ioc.DatabaseManager.PendingOperations() == 0);
        }

        /// <summary>
        /// Starts the app as a new process would: no e-mail in memory, only what the device folder keeps.
        /// </summary>
        private App Start()
        {
            App.UserEmail = null;
            _platform = HostPlatform.Start(TextWriter.Null);
            return _platform.StartApp();
        }

        /// <summary>
        /// Signs in a user the service knows, through the Login page, declining every prompt until RootPage has
        /// finished its first-run questions.
        /// </summary>
        private App SignIn()
        {
            var app = Start();
            var registered = Await(new MobileServiceClient(ClientConstants.ServerUrl).InvokeApiAsync<string>("SignUp/NewUserB", HttpMethod.Get,
                new Dictionary<string, string> { { "email", Email }, { "password", Password }, { "username", "JANE PILOT" } }));
            Assert.NotEqual(ClientConstants.UserAlreadyExists, registered);

            var login = (Login)app.MainPage;
            var entries = login.Descendants().OfType<Entry>().ToList();
            entries.Single(entry => !entry.IsPassword).Text = Email;
            entries.Single(entry => entry.IsPassword).Text = Password;
            login.FindByName<Button>("SignIn").SendClicked();

            RunUntil(() => app.MainPage is RootPage && _platform.Shown.Any(line => line.Contains("defined - would you like to define one now?")));
            return app;
        }

        /// <summary>
        /// Pumps the main thread until the condition holds, answering each alert with its cancel button.
        /// </summary>
        private void RunUntil(Func<bool> condition)
        {
            Assert.True(_platform.RunUntil(() =>
            {
                while (_platform.OpenAlerts.Count > 0)
                {
                    _platform.Answer(false);
                }
                return condition();
            }, TimeSpan.FromSeconds(60)), string.Join(Environment.NewLine, _platform.Shown));
        }

        private void Await(Task task)
        {
            RunUntil(() => task.IsCompleted);
            task.GetAwaiter().GetResult();
        }

        private T Await<T>(Task<T> task)
        {
            RunUntil(() => task.IsCompleted);
            return task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// The rows the service holds in the table, for every user.
        /// </summary>
        private IEnumerable<JObject> ServiceRows(string table)
        {
            var tables = Path.Combine(_folder, "service", "tables");
            if (!Directory.Exists(tables))
                return Enumerable.Empty<JObject>();
            return Directory.GetFiles(tables, table + ".json", SearchOption.AllDirectories)
                .SelectMany(file => JArray.Parse(File.ReadAllText(file)).Cast<JObject>())
                .ToList();
        }
    }
}
