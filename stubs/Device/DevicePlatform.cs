// Stands in for the phone's Xamarin.Forms platform (what Forms.Init and the iOS/Android renderers give the app): platform services, one UI thread with a work queue, page lifecycle, dialogs, web views.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep.DeviceStandIn
{
    /// <summary>Puts the stand-in platform in place and runs an app on it with the text screen.</summary>
    public static class DevicePlatform
    {
        static readonly object InitGate = new object();
        public static bool IsInitialized { get; private set; }
        public static UiThread Ui { get; private set; }
        public static string RuntimePlatform { get; private set; }
        /// <summary>How long the UI queue must stay idle before the screen is printed again.</summary>
        public static TimeSpan Settle { get; set; } = TimeSpan.FromMilliseconds(300);
        /// <summary>Waits for the app to settle (see UiThread.WaitIdle), at most 15 s.</summary>
        public static void WaitSettled() => Ui.WaitIdle(Settle, TimeSpan.FromSeconds(15));
        /// <summary>Popup pages shown over the app (e.g. Rg.Plugins.Popup's PopupStack), set by the host; top is last.</summary>
        public static Func<IReadOnlyList<Page>> PopupStack { get; set; } = () => Array.Empty<Page>();
        /// <summary>Closes the top popup page (the phone's back button on a popup), set by the host.</summary>
        public static Func<Task> PopPopupAsync { get; set; } = () => Task.CompletedTask;
        /// <summary>The phone opens a link to the app (the text screen's `link`), set by the host; called off the UI thread.</summary>
        public static Action<string> OpenLink { get; set; }
        /// <summary>The paired watch (the text screen's `watch add TEXT|stats`): what it answers, set by the host; called off the UI thread.</summary>
        public static Func<string, string> Watch { get; set; }
        /// <summary>The platform's touch effects, set by the host: for a view, what pressing (true) and releasing (false) it sends; null when it has none.</summary>
        public static Func<View, Action<bool>> Touch { get; set; } = v => null;
        /// <summary>Requests the app has sent that are not answered yet, counted by the host's HTTP handler.</summary>
        public static int RequestsInFlight;
        /// <summary>The HTTP handler web views load their pages through, set by the host (the app's own); a new one for each page.</summary>
        public static Func<HttpMessageHandler> WebHandler { get; set; } = () => new HttpClientHandler();

        // UI thread only: open alerts/action sheets/prompts (oldest first), what the screen reports next (errors,
        // opened links), pages that were sent Appearing.
        internal static readonly List<object> Dialogs = new List<object>();
        internal static readonly List<string> Notices = new List<string>();
        static readonly List<Page> Shown = new List<Page>();
        // The web views on the pages shown and their renderers.
        static readonly ConditionalWeakTable<WebView, WebRenderer> WebViews = new ConditionalWeakTable<WebView, WebRenderer>();
        // MessagingCenter keeps its subscribers only weakly: this one lives as long as the platform.
        static readonly object DialogSubscriber = new object();
        internal static volatile bool QuitRequested;

        /// <summary>Sets up the platform once per process (later calls do nothing): Device.PlatformServices, Device.Info,
        /// the idiom, system styles, Application.Properties storage and the UI thread.
        /// storageFolder (default ~/.itimekeep-device) is where the device keeps secure storage, preferences and properties.</summary>
        public static void Init(string storageFolder = null, string runtimePlatform = Xamarin.Forms.Device.Android,
            TargetIdiom idiom = TargetIdiom.Phone)
        {
            lock (InitGate)
            {
                if (IsInitialized) return;
                if (storageFolder != null) Xamarin.Essentials.DeviceStorage.Folder = storageFolder;
                RuntimePlatform = runtimePlatform;
                _ = typeof(Xamarin.Forms.Xaml.Extensions).Assembly; // DependencyService scans loaded assemblies once
                Ui = new UiThread();
                Xamarin.Forms.Device.PlatformServices = new PlatformServices();
                Xamarin.Forms.Device.Info = new ScreenInfo();
                Xamarin.Forms.Device.SetIdiom(idiom);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<IDeserializer, PropertiesStore>();
                Ui.AfterWork = SyncPages;
                IsInitialized = true;
            }
        }

        /// <summary>Creates the app on the UI thread (ending the one before, if any), sends start and runs the text screen
        /// on the calling thread until `quit` or the end of input. Returns the app (alive until the next one starts).</summary>
        public static Application Run(Func<Application> createApp, TextReader input, TextWriter output)
        {
            Init();
            QuitRequested = false;
            var app = Ui.Invoke(() =>
            {
                Shown.Clear();
                Dialogs.Clear();
                Ui.NewApp();
                // The ended app's popups go with it.
                for (var open = PopupStack().Count; open > 0; open--) PopPopupAsync();
                // MessagingCenter keeps subscribers process-wide: the ended app's go with it, and the platform listens anew.
                typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                MessagingCenter.Subscribe<Page, AlertArguments>(DialogSubscriber, Page.AlertSignalName, (p, a) => Dialogs.Add(a));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(DialogSubscriber, Page.ActionSheetSignalName, (p, a) => Dialogs.Add(a));
                MessagingCenter.Subscribe<Page, PromptArguments>(DialogSubscriber, Page.PromptSignalName, (p, a) => Dialogs.Add(a));
                var a = createApp();
                a.ModalPopped += Popped;
                a.SendStart();
                return a;
            });
            new TextScreen(app, input, output).Run();
            return app;
        }

        /// <summary>The pages on screen, outermost first: top modal (or MainPage) and, through navigation, flyout and
        /// tabbed pages, the pages they show.</summary>
        public static List<Page> VisiblePages(Application app)
        {
            var list = new List<Page>();
            var root = app?.MainPage;
            var modal = root?.Navigation.ModalStack.LastOrDefault();
            void Add(Page p)
            {
                if (p == null) return;
                list.Add(p);
                switch (p)
                {
                    case NavigationPage n: Add(n.CurrentPage); break;
                    case FlyoutPage f: Add(f.Flyout); Add(f.Detail); break;
                    case TabbedPage t: Add(t.CurrentPage); break;
                }
            }
            Add(modal ?? root);
            return list;
        }

        /// <summary>What a renderer does as pages come and go: marks them platform-enabled and sends
        /// Disappearing/Appearing. Runs on the UI thread after each piece of work and, as on a phone, during a pop.</summary>
        static void SyncPages()
        {
            var app = Application.Current;
            if (app == null) return;
            var now = VisiblePages(app);
            foreach (var p in now.OfType<NavigationPage>().SelectMany(n => n.Navigation.NavigationStack).Concat(now)
                         .Concat(PopupStack() ?? Array.Empty<Page>()))
                if (!p.IsPlatformEnabled)
                {
                    p.IsPlatformEnabled = true;
                    if (p is NavigationPage n) { n.Popped += Popped; n.PoppedToRoot += Popped; }
                }
            foreach (var w in now.Except(Shown).SelectMany(p => p.Descendants()).OfType<WebView>()) WebViews.GetValue(w, v => new WebRenderer(v));
            // The screen lays the shown pages out at its size (375 x 667 points).
            foreach (var p in now.Where(p => p.Width <= 0)) p.Layout(new Rectangle(0, 0, 375, 667));
            foreach (var p in Shown.Where(p => !now.Contains(p)).Reverse().ToList()) { Shown.Remove(p); p.SendDisappearing(); }
            foreach (var p in now.Except(Shown).ToList()) { Shown.Add(p); p.SendAppearing(); }
        }

        /// <summary>The text of the page a web view shows. UI thread only.</summary>
        internal static string WebText(WebView view) => WebViews.TryGetValue(view, out var r) ? r.Text : "";

        /// <summary>What a web view's renderer does: loads the source when the view is shown and when the source changes.
        /// A URL is fetched through WebHandler with the view's cookies, the answer's Set-Cookie go into them, and
        /// Navigating and Navigated are raised as on a phone; the page's text (an HTML source's too) is kept for the screen.</summary>
        sealed class WebRenderer : IWebViewDelegate
        {
            readonly WebView view;
            internal string Text = "";

            public WebRenderer(WebView view)
            {
                this.view = view;
                view.PropertyChanged += (s, e) => { if (e.PropertyName == WebView.SourceProperty.PropertyName) view.Source?.Load(this); };
                view.Source?.Load(this);
            }

            public void LoadHtml(string html, string baseUrl) => Text = TextOf(html);

            public async void LoadUrl(string url)
            {
                var source = view.Source;
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
                view.SendNavigating(navigating);
                if (navigating.Cancel) return;
                var result = WebNavigationResult.Success;
                try
                {
                    var uri = new Uri(url);
                    using var http = new HttpClient(WebHandler());
                    using var request = new HttpRequestMessage(HttpMethod.Get, uri);
                    var cookies = view.Cookies?.GetCookieHeader(uri);
                    if (!string.IsNullOrEmpty(cookies)) request.Headers.Add("Cookie", cookies);
                    using var response = await http.SendAsync(request);
                    foreach (var cookie in response.Headers.TryGetValues("Set-Cookie", out var set) ? set : Enumerable.Empty<string>()) view.Cookies?.SetCookies(uri, cookie);
                    Text = TextOf(await response.Content.ReadAsStringAsync());
                }
                catch (Exception e)
                {
                    result = WebNavigationResult.Failure;
                    Text = "page not loaded: " + e.Message;
                }
                view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
            }

            static string TextOf(string html) => WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html ?? "", "<[^>]*>", " "), @"\s+", " ")).Trim();
        }

        /// <summary>A pop raises the revealed page's Appearing before the pop's task ends (a pop off the UI thread waits for the next piece of work there).</summary>
        static void Popped(object sender, EventArgs e) { if (Ui.IsCurrent) SyncPages(); }

        /// <summary>Whether the shown pages differ from those sent Appearing (the app changed them off the UI thread). UI thread only.</summary>
        internal static bool PagesChanged()
        {
            var now = Application.Current == null ? new List<Page>() : VisiblePages(Application.Current);
            return now.Count != Shown.Count || now.Except(Shown).Any();
        }

        /// <summary>The app's own file store (Forms keeps its image cache there): a folder in the device's storage.</summary>
        class AppStore : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Xamarin.Essentials.DeviceStorage.Folder, "appstore", path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class PlatformServices : IPlatformServices
        {
            static readonly HttpClient Http = new HttpClient();
            public bool IsInvokeRequired => !Ui.IsCurrent;
            public string RuntimePlatform => DevicePlatform.RuntimePlatform;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => Ui.Post(action);
            public Ticker CreateTicker() => new UiTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            static string Hex(byte[] b) => Convert.ToHexString(b).ToLowerInvariant();
            public Color GetNamedColor(string name) => Color.Default;
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 22,
                NamedSize.Title => 24, NamedSize.Subtitle => 18, NamedSize.Caption => 12, _ => 14
            };
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken token) => Http.GetStreamAsync(uri, token);
            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
            public void OpenUriAction(Uri uri) => Ui.Post(() => Notices.Add("device opened " + uri));
            public void QuitApplication() => QuitRequested = true;
            public SizeRequest GetNativeSize(VisualElement view, double w, double h)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? "";
                return new SizeRequest(new Size(Math.Min(double.IsInfinity(w) ? 1e4 : w, 8 * text.Length + 16), 40));
            }
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                var owner = Ui.App; // the app's timers end with it
                timer = new Timer(_ => owner.Post(__ =>
                {
                    if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan); else timer.Dispose();
                }, null), null, interval, Timeout.InfiniteTimeSpan);
            }
        }

        class UiTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() =>
                timer = new Timer(_ => Ui.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        class ScreenInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var d = new ResourceDictionary();
                foreach (var key in new[] { Xamarin.Forms.Device.Styles.TitleStyleKey, Xamarin.Forms.Device.Styles.SubtitleStyleKey,
                             Xamarin.Forms.Device.Styles.BodyStyleKey, Xamarin.Forms.Device.Styles.CaptionStyleKey,
                             Xamarin.Forms.Device.Styles.ListItemTextStyleKey, Xamarin.Forms.Device.Styles.ListItemDetailTextStyleKey })
                    d[key] = new Style(typeof(Label));
                return d;
            }
        }

        /// <summary>Application.Properties, kept in properties.json in the device folder.</summary>
        class PropertiesStore : IDeserializer
        {
            static string PathOf => Path.Combine(Xamarin.Essentials.DeviceStorage.Folder, "properties.json");
            public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult<IDictionary<string, object>>(
                File.Exists(PathOf) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(PathOf)) : new Dictionary<string, object>());
            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PathOf));
                File.WriteAllText(PathOf, JsonConvert.SerializeObject(properties, Formatting.Indented));
                return Task.CompletedTask;
            }
        }
    }

    /// <summary>The phone's main thread: one thread running queued work in order, with a SynchronizationContext so
    /// await continuations come back to it.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        int busy; // queued + running
        AppContext app;
        long lastBusyTicks = Environment.TickCount64;
        internal Action AfterWork;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>The context an app's work runs in: counts the app's async void methods begun and not ended (a
        /// command awaiting a delay or an answer), so that an earlier app's, left waiting when its screen quit, holds no later screen.
        /// Once a later app starts, the phone has ended this one: what it posts (continuations, timer ticks) no longer runs.</summary>
        sealed class AppContext : SynchronizationContext
        {
            readonly UiThread ui;
            internal int Operations;
            internal volatile bool Ended;
            public AppContext(UiThread ui) => this.ui = ui;
            public override void Post(SendOrPostCallback d, object state) => ui.Post(() => { if (!Ended) d(state); });
            public override void Send(SendOrPostCallback d, object state) => ui.Send(d, state);
            public override SynchronizationContext CreateCopy() => this;
            public override void OperationStarted() => Interlocked.Increment(ref Operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref Operations);
        }

        /// <summary>Ends the app before, if any, and gives the app about to be created a context of its own (UI thread only).</summary>
        internal void NewApp()
        {
            if (app != null) app.Ended = true;
            SetSynchronizationContext(app = new AppContext(this));
        }

        /// <summary>The context of the app now running (the thread's own before the first).</summary>
        internal SynchronizationContext App => (SynchronizationContext)app ?? this;

        public void Post(Action action)
        {
            lock (queue)
            {
                Interlocked.Increment(ref busy);
                queue.Enqueue(action);
                Monitor.Pulse(queue);
            }
        }

        /// <summary>Runs the function on the UI thread and waits for its result (inline when already on it).</summary>
        public T Invoke<T>(Func<T> f)
        {
            if (IsCurrent) return f();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { done.SetResult(f()); } catch (Exception e) { done.SetException(e); } });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action a) => Invoke(() => { a(); return 0; });

        /// <summary>Waits until no work has been queued or running for the settle time, no async void method is
        /// unfinished, no request is out and the app's other threads have been quiet as long (at most maxWait).</summary>
        public void WaitIdle(TimeSpan settle, TimeSpan maxWait)
        {
            var start = Environment.TickCount64;
            var end = start + (long)maxWait.TotalMilliseconds;
            long quietSince = start, last = start;
            var cpu = Environment.CpuUsage.TotalTime;
            while (Environment.TickCount64 < end)
            {
                Thread.Sleep(20);
                // Work off the UI thread (a request being prepared, a key being made) uses the processor: more than half a core is not quiet.
                var now = Environment.TickCount64;
                var used = Environment.CpuUsage.TotalTime;
                if ((used - cpu).TotalMilliseconds > (now - last) / 2.0) quietSince = now;
                cpu = used;
                last = now;
                if (now - quietSince < settle.TotalMilliseconds || Volatile.Read(ref DevicePlatform.RequestsInFlight) > 0) continue;
                if (Volatile.Read(ref busy) == 0 && (app == null || Volatile.Read(ref app.Operations) == 0) && now - Interlocked.Read(ref lastBusyTicks) >= settle.TotalMilliseconds) return;
                // Work that never settles (an endless animation or loop) holds the screen for 2 s at most while no request is out.
                if (now - start >= 2000) return;
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (queue.Count == 0) Monitor.Wait(queue);
                    next = queue.Dequeue();
                }
                Run(next);
                if (queue.Count == 0 && AfterWork != null) Run(AfterWork);
                Interlocked.Exchange(ref lastBusyTicks, Environment.TickCount64);
                Interlocked.Decrement(ref busy);
            }
        }

        void Run(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                DevicePlatform.Notices.Add($"error on UI thread: {e.GetType().Name}: {e.Message} {at}");
            }
        }
    }
}
