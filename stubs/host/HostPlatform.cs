// Stands in for Xamarin.Forms' Android platform (what Forms.Init sets up in MainActivity) and the
// Android main looper: RuntimePlatform Android, one main thread that runs posted work in order
// (awaits made on it come back to it), timers and animation ticks that fire on it, Android's
// named font sizes, named colours, and the system resources that Application asks for.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace velterio.Host
{
    /// <summary>
    /// The main thread: Run takes posted work one item at a time until Stop. It counts the async
    /// void methods started on it that have not finished, so the console knows when a tap's work
    /// is done.
    /// </summary>
    public sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private int _operations;
        private Thread _thread;
        private volatile bool _stopped;

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public int PendingOperations => Volatile.Read(ref _operations);

        /// <summary>Any exception that escapes posted work; Android would end the app, this shows it.</summary>
        public Action<Exception> Unhandled { get; set; } = e => Console.WriteLine("[error] " + e);

        public void Post(Action action) => _queue.Add(action);

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) throw error;
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs on the calling thread, which becomes the main thread; onIdle runs after each 100 ms
        /// with nothing to do, with the number of such turns in a row.
        /// </summary>
        public void Run(Action<int> onIdle)
        {
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            var idle = 0;
            while (!_stopped)
            {
                var action = _queue.TryTake(out var posted, 100) ? posted : null;
                idle = action == null ? idle + 1 : 0;
                try
                {
                    if (action != null) action();
                    else onIdle(idle);
                }
                catch (Exception e)
                {
                    Unhandled(e);
                }
            }
        }

        public void Stop() => _stopped = true;
    }

    public sealed class HostPlatform : IPlatformServices
    {
        private readonly MainLoop _loop;

        public HostPlatform(MainLoop loop)
        {
            _loop = loop;
        }

        public bool IsInvokeRequired => !_loop.IsMainThread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _loop.Post(action);

        public Ticker CreateTicker() => new LoopTicker(_loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>Android's sizes, in scaled pixels.</summary>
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

        /// <summary>A colour named as Xamarin.Forms' Color fields are (e.g. "Red"); others are Default.</summary>
        public Color GetNamedColor(string name)
        {
            var field = typeof(Color).GetField(name ?? "", BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            return field?.GetValue(null) is Color color ? color : Color.Default;
        }

        /// <summary>Image sources by address; only this machine is reached.</summary>
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (!uri.IsLoopback) throw new NotSupportedException($"Only 127.0.0.1 is reached from here, not {uri.Host}.");
            using (var client = new HttpClient())
            {
                return new MemoryStream(await client.GetByteArrayAsync(uri));
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine($"[open] {uri}");

        /// <summary>Calls back on the main thread after each interval until the callback answers false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _loop.Post(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public void QuitApplication() => _loop.Stop();

        /// <summary>Nothing is drawn, so nothing takes room.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        private sealed class LoopTicker : Ticker
        {
            private readonly MainLoop _loop;
            private Timer _timer;

            public LoopTicker(MainLoop loop)
            {
                _loop = loop;
            }

            protected override void EnableTimer() =>
                _timer = new Timer(_ => _loop.Post(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }

    /// <summary>The system styles a platform hands to Application.Resources; none here.</summary>
    public sealed class HostResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
