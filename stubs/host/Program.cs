// Stands in for the Android host's MainActivity (velterio/src/Android/MainActivity.cs), the
// program's start on this machine: it sets the platform that Forms.Init would, the display sizes
// of a common phone (1080 x 2160 pixels at density 2.625), the dialogs' presenter and the
// renderers' hooks, creates App with the host's initializer, and runs the console until the end
// of its input.
using System;
using System.IO;
using System.Linq;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace velterio.Host
{
    public static class Program
    {
        public static int Main()
        {
            var loop = new MainLoop();
            var console = Start(loop, Console.In, Console.Out);
            console.Run(() =>
            {
                var app = new App(new HostInitializer());
                app.SendStart();
            });
            return 0;
        }

        /// <summary>Everything MainActivity does before LoadApplication, and the console that plays the screen.</summary>
        public static ConsoleRenderer Start(MainLoop loop, TextReader input, TextWriter output)
        {
            // SharedSqlite keeps the app's database in the personal documents folder, on Android a
            // folder of the app's own; .NET here takes it as $HOME/Documents (empty when that is
            // missing), so HOME is pointed at the app data folder's root, once that root is pinned
            // (it is itself found from HOME when VELTERIO_DATA_DIR is unset).
            var root = Path.GetDirectoryName(FileSystem.AppDataDirectory);
            Environment.SetEnvironmentVariable(FileSystem.DataDirVariable, root);
            Environment.SetEnvironmentVariable("HOME", root);
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));

            Device.PlatformServices = new HostPlatform(loop);
            System.Net.Http.HttpClient.DefaultProxy = new HostNetwork();
            DependencyService.Register<ISystemResourcesProvider, HostResources>();

            const double density = 2.625;
            App.DisplayScreenWidth = 1080 / density;
            App.DisplayScreenHeight = 2160 / density;
            App.DisplayScaleFactor = density;
            App.DisplayMinLength = Math.Min(App.DisplayScreenWidth, App.DisplayScreenHeight);

            var console = new ConsoleRenderer(loop, input, output);
            HostRenderers.Attach(console);
            console.GoBack = () => ContainerLocator.Container.Resolve<INavigationService>().GoBackAsync();
            MediaPicker.ChoosePhoto = () => console.AskAsync("photo: the path of an image file (answer nothing to cancel)");
            FilePicker.ChooseFile = () => console.AskAsync("file: the path of a file (answer nothing to cancel)");
            console.Commands["geo"] = position => output.WriteLine(HostGeo.Current.SetPosition(position).IsSuccess ? "[geo] " + position : "[geo] not lat,lon: " + position);
            console.Commands["offline"] = _ => Connectivity.RaiseConnectivityChanged(NetworkAccess.None);
            console.Commands["online"] = _ => Connectivity.RaiseConnectivityChanged(NetworkAccess.Internet);
            console.Commands["sleep"] = _ => Application.Current.SendSleep();
            console.Commands["resume"] = _ => Application.Current.SendResume();
            console.Commands["notify"] = text => _ = ((HostNotificationService)ContainerLocator.Container.Resolve<miroTro.INotificationService>())
                .ReceiveAsync(new miroTro.Notification { Title = text, Body = text, MetaData = text.Split(' ').Where(w => w.Contains('=')).ToDictionary(w => w.Split('=')[0], w => w.Split('=')[1]) });
            return console;
        }
    }
}
