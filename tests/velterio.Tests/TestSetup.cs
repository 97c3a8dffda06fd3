using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace velterio.Tests
{
    /// <summary>
    /// Points the app data folder at a fresh temporary folder and gives Xamarin.Forms a plain
    /// platform, so views and applications can be made off a device.
    /// </summary>
    static class TestSetup
    {
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "velterio-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Initialise()
        {
            Environment.SetEnvironmentVariable("VELTERIO_DATA_DIR", DataFolder);
            Device.PlatformServices = new PlainPlatform();
            DependencyService.Register<ISystemResourcesProvider, velterio.Host.HostResources>();
        }

        class PlainPlatform : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// At once, on the caller's thread, but one at a time, as on a single main thread.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action)
            {
                lock (this)
                {
                    action();
                }
            }
            public Ticker CreateTicker() => null;
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input;
            public string GetMD5Hash(string input) => input;
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) { }
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        }
    }
}
