using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.Core;
using Alvoro.Models;
using Alvoro.ViewModels;
using GarveRen.Host;
using GarveRen.Screens;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The account rules: the profile is checked before it is stored, and sign-up refuses a bad name or e-mail, through
    /// the view models as their pages call them, on the app's own container and local store.
    /// </summary>
    [Collection("Cloud service")]
    public class AccountViewModelTests : IDisposable
    {
        private const string Email = "pilot@example.com";
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "garveren-account-" + Guid.NewGuid().ToString("N"));
        private HostPlatform _platform;

        public AccountViewModelTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_folder, "device"));
            Environment.SetEnvironmentVariable("GARVEREN_SERVICE_DIR", Path.Combine(_folder, "service"));
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Theory]
        [InlineData("", "021 555 0100", "Description may not be empty")]
        [InlineData("021 555 0100", "021+555", "ContactNumber Contains invalid characters")]
        [InlineData("02", "021.555", "Description Not long enough|ContactNumber Contains invalid characters")]
        public void ProfileThatFailsValidationIsNotSavedAndSaysWhy(string description, string contactNumber, string errors)
        {
            var ioc = SignedIn();
            var model = new EditUserProfileViewModel(ioc, Email);
            model.Model.Description = description;
            model.Model.ContactNumber = contactNumber;
            var pending = ioc.DatabaseManager.PendingOperations();

            var validation = new Notification();
            Run(model.Validate(validation));
            var saved = Run(model.Save());

            var expected = errors.Replace("|", Environment.NewLine);
            Assert.Equal(expected, validation.ToString());
            Assert.Equal(expected, saved.ToString());
            Assert.Equal(pending, ioc.DatabaseManager.PendingOperations());
            Assert.Null(StoredUser(ioc).ContactNumber);
        }

        [Fact]
        public void ValidProfileIsSavedToTheLocalStoreAndQueuedForSync()
        {
            var ioc = SignedIn();
            var model = new EditUserProfileViewModel(ioc, Email);
            model.Model.Description = "+27 21 555 0100";
            model.TogglePrivacy();
            var pending = ioc.DatabaseManager.PendingOperations();

            var validation = new Notification();
            Run(model.Validate(validation));
            var saved = Run(model.Save());

            Assert.True(validation.IsValid());
            Assert.True(saved.IsValid());
            var stored = StoredUser(ioc);
            Assert.Equal("+27 21 555 0100", stored.Description);
            Assert.False(stored.ExposePrivateInformation);
            Assert.Equal(pending + 1, ioc.DatabaseManager.PendingOperations());
        }

        [Theory]
        [InlineData("", "", "[ERROR] Invalid username")]
        [InlineData("Jane", "jane@example.com", "[ERROR] Username must contain first and last names - do not use a pseudonym")]
        [InlineData(" Jane Pilot ", "jane.example.com", "[ERROR] Invalid email address")]
        public void SignUpRefusesABadNameOrEmail(string userName, string email, string error)
        {
            _platform = HostPlatform.Start(TextWriter.Null);
            var app = _platform.StartApp();
            var signUp = new SignUp(app.IocContainer);
            app.MainPage = signUp;
            _platform.Pump();

            // The user types into the name, e-mail and both password fields, and leaves empty ones untouched.
            var typed = new[] { userName, email, "secret", "secret" };
            foreach (var (entry, text) in signUp.Descendants().OfType<Entry>().Zip(typed).Where(field => field.Second != ""))
            {
                entry.Text = text;
            }
            signUp.Descendants().OfType<Button>().Single(button => button.Text == "SIGN UP").SendClicked();

            Assert.True(_platform.RunUntil(() => _platform.OpenAlerts.Count > 0, Wait));
            Assert.Equal("Error", _platform.OpenAlerts[0].Title);
            Assert.Equal(error, _platform.OpenAlerts[0].Message);
            _platform.Answer(true);
            _platform.Pump();
            Assert.Same(signUp, app.MainPage);
        }

        private IIocContainer SignedIn()
        {
            _platform = HostPlatform.Start(TextWriter.Null);
            var ioc = _platform.StartApp().IocContainer;
            Run(ioc.DatabaseManager.Initialise());
            Run(ioc.AlvoroMobileClient.InsertAsync(new LoginUser { Id = Email, Email = Email }));
            App.UserEmail = Email;
            return ioc;
        }

        /// <summary>
        /// The user's row as the local store holds it, read afresh.
        /// </summary>
        private LoginUser StoredUser(IIocContainer ioc)
        {
            return Run(ioc.DatabaseManager.FetchClientService().GetSyncTable<LoginUser>().ToCollectionAsync()).Single();
        }

        /// <summary>
        /// Pumps the main thread, where the app's awaits continue, until the task is done.
        /// </summary>
        private T Run<T>(Task<T> task)
        {
            Run((Task)task);
            return task.Result;
        }

        private void Run(Task task)
        {
            Assert.True(_platform.RunUntil(() => task.IsCompleted, Wait));
            task.GetAwaiter().GetResult();
        }
    }
}
