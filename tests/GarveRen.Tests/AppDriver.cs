using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Models;
using GarveRen.Host;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// What the tests that start the app share: a fresh device folder and service folder per test (and no GPS, photo
    /// or blob store setting left from another), the app started as a new process would start it, the user signed up at
    /// the service and signed in through Login, and the user's ways of driving pages, popups and alerts.
    /// </summary>
    public abstract class AppDriver : IDisposable
    {
        protected const string Email = "pilot@example.com";
        protected const string Password = "secret";
        protected const string Phone = "021 555 0100";
        protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        protected readonly string _folder;
        private readonly string _email;
        protected HostPlatform _platform;
        protected App _app;

        /// <summary>
        /// The profile row's id at the service, the owner of the user's records.
        /// </summary>
        protected string _ownerId;

        protected AppDriver(string email = Email)
        {
            _email = email;
            _folder = Path.Combine(Path.GetTempPath(), "garveren-" + GetType().Name + "-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_folder, "device"));
            Environment.SetEnvironmentVariable("GARVEREN_SERVICE_DIR", Path.Combine(_folder, "service"));
            Environment.SetEnvironmentVariable("GARVEREN_GPS", null);
            Environment.SetEnvironmentVariable("GARVEREN_PHOTO", null);
            Environment.SetEnvironmentVariable("GARVEREN_BLOB_SAS", null);
        }

        /// <summary>
        /// Lets a background push of the app, which runs off the main thread, end (none starts any more) and drops the
        /// folders.
        /// </summary>
        public virtual void Dispose()
        {
            var locks = _app?.IocContainer.LockManager;
            locks?.SetSynchingIsAllowed(false);
            SpinWait.SpinUntil(() => locks == null || !locks.IsBusySynchronising(), TimeSpan.FromSeconds(2));
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
                // Not made, or still written to by work the test left; it is a temporary folder.
            }
        }

        #region Starting

        /// <summary>
        /// A fresh platform, as a new process has: no e-mail in memory, only what the device folder keeps.
        /// </summary>
        protected void StartPlatform()
        {
            App.UserEmail = null;
            _platform = HostPlatform.Start(TextWriter.Null);
        }

        /// <summary>
        /// Starts the app on a fresh platform.
        /// </summary>
        protected App Start()
        {
            StartPlatform();
            return _app = _platform.StartApp();
        }

        /// <summary>
        /// The app started with its local store open and the user's profile in it, as the signed-in user.
        /// </summary>
        protected IIocContainer StartSignedIn(string description = null)
        {
            var ioc = Start().IocContainer;
            Run(ioc.DatabaseManager.Initialise());
            Run(ioc.AlvoroMobileClient.InsertAsync(new LoginUser { Id = _email, Email = _email, Description = description }));
            App.UserEmail = _email;
            return ioc;
        }

        /// <summary>
        /// Registers a user at the service as the sign-up page does; the answer is the user's token, or why not.
        /// </summary>
        protected static string SignUpAtService(string email)
        {
            return new MobileServiceClient(ClientConstants.ServerUrl).InvokeApiAsync<string>("SignUp/NewUserB", HttpMethod.Get,
                new Dictionary<string, string> { { "email", email }, { "password", Password }, { "username", "JANE PILOT" } }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Registers a user at the service, as an earlier sign-up would have, and returns the user's token.
        /// </summary>
        protected static string Register(string email)
        {
            var token = SignUpAtService(email);
            Assert.Matches("^[0-9a-f]{32}$", token);
            return token;
        }

        /// <summary>
        /// Starts the app and registers the user at the service with the profile an earlier session would have left
        /// there: the contact number filled in and a licence that runs for the given days.
        /// </summary>
        protected void SignUp(int licenceDaysLeft = 180)
        {
            Start();
            Register(_email);
            var profile = ServiceRows("LoginUser").Single();
            _ownerId = (string)profile["Id"];
            profile["Description"] = Phone;
            profile["SubscriptionExpiresOn"] = DateTime.UtcNow.AddDays(licenceDaysLeft);
            Seed("LoginUser", profile);
        }

        /// <summary>
        /// Registers the user at the service (nothing more in the profile, no licence), starts the app and signs in.
        /// </summary>
        protected App RegisterAndSignIn()
        {
            Register(_email);
            Start();
            SignIn();
            return _app;
        }

        /// <summary>
        /// Signs in through the Login page shown and answers the first-run questions until the menu is ready.
        /// </summary>
        protected void SignIn(bool defineAircraftNow = false)
        {
            Type(_app.MainPage, _email, Password);
            Click(_app.MainPage, "SIGN IN");
            AnswerFirstRunPrompts(defineAircraftNow);
        }

        /// <summary>
        /// Answers RootPage's first-run questions: the licence server's refusal and anything else with its cancel
        /// button, no photo for the user now and, when the user has no aircraft, whether to define one now.
        /// </summary>
        protected void AnswerFirstRunPrompts(bool defineAircraftNow = false)
        {
            bool photoAsked = false, aircraftAsked = false;
            Until(() =>
            {
                while (_platform.OpenAlerts.Count > 0)
                {
                    var message = _platform.OpenAlerts[0].Message;
                    photoAsked |= message.Contains("not set a photo for yourself");
                    var aircraftQuestion = message.Contains("no drones defined");
                    aircraftAsked |= aircraftQuestion;
                    _platform.Answer(aircraftQuestion && defineAircraftNow);
                }
                return _app.MainPage is RootPage && photoAsked && (aircraftAsked || _app.IocContainer.DatabaseManager.FetchAircraftList().Count > 0);
            });
            _platform.Pump();
        }

        #endregion

        #region Driving the app

        protected RootPage Root => (RootPage)_app.MainPage;

        /// <summary>
        /// The page on top of the detail pane's navigation.
        /// </summary>
        protected Page Current => ((NavigationPage)Root.Detail).CurrentPage;

        /// <summary>
        /// The popup on top, if any.
        /// </summary>
        protected static PopupPage Top() => PopupNavigation.Instance.PopupStack.LastOrDefault();

        /// <summary>
        /// Taps the menu entry whose handler has the given name and waits for the page it opens.
        /// </summary>
        protected T Menu<T>(string handler) where T : Page
        {
            Tap(Root.Master, handler);
            return Until<T>();
        }

        /// <summary>
        /// Taps the button, tappable view or toolbar item of the page whose handler in the code-behind has the given
        /// name (or, for a toolbar item built in code, whose text it is).
        /// </summary>
        protected void Tap(Element page, string handler)
        {
            var toolbarItem = page.Descendants().Prepend(page).OfType<Page>().SelectMany(x => x.ToolbarItems)
                .FirstOrDefault(item => item.Text == handler || Handles(item, typeof(MenuItem), "Clicked", handler));
            if (toolbarItem != null)
            {
                ((IMenuItemController)toolbarItem).Activate();
            }
            else if (page.Descendants().OfType<Button>().FirstOrDefault(button => Handles(button, typeof(Button), "Clicked", handler)) is Button button)
            {
                button.SendClicked();
            }
            else
            {
                var view = page.Descendants().OfType<View>().First(x => x.GestureRecognizers.OfType<TapGestureRecognizer>()
                    .Any(tap => Handles(tap, typeof(TapGestureRecognizer), "Tapped", handler)));
                view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
            }
            _platform.Pump();
        }

        private static bool Handles(object source, Type type, string eventName, string handler)
        {
            var wired = (Delegate)type.GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(source);
            return wired != null && wired.GetInvocationList().Any(target => target.Method.Name == handler);
        }

        /// <summary>
        /// Clicks the visible button with the text.
        /// </summary>
        protected static void Click(Element root, string text)
        {
            root.Descendants().OfType<Button>().First(button => button.Text == text && button.IsVisible).SendClicked();
        }

        /// <summary>
        /// Types the texts into the page's entries, in their order on the page.
        /// </summary>
        protected static void Type(Element page, params string[] texts)
        {
            foreach (var (entry, text) in page.Descendants().OfType<Entry>().Zip(texts))
            {
                entry.Text = text;
            }
        }

        /// <summary>
        /// Taps the row of the page's list whose item has the value in the property.
        /// </summary>
        protected void TapRow(Page page, string property, string value)
        {
            var list = page.Descendants().OfType<ListView>().Single();
            var items = list.ItemsSource.Cast<object>().ToList();
            list.NotifyRowTapped(items.FindIndex(item => (string)item.GetType().GetProperty(property).GetValue(item) == value), null);
            _platform.Pump();
        }

        /// <summary>
        /// Taps the list row whose item has the value (its description unless named otherwise) and waits for the page
        /// it opens.
        /// </summary>
        protected T Open<T>(Page page, string value, string property = "Description") where T : Page
        {
            TapRow(page, property, value);
            return Until<T>();
        }

        /// <summary>
        /// Taps the entry with the text in the list picker on top and waits for it to close.
        /// </summary>
        protected void Pick(string choice)
        {
            var list = Popup<GarveRen.Screens.Dialogs.ListDialog>();
            var entry = list.Descendants().OfType<StackLayout>().Single(layout => layout.Children.FirstOrDefault() is Label label && label.Text == choice);
            entry.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(entry);
            Until(() => !PopupNavigation.Instance.PopupStack.Contains(list));
        }

        /// <summary>
        /// Opens the date range dialog, picks the start and stop dates and taps OK.
        /// </summary>
        protected void DateRange(Element page, string handler, DateTime start, DateTime stop)
        {
            Tap(page, handler);
            var dialog = Popup<GarveRen.Screens.Dialogs.DateRangeDialog>();
            var pickers = dialog.Descendants().OfType<DatePicker>().ToList();
            pickers[0].Date = start;
            pickers[1].Date = stop;
            Tap(dialog, "OK_OnClicked");
        }

        #endregion

        #region What the user sees

        /// <summary>
        /// The given property of the items the page's list shows, in its order.
        /// </summary>
        protected static List<string> Column(Page page, string property)
        {
            var items = page.Descendants().OfType<ListView>().Single().ItemsSource;
            return items?.Cast<object>().Select(item => (string)item.GetType().GetProperty(property).GetValue(item)).ToList() ?? new List<string>();
        }

        /// <summary>
        /// The texts of the labels, in order: those the user can see, or with shownOnly false all of them.
        /// </summary>
        protected static List<string> Texts(Element root, bool shownOnly = true) =>
            root.Descendants().OfType<Label>().Where(label => (!shownOnly || Shown(label)) && !string.IsNullOrEmpty(label.Text)).Select(label => label.Text).ToList();

        /// <summary>
        /// True when the element and all that hold it are visible.
        /// </summary>
        protected static bool Shown(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The texts a PDF page shows, in the order they are drawn: each string's two-byte glyph codes read back
        /// through its font's ToUnicode map (the ranges PdfSharpCore writes).
        /// </summary>
        protected static List<string> PageText(PdfPage page)
        {
            var fonts = page.Resources.Elements.GetDictionary("/Font");
            var maps = fonts.Elements.Keys.ToDictionary(name => name, name =>
            {
                var cmap = Encoding.ASCII.GetString(fonts.Elements.GetDictionary(name).Elements.GetDictionary("/ToUnicode").Stream.UnfilteredValue);
                var map = new Dictionary<int, char>();
                foreach (Match range in Regex.Matches(cmap.Substring(cmap.IndexOf("beginbfrange")), @"<([0-9A-Fa-f]+)>\s*<([0-9A-Fa-f]+)>\s*<([0-9A-Fa-f]+)>"))
                {
                    var (first, last, unicode) = (Convert.ToInt32(range.Groups[1].Value, 16), Convert.ToInt32(range.Groups[2].Value, 16), Convert.ToInt32(range.Groups[3].Value, 16));
                    for (var code = first; code <= last; code++)
                    {
                        map[code] = (char)(unicode + code - first);
                    }
                }
                return map;
            });

            var texts = new List<string>();
            var font = "";
            void Read(CObject item)
            {
                if (item is CSequence sequence)
                {
                    foreach (var child in sequence)
                    {
                        Read(child);
                    }
                }
                else if (item is COperator op && op.OpCode.Name == "Tf")
                {
                    font = ((CName)op.Operands[0]).Name;
                }
                else if (item is COperator text && text.OpCode.Name == "Tj")
                {
                    var codes = ((CString)text.Operands[0]).Value;
                    texts.Add(new string(Enumerable.Range(0, codes.Length / 2).Select(i => maps[font][codes[2 * i] * 256 + codes[2 * i + 1]]).ToArray()));
                }
            }
            Read(ContentReader.ReadContent(page));
            return texts;
        }

        #endregion

        #region Waiting and answering

        /// <summary>
        /// Waits for a popup of the type to be on top of the popup stack.
        /// </summary>
        protected T Popup<T>() where T : PopupPage
        {
            Until(() => Top() is T);
            return (T)Top();
        }

        /// <summary>
        /// Waits for a page of the type on top of the detail pane.
        /// </summary>
        protected T Until<T>() where T : Page
        {
            Until(() => Current is T);
            return (T)Current;
        }

        /// <summary>
        /// Pumps the main thread until the condition holds. With answerAlerts, alerts on the way are answered: those
        /// titled accepting with their accept button, the others with cancel.
        /// </summary>
        protected void Until(Func<bool> condition, bool answerAlerts = false, string accepting = null)
        {
            Assert.True(_platform.RunUntil(() =>
            {
                while (answerAlerts && _platform.OpenAlerts.Count > 0)
                {
                    _platform.Answer(_platform.OpenAlerts[0].Title == accepting);
                }
                return condition();
            }, Wait), string.Join(Environment.NewLine, _platform.Shown));
        }

        /// <summary>
        /// Waits for the oldest open alert, answers it and runs what the answer starts.
        /// </summary>
        protected Xamarin.Forms.Internals.AlertArguments Answer(bool accept)
        {
            Until(() => _platform.OpenAlerts.Count > 0);
            var alert = _platform.OpenAlerts[0];
            _platform.Answer(accept);
            _platform.Pump();
            return alert;
        }

        /// <summary>
        /// Answers the oldest open alert, once waited for, and checks that its message holds the text.
        /// </summary>
        protected void Answer(string messagePart, bool accept)
        {
            Assert.Contains(messagePart, Answer(accept).Message);
        }

        /// <summary>
        /// Answers the oldest open alert, once waited for, checks its title and returns its message.
        /// </summary>
        protected string Alert(string title, bool accept)
        {
            var alert = Answer(accept);
            Assert.Equal(title, alert.Title);
            return alert.Message;
        }

        /// <summary>
        /// Pumps the main thread, where the app's awaits continue, until the task is done.
        /// </summary>
        protected T Run<T>(Task<T> task)
        {
            Run((Task)task);
            return task.Result;
        }

        protected void Run(Task task)
        {
            Until(() => task.IsCompleted);
            task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// The rows of the table as the app's local store holds them, read afresh.
        /// </summary>
        protected List<T> Stored<T>()
        {
            return Run(_app.IocContainer.DatabaseManager.FetchClientService().GetSyncTable<T>().ToCollectionAsync()).ToList();
        }

        /// <summary>
        /// The signed-in user's row as the local store holds it, read afresh.
        /// </summary>
        protected LoginUser StoredUser() => Stored<LoginUser>().Single();

        #endregion

        #region The service's data

        protected string ServiceFile(string name)
        {
            return Path.Combine(_folder, "service", name);
        }

        /// <summary>
        /// The users registered at the service.
        /// </summary>
        protected List<JObject> ServiceUsers()
        {
            var users = ServiceFile("users.json");
            return File.Exists(users) ? JArray.Parse(File.ReadAllText(users)).Cast<JObject>().ToList() : new List<JObject>();
        }

        /// <summary>
        /// A user's rows (the test's user unless named) of a table at the service; with a change, the rows are
        /// changed there first.
        /// </summary>
        protected List<JObject> ServiceRows(string table, Action<List<JObject>> change = null, string email = null)
        {
            var user = ServiceUsers().Single(x => (string)x["Email"] == (email ?? _email));
            var file = ServiceFile(Path.Combine("tables", (string)user["Id"], table + ".json"));
            var rows = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).Cast<JObject>().ToList() : new List<JObject>();
            if (change != null)
            {
                change(rows);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, new JArray(rows).ToString());
            }
            return rows;
        }

        /// <summary>
        /// Adds the rows to (or replaces them in) the user's table at the service.
        /// </summary>
        protected void Seed(string table, params JObject[] rows)
        {
            ServiceRows(table, kept =>
            {
                kept.RemoveAll(row => rows.Any(x => (string)x["Id"] == (string)row["Id"]));
                kept.AddRange(rows);
            });
        }

        /// <summary>
        /// The calls to the API that the service recorded.
        /// </summary>
        protected List<JObject> Records(string api)
        {
            var log = ServiceFile("records.log");
            return (File.Exists(log) ? File.ReadAllLines(log) : new string[0]).Select(JObject.Parse).Where(line => (string)line["Api"] == api).ToList();
        }

        /// <summary>
        /// Writes the airports and no-fly zones the service knows.
        /// </summary>
        protected void WriteLegality(params JObject[] items)
        {
            Directory.CreateDirectory(ServiceFile(""));
            File.WriteAllText(ServiceFile("legality.json"), new JArray(items).ToString());
        }

        /// <summary>
        /// A circular no-fly zone of the category (0: absolutely no fly) and radius, as legality.json holds it.
        /// </summary>
        protected static JObject Zone(string description, short category, double latitude, double longitude, int metres)
        {
            return new JObject
            {
                ["ItemType"] = 2,
                ["NoFlyZoneItem"] = new JObject
                {
                    ["Description"] = description, ["Authority"] = "CAA", ["ZoneType"] = 0, ["ZoneCategory"] = category, ["AbsolutelyNoFly"] = category == 0, ["RangeAllowed"] = metres,
                    ["Position"] = new JObject { ["Latitude"] = latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), ["Longitude"] = longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) }
                }
            };
        }

        protected JObject Aircraft(string description, short wingType, bool retired = false)
        {
            return new JObject { ["Id"] = Guid.NewGuid().ToString(), ["OwnerId"] = _ownerId, ["Description"] = description, ["WingType"] = wingType, ["IsRetired"] = retired, ["IsActive"] = true };
        }

        /// <summary>
        /// A 300 by 200 photo on the device for the camera and gallery to return.
        /// </summary>
        protected string PhotoFile()
        {
            var path = Path.Combine(_folder, "photo.png");
            Directory.CreateDirectory(_folder);
            using (var bitmap = new SkiaSharp.SKBitmap(300, 200))
            using (var stream = File.Create(path))
            {
                bitmap.Erase(SkiaSharp.SKColors.SteelBlue);
                bitmap.Encode(stream, SkiaSharp.SKEncodedImageFormat.Png, 100);
            }
            return path;
        }

        #endregion
    }
}
