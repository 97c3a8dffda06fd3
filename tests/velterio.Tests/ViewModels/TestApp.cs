using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using alveTo;
using CSharpFunctionalExtensions;
using Prism;
using Prism.Ioc;
using valmeRa.Wcf;
using velterio.Common.Services.Device;
using velterio.Common.UI.Services;
using velterio.Services;
using velterio.Services.Location;
using velterio.Services.PDF;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace velterio.Tests.ViewModels
{
    /// <summary>
    /// The app as the program starts it (App with the host's initializer), on a fresh data
    /// folder, against the back end's stand-in.
    /// Alerts are answered with their first button and kept.
    /// </summary>
    sealed class TestApp : IDisposable
    {
        private readonly string _dataFolder = TestSetup.DataFolder;
        private readonly string _home = Environment.GetEnvironmentVariable("HOME");
        public readonly List<(string Title, string Message)> Alerts = new List<(string, string)>();

        public TestApp()
        {
            // SharedSqlite keeps the database in the personal documents folder, which .NET takes
            // from HOME here: both point at a fresh folder, as the host does.
            var root = Path.Combine(Path.GetTempPath(), "velterio-app-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("VELTERIO_DATA_DIR", root);
            Environment.SetEnvironmentVariable("HOME", root);
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, alert) =>
            {
                lock (Alerts) Alerts.Add((alert.Title, alert.Message));
                alert.SetResult(true);
            });
            App = new velterio.App(new velterio.Host.HostInitializer());
            // As a renderer would, so that the pages show their alerts.
            App.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Application.MainPage)) App.MainPage.IsPlatformEnabled = true; };
            if (App.MainPage != null) App.MainPage.IsPlatformEnabled = true;
        }

        public velterio.App App { get; }

        public T Resolve<T>() => App.Container.Resolve<T>();

        /// <summary>The page the user sees.</summary>
        public Page Top
        {
            get
            {
                var modals = App.MainPage?.Navigation.ModalStack;
                var top = modals?.Count > 0 ? modals.Last() : App.MainPage;
                return top is NavigationPage navigation ? navigation.CurrentPage : top;
            }
        }

        public static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(x => new[] { x }.Concat(Descendants(x)));

        public static async Task Until(Func<bool> condition)
        {
            for (var waited = 0; !condition(); waited += 20)
            {
                if (waited > 20000) throw new TimeoutException();
                await Task.Delay(20);
            }
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            Environment.SetEnvironmentVariable("VELTERIO_DATA_DIR", _dataFolder);
            Environment.SetEnvironmentVariable("HOME", _home);
        }
    }
}
