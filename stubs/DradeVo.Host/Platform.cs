// Stands in for the Xamarin.Forms Android platform (Forms.Init, the platform services, the UI thread
// and the animation ticker), which cannot be built on this machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DradeVo.Host
{
    /// <summary>The one "UI thread": a thread of its own that runs posted work in order, and the
    /// SynchronizationContext that brings async continuations back to it.</summary>
    public sealed class UiDispatcher : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback cb, object state)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread _thread;
        volatile bool _busy;
        long _lastRun;

        /// <summary>Runs on the UI thread after every work item.</summary>
        public Action AfterEach;
        /// <summary>Receives what a work item throws (async void handlers included).</summary>
        public Action<Exception> OnError;

        public UiDispatcher()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (cb, state) in _queue.GetConsumingEnumerable())
            {
                _busy = true;
                try { cb(state); }
                catch (Exception e) { OnError?.Invoke(e); }
                try { AfterEach?.Invoke(); }
                catch (Exception e) { OnError?.Invoke(e); }
                Interlocked.Exchange(ref _lastRun, Stopwatch.GetTimestamp());
                _busy = false;
            }
        }

        /// <summary>Runs f on the UI thread and waits for it (its exception is thrown here).</summary>
        public T Invoke<T>(Func<T> f)
        {
            if (IsUiThread) return f();
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public void Invoke(Action a) => Invoke(() => { a(); return 0; });

        long _timerBase;

        /// <summary>Waits until the UI queue is empty, nothing (UI work or thread-pool work, such as an HTTP
        /// call to the API stand-in) has run for <paramref name="quiet"/>, and no timer (an awaited Task.Delay)
        /// is pending beyond the long-lived ones. A timer count that stays up for 2.5 s (even while a countdown ticks) counts as long-lived.
        /// False on timeout.</summary>
        public bool WaitIdle(TimeSpan timeout, TimeSpan quiet)
        {
            if (IsUiThread) throw new InvalidOperationException("Pump is called from outside the UI thread.");
            var total = Stopwatch.StartNew();
            var calm = Stopwatch.StartNew();
            long last = Interlocked.Read(ref _lastRun);
            bool collected = false;
            Stopwatch pending = null;   // since timers beyond the long-lived ones were first seen (a countdown ticking keeps them up)
            while (total.Elapsed < timeout)
            {
                Thread.Sleep(15);
                long l = Interlocked.Read(ref _lastRun);
                if (_busy || _queue.Count > 0 || l != last || DradeVo.Api.ApiServer.InFlight > 0)
                {
                    last = l;
                    calm.Restart();
                    if (DradeVo.Api.ApiServer.InFlight > 0) pending = null;   // talking to the server is no countdown
                    continue;
                }
                if (calm.Elapsed < quiet) continue;
                long timers = Timer.ActiveCount;
                if (timers > _timerBase && !collected)
                {
                    // HttpClients the app drops keep a pool-cleaning timer until they are collected.
                    collected = true;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    timers = Timer.ActiveCount;
                }
                if (timers > _timerBase && pending == null) pending = Stopwatch.StartNew();
                if (timers <= _timerBase || pending.Elapsed >= TimeSpan.FromSeconds(2.5))
                {
                    _timerBase = timers;
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>What Forms.Init gives Xamarin.Forms on a device: the UI thread, timers, hashes, named sizes,
    /// streams and Device.OpenUri.</summary>
    sealed class HostPlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly UiDispatcher _ui;
        readonly HashSet<Timer> _timers = new HashSet<Timer>();
        readonly Action<Uri> _openUri;
        readonly Action _quit;

        public HostPlatformServices(UiDispatcher ui, Action<Uri> openUri, Action quit)
        {
            _ui = ui; _openUri = openUri; _quit = quit;
        }

        public bool IsInvokeRequired => !_ui.IsUiThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(_ => action(), null);
        public Ticker CreateTicker() => new HostTicker(_ui);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        // Android's default sizes (sp) for the named font sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile) return File.OpenRead(uri.LocalPath);
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();

        // The app's own storage (image cache, Application.Properties) in a folder under the temp directory.
        sealed class FolderStore : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(Path.GetTempPath(), "dradevo-store");
            static string P(string path) => Path.Combine(Root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(P(path)));
                return Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
            }
        }

        public void OpenUriAction(Uri uri) => _openUri(uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(__ =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else lock (_timers) { _timers.Remove(timer); timer.Dispose(); }
            }, null), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            lock (_timers) _timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => _quit();

        // No native views: every view measures as one line of text across the phone's width.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(double.IsInfinity(widthConstraint) ? 360 : widthConstraint, 20));
    }

    /// <summary>A ticker that reports the system animations as off, so awaited animations
    /// (ScaleTo, FadeTo ...) finish at once; if a timeout is inserted anyway it ticks on the UI thread.</summary>
    sealed class HostTicker : Ticker
    {
        readonly UiDispatcher _ui;
        Timer _timer;
        public HostTicker(UiDispatcher ui) { _ui = ui; }
        public override bool SystemEnabled => false;
        protected override void EnableTimer() =>
            _timer = new Timer(_ => _ui.Post(__ => SendSignals(16), null), null, 16, 16);
        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>A 1080x1920 phone at 3x (360x640 dp).</summary>
    sealed class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>The Device.Styles the Android platform provides.</summary>
    sealed class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, double size) => dictionary[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return dictionary;
        }
    }
}
