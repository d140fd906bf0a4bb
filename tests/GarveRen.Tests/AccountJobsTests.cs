/*
 * Drives the account, session, sync, licence, photo and information screens end to end through the
 * inherited AppDriver helpers. Each test starts the app, types into the shown page, clicks, taps
 * menu entries and answers alerts in the order the app raises them. It then checks the local
 * database, the rows the cloud service holds and the lines the platform recorded as shown. Console
 * output is redirected for the life of each test instance so that opened links can be read back
 * from _browser, and Dispose restores it. FillSignUp, Menu, TapLabelled and UntilRootPageAsked
 * wrap the navigation the tests repeat.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Managers;
using Alvoro.Models;
using GarveRen.Screens;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The account, session, sync, licence, profile and information jobs, each driven from the start of the app as a user
    /// would: views found on the shown pages, text typed, buttons clicked, menu entries tapped and alerts answered.
    /// </summary>
    [Collection("Cloud service")]
    public class AccountJobsTests : AppDriver
    {
        /// <summary>
        /// Hides the inherited Email with the address the assertions spell out, such as in the
        /// duplicate-user message and the encoded licence link; the constructor passes it to the
        /// base.
        /// </summary>
        private new const string Email = "jane.pilot@example.com";
        /// <summary>
        /// Collects everything written to Console during the test; tests split it into lines and
        /// keep those starting with "OpenBrowser: ".
        /// </summary>
        private readonly StringWriter _browser = new StringWriter();
        /// <summary>
        /// The writer current before the test, kept so Dispose can put it back; otherwise later
        /// tests would keep writing into this instance's buffer.
        /// </summary>
        private readonly TextWriter _console = Console.Out;

        public AccountJobsTests() : base(Email)
        {
            // The browser stand-in prints the addresses it opens.
            Console.SetOut(_browser);
        }

        public override void Dispose()
        {
            // The console is restored before the base teardown runs, so output from that teardown
            // no longer lands in _browser.
            Console.SetOut(_console);
            base.Dispose();
        }

        /// <summary>
        /// Each row pairs the answer to the age-consent question with the expected privacy flag:
        /// yes (under 13) stores ExposePrivateInformation false, no stores it true.
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void SignUpCreatesTheAccountAndOpensRootPageKeepingPrivateTheDetailsOfAChildUnder13(bool under13, bool exposesPrivateInformation)
        {
            Start();
            FillSignUp("Jane Pilot", Password);
            // The three alerts are answered in the order sign-up raises them: age consent, then
            // terms, then disclaimer.
            Alert("Age Consent", under13);
            Alert("Terms & Conditions / Privacy", true);
            Alert("Disclaimer", true);
            Until(() => _app.MainPage is RootPage, true);

            Assert.Equal(Email, App.UserEmail);
            Assert.Equal(Email, _app.IocContainer.DatabaseManager.CurrentUser().Email);
            // The service holds the user name upper-cased, so "Jane Pilot" is checked as "JANE
            // PILOT"; Single also proves exactly one service user exists.
            Assert.Equal("JANE PILOT", (string)ServiceUsers().Single()["UserName"]);
            Assert.Equal(exposesPrivateInformation, _app.IocContainer.DatabaseManager.CurrentUser().ExposePrivateInformation);
        }

        [Theory]
        [InlineData("Jane Pil0t", Password, "Error", "[ERROR] Invalid character in user name")]
        [InlineData("Jane Pilot", "other", "Password Mismatch", "Passwords do not match - please try again.")]
        [InlineData("Jane Pilot", Password, "Error - Duplicate User", "A user with the email address 'jane.pilot@example.com' already exists.")]
        public void SignUpRefusesADigitDifferentPasswordsOrAKnownEmail(string name, string confirmPassword, string title, string message)
        {
            // Only the duplicate case gets past the page's own checks, so only it registers the
            // e-mail beforehand and then meets the consent, terms and disclaimer alerts before the
            // refusal.
            var duplicate = title.Contains("Duplicate");
            if (duplicate)
            {
                Register(Email);
            }
            Start();
            FillSignUp(name, confirmPassword);
            if (duplicate)
            {
                Alert("Age Consent", false);
                Alert("Terms & Conditions / Privacy", true);
                Alert("Disclaimer", true);
            }

            Assert.StartsWith(message, Alert(title, true));
            Assert.IsType<SignUp>(_app.MainPage);
            // A count of 1 in the duplicate case shows the refused sign-up added no second user;
            // the other cases reach neither the service nor Auth/Resend.
            Assert.Equal(duplicate ? 1 : 0, ServiceUsers().Count);
            Assert.Equal(duplicate ? 1 : 0, Records("Auth/Resend").Count);
        }

        [Fact]
        public void SignInTellsWhatIsWrongAndResendsAfterTheThirdWrongPassword()
        {
            Register(Email);
            Start();
            Type(_app.MainPage, "nobody@example.com", Password);
            Click(_app.MainPage, "SIGN IN");
            Assert.Equal("A user with the email address 'nobody@example.com' does not exist.", Alert("Invalid User", true));

            Type(_app.MainPage, Email, "wrong");
            // Before each click the loop checks that no resend has been recorded, so the record
            // found after the loop proves the resend comes with the third wrong password and not
            // sooner.
            for (var attempt = 1; attempt <= 3; attempt++)
            {
                Assert.Empty(Records("Auth/Resend"));
                Click(_app.MainPage, "SIGN IN");
                Assert.StartsWith("The password you entered is invalid.", Alert("Invalid Password", true));
            }
            Assert.Equal(Email, (string)Records("Auth/Resend").Single()["Parameters"]["email"]);

            // The right password still signs in after three failures.
            Type(_app.MainPage, Email, Password);
            Click(_app.MainPage, "SIGN IN");
            Until(() => _app.MainPage is RootPage, true);
        }

        /// <summary>
        /// An empty field raises "No Email" and records nothing; the known address raises "Resent
        /// Credentials" and records one Auth/Resend call.
        /// </summary>
        [Theory]
        [InlineData(Email, "Resent Credentials", 1)]
        [InlineData("", "No Email", 0)]
        public void ResendCredentialsNeedsTheEmail(string email, string title, int recorded)
        {
            Register(Email);
            Start();
            Type(_app.MainPage, email);
            Click(_app.MainPage, "FORGOT PASSWORD");

            Alert(title, true);
            Assert.Equal(recorded, Records("Auth/Resend").Count);
        }

        [Fact]
        public void TermsAndPrivacyOpenFromLoginSignUpAndTheMenuAndCloseWithOkOrBack()
        {
            Start();
            // The same two dialogs are checked on Login and then on SignUp; the SIGN UP click at
            // the end of the first pass is what moves to SignUp.
            foreach (var page in new[] { typeof(Login), typeof(SignUp) })
            {
                Until(() => page.IsInstanceOfType(_app.MainPage));
                foreach (var (button, dialog) in new[] { ("TERMS", "TermsDialog"), ("PRIVACY", "PrivacyDialog") })
                {
                    Click(_app.MainPage, button);
                    Until(() => Top()?.GetType().Name == dialog);
                    // The dialog's last button is clicked as its close; the wait then holds until
                    // Top() returns null.
                    Top().Descendants().OfType<Button>().Last().SendClicked();
                    Until(() => Top() == null);
                }
                Click(_app.MainPage, "SIGN UP");
            }

            // From the menu the same dialogs are closed with the back button instead.
            RegisterAndSignIn();
            foreach (var (entry, dialog) in new[] { ("Terms & Conditions", "TermsDialog"), ("Privacy Statement", "PrivacyDialog") })
            {
                Menu("More...", entry);
                Until(() => Top()?.GetType().Name == dialog);
                Top().SendBackButtonPressed();
                Until(() => Top() == null);
            }
        }

        [Fact]
        public void StartAsASignedInUserShowsTheCommunityCountsAndAsksForAPhotoAndAnAircraft()
        {
            // Two registered users, one aircraft owned by the other user and no flights give "2
            // pilots, 1 aircraft, 0 flights", showing the counts come from the service and not
            // only the signed-in user.
            RegisterAndSignIn();
            Register("other.pilot@example.com");
            ServiceRows("Aircraft", rows => rows.Add(new JObject { ["Id"] = Guid.NewGuid().ToString(), ["Description"] = "Mavic" }), "other.pilot@example.com");

            Start();
            Assert.StartsWith("You have not set a photo", Alert("Confirmation", false));
            Assert.EndsWith("defined - would you like to define one now?", Alert("Confirmation", false));
            Assert.IsType<RootPage>(_app.MainPage);
            Assert.Contains(Root.Master.Descendants().OfType<Label>(), label => label.Text == "2 pilots, 1 aircraft, 0 flights");
        }

        /// <summary>
        /// A 12-character number is accepted; "02" is refused by the validator, whose message the
        /// alert shows.
        /// </summary>
        [Theory]
        [InlineData("021 555 0100", null)]
        [InlineData("02", "Description Not long enough")]
        public void ProfileEditedFromTheMenuIsSavedAndSyncedOrRefusedWithTheValidatorsMessage(string phone, string error)
        {
            RegisterAndSignIn();
            TapLabelled(Root.Master, "Profile");
            Until(() => Current is EditUserProfile);
            var profile = (EditUserProfile)Current;
            // The typed value lands in the profile's Description, which both the stored user and
            // the service row are compared against.
            Type(profile, phone);
            ((IMenuItemController)profile.CurrentPage.ToolbarItems.Single(item => item.Text == "Save")).Activate();

            if (error != null)
            {
                Assert.Equal(error, Alert("Error", true));
            }
            else
            {
                Assert.StartsWith("You have not set a photo", Alert("Confirmation", false));
                Until(() => _platform.Shown.Contains("Toast: Profile was saved"));
            }
            // A refused save leaves the stored description at "New User" and the service row
            // without the number.
            Assert.Equal(error == null ? phone : "New User", StoredUser().Description);
            Assert.Equal(error == null, (string)ServiceRows("LoginUser").Single()["Description"] == phone);
        }

        [Fact]
        public void ProfilePhotoFromTheCameraIsResizedStoredAndUploadedOnTheNextPush()
        {
            // GARVEREN_PHOTO is set before the app starts; the picture then taken is checked for
            // its width and its upload.
            Environment.SetEnvironmentVariable("GARVEREN_PHOTO", PhotoFile());
            // A container SAS from the local Azurite blob emulator lets the test build its own
            // CloudBlobManager to look for the uploaded blob.
            var sas = Azurite.ContainerSas().GetAwaiter().GetResult();
            Register(Email);
            Start();
            Type(_app.MainPage, Email, Password);
            Click(_app.MainPage, "SIGN IN");
            Alert("Confirmation", true);
            Alert("Photo Source", true);
            Until(() => !string.IsNullOrEmpty(StoredUser().PhotoGuid));

            var guid = StoredUser().PhotoGuid;
            using (var saved = SKBitmap.Decode(_app.IocContainer.PhotoManager.LoadPictureFromDevice(guid, "user.png")))
            {
                Assert.Equal(75, saved.Width);
            }
            var blobs = new CloudBlobManager(sas, _app.IocContainer.NetworkManager);
            // The upload rides on a background push, so up to three sync intervals are allowed; on
            // failure the message lists every shown line.
            Assert.True(_platform.RunUntil(() => Run(blobs.BlobExistsInCloud(guid)), TimeSpan.FromSeconds(ClientConstants.BackgroundSyncIntervalSeconds * 3)), string.Join(Environment.NewLine, _platform.Shown));
            Assert.Equal(guid, (string)ServiceRows("LoginUser").Single()["PhotoGuid"]);
        }

        [Fact]
        public void NoPhotoChosenChangesNothing()
        {
            RegisterAndSignIn();
            // Taken before the photo tap: the same count afterwards shows that choosing no photo
            // queued no operation.
            var pending = _app.IocContainer.DatabaseManager.PendingOperations();
            TapLabelled(Root.Master, "Profile");
            Until(() => Current is EditUserProfile);
            var photo = Current.Descendants().OfType<ImageCircle.Forms.Plugin.Abstractions.CircleImage>().First();
            photo.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(photo);
            Alert("Photo Source", false);
            // A condition that never holds makes RunUntil pump the platform for the full second,
            // giving any late alert or write time to appear.
            _platform.RunUntil(() => false, TimeSpan.FromSeconds(1));

            Assert.Empty(_platform.OpenAlerts);
            Assert.Null(StoredUser().PhotoGuid);
            Assert.Equal(pending, _app.IocContainer.DatabaseManager.PendingOperations());
        }

        [Fact]
        public void SynchroniseFromTheMenuPushesPendingChangesOrRebuildsTheStoreFromTheService()
        {
            RegisterAndSignIn();
            var ioc = _app.IocContainer;
            Run(ioc.AlvoroMobileClient.InsertAsync(new Aircraft { Description = "Pending drone" }));

            Menu("Synchronise");
            // With a local change pending, Synchronise opens with "Warning!"; the second run, once
            // nothing is pending, asks "Confirmation" instead.
            Alert("Warning!", true);
            Alert("Complete", true);
            UntilRootPageAsked("You have not set a photo");
            Assert.Contains(ServiceRows("Aircraft"), row => (string)row["Description"] == "Pending drone");

            // RootPage's start wrote the usage date; the background push takes it to the service.
            Assert.True(_platform.RunUntil(() => ioc.DatabaseManager.PendingOperations() == 0, TimeSpan.FromSeconds(ClientConstants.BackgroundSyncIntervalSeconds * 2 + 5)));
            // A row added only at the service, as from another device; the rebuild must bring it
            // in beside the pushed one.
            ServiceRows("Aircraft", rows => rows.Add(new JObject { ["Id"] = Guid.NewGuid().ToString(), ["Description"] = "Other device drone" }));
            Menu("Synchronise");
            Alert("Confirmation", true);
            Alert("Complete", true);
            UntilRootPageAsked("You have not set a photo");
            Assert.Equal(new[] { "Other device drone", "Pending drone" }, ioc.DatabaseManager.FetchAircraftList().Select(aircraft => aircraft.Description).OrderBy(name => name));
        }

        [Fact]
        public void SignOutFromTheMenuShowsLoginAlsoAfterARestart()
        {
            RegisterAndSignIn();
            Menu("Sign Out");
            // Pending updates remain at sign-out, so the app asks first; yes leads to Login.
            Assert.StartsWith("There are still pending updates", Alert("Confirmation", true));
            Until(() => _app.MainPage is Login);

            // A fresh start after signing out must not sign back in.
            Start();
            Until(() => _app.MainPage is Login);
        }

        /// <summary>
        /// Each row sets SubscriptionExpiresOn relative to now and lists the popups and licence
        /// alerts expected in order, joined by "|": no date shows the validate then expired
        /// dialogs, 3 days warns and sends instructions, 60 days shows none.
        /// </summary>
        [Theory]
        [InlineData(null, "Popup: ValidateLicenseDialog|Popup: LicenseExpiredDialog")]
        [InlineData(3, "Alert: License: Your license will expire within the next 7 days. Would you like to renew your license now? [Yes/No]|Popup: SendingLicenseInstructionsDialog|Alert: License Instructions: A message was sent to 'jane.pilot@example.com' describing how to renew your license. Or, you can sign-in to www.licensing-portal.example to renew your license. [OK]")]
        [InlineData(60, "")]
        public void LicenceAtTheStartIsCheckedAgainstTheStoredDate(int? expiresInDays, string shown)
        {
            Register(Email);
            ServiceRows("LoginUser", rows =>
            {
                rows[0]["Description"] = "021 555 0100";
                rows[0]["SubscriptionExpiresOn"] = expiresInDays.HasValue ? DateTime.UtcNow.AddDays(expiresInDays.Value) : (DateTime?)null;
            });
            Start();
            Type(_app.MainPage, Email, Password);
            Click(_app.MainPage, "SIGN IN");
            // RemoveEmptyEntries turns the 60-day row's empty text into no lines, and the wait
            // below then falls back to "Page: RootPage".
            var expected = shown.Split('|', StringSplitOptions.RemoveEmptyEntries);
            Until(() => _platform.Shown.Any(line => line.Contains("defined - would you like to define one now?")) && _platform.Shown.Contains(expected.LastOrDefault() ?? "Page: RootPage"), true, "License");

            // Only popups and licence alerts are compared, so pages, toasts and other alerts do
            // not disturb the sequence.
            Assert.Equal(expected, _platform.Shown.Where(line => line.StartsWith("Popup:") || line.StartsWith("Alert: License")));
            // Only the 3-day case sends renewal instructions, so only it records an Auth/HowToPay
            // call.
            Assert.Equal(expiresInDays == 3 ? 1 : 0, Records("Auth/HowToPay").Count);
            if (Top() is Screens.Dialogs.LicenseExpiredDialog expired)
            {
                Click(expired, "RENEW LICENSE");
                // The e-mail is URL-encoded in the link, "@" becoming "%40".
                Until(() => _browser.ToString().Contains("OpenBrowser: https://client.example/Charge/Charge?email=jane.pilot%40example.com"));
                Click(expired, "NOT NOW THANKS");
                Until(() => Top() == null);
            }
        }

        [Fact]
        public void AboutShowsTheVersionAndCountsAndTheInformationEntriesOpenWhatTheyName()
        {
            RegisterAndSignIn();
            Menu("About");
            Until(() => Current is About);
            var about = Current;
            var labels = about.Descendants().OfType<Label>().Select(label => label.Text).ToList();
            Assert.Contains(typeof(App).Assembly.GetName().Version.ToString(), labels);
            // One registered user and nothing else gives "1 pilots, 0 aircraft, 0 flights".
            Assert.Contains("1 pilots, 0 aircraft, 0 flights", labels);
            Click(about, "POWERED BY DARK SKY");
            foreach (var item in about.ToolbarItems)
            {
                ((IMenuItemController)item).Activate();
            }

            Menu("Release Notes");
            Until(() => Top() is Screens.Dialogs.ReleaseNotesDialog);
            Click(Top(), "Rate This App");
            Top().SendBackButtonPressed();
            Menu("Regulations");
            Until(() => Top() is Screens.Dialogs.GeneralRegulationsDialog);
            Top().SendBackButtonPressed();
            Menu("Rate This App");
            Menu("More...", "Website");
            // Pumping lets the last link be written before the buffer is read.
            _platform.Pump();

            // Expected order: Dark Sky from the About button, the store from the About toolbar,
            // from Release Notes and from the menu's Rate This App, then the website;
            // Substring(13) drops the 13-character "OpenBrowser: " prefix.
            Assert.Equal(new[]
            {
                "https://darksky.net/poweredby/", "https://store.example/apps/garveren", "https://store.example/apps/garveren",
                "https://store.example/apps/garveren", "http://www.logbook.example"
            }, _browser.ToString().Split(Environment.NewLine).Where(line => line.StartsWith("OpenBrowser: ")).Select(line => line.Substring(13)));
            Assert.Contains("Share: screenshot of About", _platform.Shown);
        }

        /// <summary>
        /// Waits until RootPage has started and asked the given first-run question from now on, declining the questions.
        /// </summary>
        private void UntilRootPageAsked(string lastQuestion)
        {
            // Counting the shown lines now means only questions raised after this call count, so
            // one asked at an earlier start cannot end the wait.
            var shown = _platform.Shown.Count;
            // The wait also needs no alert left open, so the test goes on only once every
            // first-run question has been answered.
            Until(() => _app.MainPage is RootPage && _platform.Shown.Skip(shown).Any(line => line.Contains(lastQuestion)) && _platform.OpenAlerts.Count == 0, true);
        }

        /// <summary>
        /// Opens SignUp from Login, fills it in for the test e-mail and, where the page asks, confirms that e-mail.
        /// </summary>
        private void FillSignUp(string name, string confirmPassword)
        {
            Click(_app.MainPage, "SIGN UP");
            Until(() => _app.MainPage is SignUp);
            // Entries are filled in page order: name, e-mail, password, confirmation.
            Type(_app.MainPage, name, Email, Password, confirmPassword);
            Click(_app.MainPage, "SIGN UP");
            // The page itself refuses a digit in the name or a mismatched confirmation, so only
            // input passing both checks reaches the "Sign Up" alert that confirms the e-mail.
            if (confirmPassword == Password && !name.Any(char.IsDigit))
            {
                Alert("Sign Up", true);
            }
        }

        /// <summary>
        /// Opens More... in the menu and taps the entries in turn, each in the popup the one before opened.
        /// </summary>
        private void Menu(params string[] entries)
        {
            TapLabelled(Root.Master, "More...");
            foreach (var entry in entries)
            {
                Until(() => Top() != null);
                var menu = Top();
                TapLabelled(menu, entry);
                // Waiting for the top popup to change keeps the next entry from being looked up in
                // the menu just tapped.
                Until(() => Top() != menu);
            }
        }

        /// <summary>
        /// Taps the entry (a view with a tap gesture) that shows the text.
        /// </summary>
        private static void TapLabelled(Element root, string text)
        {
            // Descendants lists an enclosing view before the views inside it, so Last prefers the
            // innermost tappable view that holds the label; Last throws when none matches.
            var view = root.Descendants().OfType<View>().Last(candidate => candidate.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
                && candidate.Descendants().OfType<Label>().Any(label => label.Text == text));
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        }
    }
}
