// Stands in for the phone platform (the Android or iOS side of Xamarin.Forms): the main thread with its queue and
// timers, screen facts, and the renderers' part in showing pages, popups and alerts, which it prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Alvoro.Interfaces;
using GarveRen.Interfaces;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarveRen.Host
{
    /// <summary>
    /// The platform the app runs on. The thread that starts it is its main thread: queued work, timers and the
    /// animation ticker run there whenever it is pumped. Pages, popups and alerts are printed as they appear.
    /// </summary>
    public sealed class HostPlatform : IPlatformServices
    {
        #region Fields

        private static readonly TimeSpan ShortTimer = TimeSpan.FromSeconds(2);
        private readonly object _gate = new object();
        private readonly AutoResetEvent _wake = new AutoResetEvent(false);
        private readonly List<AlertArguments> _openAlerts = new List<AlertArguments>();
        private readonly List<string> _shown = new List<string>();
        private readonly List<Page> _shownPages = new List<Page>();
        private Queue<Action> _queue = new Queue<Action>();
        private List<Timer> _timers = new List<Timer>();
        private HostTicker _ticker;
        private MainThreadContext _context;
        private TextWriter _output;
        private int _mainThreadId;

        #endregion

        #region Starting

        /// <summary>
        /// The platform, once started.
        /// </summary>
        public static HostPlatform Current { get; private set; }

        /// <summary>
        /// The app it runs.
        /// </summary>
        public App App { get; private set; }

        /// <summary>
        /// Makes the calling thread the main thread of a fresh platform, as a new process would have: queued work,
        /// timers, open popups, alerts, the app and MessagingCenter subscriptions of an earlier start are dropped, and so
        /// is the work its awaits hand back to the main thread later. The first call sets up Xamarin.Forms.
        /// </summary>
        public static HostPlatform Start(TextWriter output)
        {
            if (Current == null)
            {
                Current = new HostPlatform();
                Device.PlatformServices = Current;
                Device.Info = new HostDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, HostSystemResourcesProvider>();
                DependencyService.Register<IDeserializer, HostPropertyStore>();
                DependencyService.Register<IToastManager, HostToastManager>();
                DependencyService.Register<IShareManager, HostShareManager>();
                PopupNavigation.Instance.Pushing += (sender, popup) =>
                {
                    popup.IsPlatformEnabled = true;
                    Current.Print("Popup: " + Describe(popup));
                    // Once the popup is on the screen, the map renderer reports each of its maps ready.
                    Current.Post(() => ReadyMaps(popup));
                };
            }
            Current.Reset(output);
            return Current;
        }

        /// <summary>
        /// Creates the app, starts it and shows its first page.
        /// </summary>
        public App StartApp()
        {
            App = new App();
            App.SendStart();
            Pump();
            return App;
        }

        private void Reset(TextWriter output)
        {
            foreach (var popup in PopupNavigation.Instance.PopupStack.Reverse().ToList())
            {
                PopupNavigation.Instance.RemovePageAsync(popup);
            }
            lock (_gate)
            {
                _queue = new Queue<Action>();
                _timers = new List<Timer>();
                _openAlerts.Clear();
                _shown.Clear();
                _shownPages.Clear();
                _output = output;
                HasQuit = false;
                _context = new MainThreadContext(this);
            }
            Application.Current = null;
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => ShowAlert(alert));
            _mainThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        #endregion

        #region What the user sees

        /// <summary>
        /// Every line printed since the start: pages, popups, alerts, toasts and the rest.
        /// </summary>
        public IReadOnlyList<string> Shown
        {
            get { lock (_gate) return _shown.ToList(); }
        }

        /// <summary>
        /// Alerts shown and not answered yet, oldest first.
        /// </summary>
        public IReadOnlyList<AlertArguments> OpenAlerts
        {
            get { lock (_gate) return _openAlerts.ToList(); }
        }

        /// <summary>
        /// Answers the oldest open alert: true taps its accept button, false its cancel button.
        /// </summary>
        public void Answer(bool accept)
        {
            AlertArguments alert;
            lock (_gate)
            {
                alert = _openAlerts[0];
                _openAlerts.RemoveAt(0);
            }
            Print($"Answer: {(accept ? alert.Accept : null) ?? alert.Cancel} to {alert.Title}: {alert.Message}");
            alert.SetResult(accept);
        }

        /// <summary>
        /// Prints a line of what the platform shows; a change the user sees counts as the app's work.
        /// </summary>
        public void Print(string line)
        {
            lock (_gate)
            {
                _shown.Add(line);
                _output.WriteLine(line);
                _output.Flush();
                LastWork = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// An alert as the screen shows it: title, message and buttons.
        /// </summary>
        public static string Describe(AlertArguments alert)
        {
            var buttons = alert.Accept == null ? alert.Cancel : alert.Accept + "/" + alert.Cancel;
            return $"{alert.Title}: {alert.Message} [{buttons}]";
        }

        private void ShowAlert(AlertArguments alert)
        {
            lock (_gate)
            {
                _openAlerts.Add(alert);
            }
            Print("Alert: " + Describe(alert));
        }

        private static string Describe(Page page)
        {
            return string.IsNullOrEmpty(page.Title) ? page.GetType().Name : $"{page.GetType().Name} \"{page.Title}\"";
        }

        /// <summary>
        /// Does what renderers do when the shown pages change: the pages no longer shown disappear, and each newly
        /// shown page is enabled (which releases its held-back alerts), printed and appears.
        /// </summary>
        private void ShowPages()
        {
            var visible = new List<Page>();
            var main = Application.Current?.MainPage;
            if (main != null)
            {
                CollectShown(main, visible);
                foreach (var modal in main.Navigation.ModalStack)
                {
                    CollectShown(modal, visible);
                }
            }

            foreach (var page in _shownPages.Except(visible).ToList())
            {
                _shownPages.Remove(page);
                page.SendDisappearing();
            }
            var appearing = visible.Except(_shownPages).ToList();
            _shownPages.AddRange(appearing);
            foreach (var page in appearing)
            {
                page.IsPlatformEnabled = true;
            }
            foreach (var page in appearing)
            {
                Print("Page: " + Describe(page));
                page.SendAppearing();
            }
        }

        /// <summary>
        /// The screen on top: the top popup, else the top modal page, else the detail pane's current page (the current
        /// page of its navigation), else the main page.
        /// </summary>
        public Page TopScreen()
        {
            Page top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            var main = Application.Current?.MainPage;
            top = top ?? main?.Navigation.ModalStack.LastOrDefault() ?? main;
            while (true)
            {
                switch (top)
                {
                    case FlyoutPage flyoutPage when flyoutPage.Detail != null:
                        top = flyoutPage.Detail;
                        continue;
                    case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                        top = navigationPage.CurrentPage;
                        continue;
                }
                return top;
            }
        }

        /// <summary>
        /// Does what a map renderer does once its map is on the screen: reports it ready.
        /// </summary>
        private static void ReadyMaps(Page page)
        {
            foreach (var map in page.Descendants().OfType<Xamarin.Forms.Maps.Map>().ToList())
            {
                (map as MapChoiceMap)?.SendMapReady();
                (map as ViolatedLocationMap)?.SendMapReady();
            }
        }

        private static void CollectShown(Page page, List<Page> visible)
        {
            if (page == null)
                return;
            visible.Add(page);
            switch (page)
            {
                case FlyoutPage flyoutPage:
                    // The side menu is on the screen while it is presented.
                    if (flyoutPage.IsPresented)
                        CollectShown(flyoutPage.Flyout, visible);
                    CollectShown(flyoutPage.Detail, visible);
                    break;
                case IPageContainer<Page> container when container.CurrentPage != null:
                    CollectShown(container.CurrentPage, visible);
                    break;
            }
        }

        #endregion

        #region The main thread

        /// <summary>
        /// Runs, on the calling (main) thread, the queued work and the timers that are due, then shows what changed;
        /// again until nothing is left to do. A timer's first tick is work; the later ticks of a repeating timer are not.
        /// </summary>
        public void Pump()
        {
            while (true)
            {
                var worked = false;
                Action action;
                while ((action = Dequeue()) != null)
                {
                    action();
                    worked = true;
                }

                Timer timer;
                while ((timer = DueTimer()) != null)
                {
                    if (timer.Callback())
                    {
                        timer.Due = DateTime.UtcNow + timer.Interval;
                        lock (_gate) _timers.Add(timer);
                    }
                    worked |= !timer.Ticked;
                    timer.Ticked = true;
                }

                if (_ticker != null && _ticker.Running)
                {
                    _ticker.Tick();
                }
                ShowPages();
                if (!worked)
                    return;
                LastWork = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// When the main thread last had work to do, or the screen last changed.
        /// </summary>
        public DateTime LastWork { get; private set; }

        /// <summary>
        /// True while work is queued for the main thread or a timer of up to two seconds has yet to tick for the
        /// first time.
        /// </summary>
        public bool HasPendingWork
        {
            get { lock (_gate) return _queue.Count > 0 || _timers.Any(timer => !timer.Ticked && timer.Interval <= ShortTimer); }
        }

        /// <summary>
        /// True once the app has asked to close.
        /// </summary>
        public bool HasQuit { get; private set; }

        /// <summary>
        /// Pumps the main thread until the condition holds or the time runs out; true when it held.
        /// </summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                Pump();
                if (condition())
                    return true;
                if (DateTime.UtcNow >= end)
                    return false;
                _wake.WaitOne(_ticker != null && _ticker.Running ? 16 : 50);
            }
        }

        private void Post(Action action)
        {
            lock (_gate)
            {
                _queue.Enqueue(action);
            }
            _wake.Set();
        }

        private Action Dequeue()
        {
            lock (_gate)
            {
                return _queue.Count > 0 ? _queue.Dequeue() : null;
            }
        }

        private Timer DueTimer()
        {
            lock (_gate)
            {
                var timer = _timers.Where(t => t.Due <= DateTime.UtcNow).OrderBy(t => t.Due).FirstOrDefault();
                _timers.Remove(timer);
                return timer;
            }
        }

        private sealed class Timer
        {
            public DateTime Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
            public bool Ticked;
        }

        /// <summary>
        /// Sends await continuations of main-thread code back to the main thread, while it is the context of the
        /// platform's current start.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly HostPlatform _platform;

            public MainThreadContext(HostPlatform platform)
            {
                _platform = platform;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (_platform._context == this)
                {
                    _platform.Post(() => d(state));
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (!_platform.IsInvokeRequired)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    _platform.Post(() =>
                    {
                        d(state);
                        done.Set();
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>
        /// Drives Xamarin.Forms animations from the main thread's pumping.
        /// </summary>
        private sealed class HostTicker : Ticker
        {
            public bool Running { get; private set; }

            public void Tick() => SendSignals();

            protected override void EnableTimer() => Running = true;

            protected override void DisableTimer() => Running = false;
        }

        #endregion

        #region IPlatformServices

        /// <summary>
        /// True off the main thread.
        /// </summary>
        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != _mainThreadId;

        /// <summary>
        /// The light theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// Android: the platform the XAML's OnPlatform values are written for.
        /// </summary>
        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Queues the action for the main thread.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => Post(action);

        /// <summary>
        /// The animation ticker.
        /// </summary>
        public Ticker CreateTicker() => _ticker = new HostTicker();

        /// <summary>
        /// The loaded assemblies, where DependencyService looks for implementations.
        /// </summary>
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>
        /// MD5 of the text, in hexadecimal.
        /// </summary>
        public string GetHash(string input) => GetMD5Hash(input);

        /// <summary>
        /// MD5 of the text, in hexadecimal.
        /// </summary>
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Font sizes of the named sizes, as on a phone.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Medium:
                case NamedSize.Body:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Header:
                    return 96;
                default:
                    return 14;
            }
        }

        /// <summary>
        /// No named system colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Downloads the resource.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

        /// <summary>
        /// Not available: the app keeps its files itself.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the host.");

        /// <summary>
        /// Prints the address the app asked to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Print("Open: " + uri);

        /// <summary>
        /// Calls the callback on the main thread every interval until it returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_gate)
            {
                _timers.Add(new Timer { Due = DateTime.UtcNow + interval, Interval = interval, Callback = callback });
            }
            _wake.Set();
        }

        /// <summary>
        /// Prints that the app asked to close, and closes it.
        /// </summary>
        public void QuitApplication()
        {
            Print("Quit");
            HasQuit = true;
        }

        /// <summary>
        /// Nothing is drawn, so views take no room.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        #endregion
    }
}
