/*
 * Checks the profile and sign-up rules below the page level. EditUserProfileViewModel is driven
 * directly on a signed-in app's container, and its Validate and Save results and the count of
 * pending sync operations are compared. SignUp is set as MainPage, its entries filled and its
 * button clicked, and the error alert it raises is read.
 */
using System;
using System.Linq;
using Alvoro.Core;
using Alvoro.ViewModels;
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
    public class AccountViewModelTests : AppDriver
    {
        /// <summary>
        /// Several failures are joined with "|" in the data and turned into new lines before the
        /// comparison with Notification.ToString().
        /// </summary>
        [Theory]
        [InlineData("", "021 555 0100", "Description may not be empty")]
        [InlineData("021 555 0100", "021+555", "ContactNumber Contains invalid characters")]
        [InlineData("02", "021.555", "Description Not long enough|ContactNumber Contains invalid characters")]
        public void ProfileThatFailsValidationIsNotSavedAndSaysWhy(string description, string contactNumber, string errors)
        {
            var ioc = StartSignedIn();
            var model = new EditUserProfileViewModel(ioc, Email);
            model.Model.Description = description;
            model.Model.ContactNumber = contactNumber;
            // Counted before Save, so an unchanged count proves nothing was queued for sync.
            var pending = ioc.DatabaseManager.PendingOperations();

            var validation = new Notification();
            Run(model.Validate(validation));
            // Save is expected to check again and return the same messages without writing.
            var saved = Run(model.Save());

            var expected = errors.Replace("|", Environment.NewLine);
            Assert.Equal(expected, validation.ToString());
            Assert.Equal(expected, saved.ToString());
            Assert.Equal(pending, ioc.DatabaseManager.PendingOperations());
            Assert.Null(StoredUser().ContactNumber);
        }

        [Fact]
        public void ValidProfileIsSavedToTheLocalStoreAndQueuedForSync()
        {
            var ioc = StartSignedIn();
            var model = new EditUserProfileViewModel(ioc, Email);
            model.Model.Description = "+27 21 555 0100";
            // Flips the privacy flag of the signed-in user, which the stored profile must then
            // show as false.
            model.TogglePrivacy();
            var pending = ioc.DatabaseManager.PendingOperations();

            var validation = new Notification();
            Run(model.Validate(validation));
            var saved = Run(model.Save());

            Assert.True(validation.IsValid());
            Assert.True(saved.IsValid());
            var stored = StoredUser();
            Assert.Equal("+27 21 555 0100", stored.Description);
            Assert.False(stored.ExposePrivateInformation);
            // A valid save queues exactly one operation for sync.
            Assert.Equal(pending + 1, ioc.DatabaseManager.PendingOperations());
        }

        /// <summary>
        /// An empty name, a single name, and a padded full name with an address lacking "@": the
        /// padded name gets past the name checks, so the e-mail is what fails.
        /// </summary>
        [Theory]
        [InlineData("", "", "[ERROR] Invalid username")]
        [InlineData("Jane", "jane@example.com", "[ERROR] Username must contain first and last names - do not use a pseudonym")]
        [InlineData(" Jane Pilot ", "jane.example.com", "[ERROR] Invalid email address")]
        public void SignUpRefusesABadNameOrEmail(string userName, string email, string error)
        {
            var app = Start();
            var signUp = new SignUp(app.IocContainer);
            app.MainPage = signUp;
            _platform.Pump();

            // The user types into the name, e-mail and both password fields, and leaves empty ones untouched.
            var typed = new[] { userName, email, "secret", "secret" };
            // Zip pairs the entries in page order with the typed values; empty values are skipped,
            // so those fields are left as the page set them.
            foreach (var (entry, text) in signUp.Descendants().OfType<Entry>().Zip(typed).Where(field => field.Second != ""))
            {
                entry.Text = text;
            }
            signUp.Descendants().OfType<Button>().Single(button => button.Text == "SIGN UP").SendClicked();

            Assert.True(_platform.RunUntil(() => _platform.OpenAlerts.Count > 0, Wait));
            Assert.Equal("Error", _platform.OpenAlerts[0].Title);
            Assert.Equal(error, _platform.OpenAlerts[0].Message);
            // The alert is answered and the platform pumped before checking that the page stayed
            // on SignUp.
            _platform.Answer(true);
            _platform.Pump();
            Assert.Same(signUp, app.MainPage);
        }
    }
}
