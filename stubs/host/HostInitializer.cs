// Stands in for the Android host's AndroidInitializer (velterio/src/Android/AndroidInitializer.cs)
// and the Android services it registers, done with this machine's files and console: the device
// (AndroidDevice), folders (AndroidDirectoryManager), insets (SafeAreaInsetProvider), keyboard
// (AndroidKeyboardService), user agent (AndroidUserAgentProvider), gallery (AndroidGalleryService),
// the Bluetooth GPS receiver (AndroidGpsBluetoothService), PDF saving (PDFSaveAndOpen), location
// (GetGeo) and push notifications (AndroidNotificationService).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using alveTo;
using CSharpFunctionalExtensions;
using Microsoft.Azure.NotificationHubs;
using miroTro;
using Prism;
using Prism.Ioc;
using valmeRa.Network;
using valmeRa.Wcf;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using velterio.Common.UI.Services;
using velterio.Services;
using velterio.Services.Location;
using velterio.Services.PDF;
using Xamarin.Essentials;

namespace velterio.Host
{
    public class HostInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IPDFSaveAndOpen, HostPdfSaveAndOpen>();
            containerRegistry.Register<IGpsBluetoothService, HostGpsBluetoothService>();
            containerRegistry.Register<IUserAgentProvider, HostUserAgentProvider>();
            containerRegistry.Register<IWcfProxyFactory, WcfProxyFactory>();
            containerRegistry.Register<INotificationService, HostNotificationService>();
            containerRegistry.Register<IDirectoryManager, HostDirectoryManager>();
            containerRegistry.Register<ISafeAreaInsetProvider, HostSafeAreaInsetProvider>();
            containerRegistry.Register<IKeyboardService, HostKeyboardService>();
            containerRegistry.Register<IDevice, HostDevice>();
            containerRegistry.Register<IGalleryService, HostGalleryService>();
            // One object serves all three geo interfaces, so they share location state.
            containerRegistry.RegisterInstance<IGetGeoService>(HostGeo.Current);
            containerRegistry.RegisterInstance<ILastKnownGeo>(HostGeo.Current);
            containerRegistry.RegisterInstance<IGeoAddressConverter>(HostGeo.Current);
        }
    }

    /// <summary>The app data folder, a device key made once and kept in it, and the app's version name.</summary>
    public class HostDevice : IDevice
    {
        private static readonly object KeyLock = new object();

        public string AppPath => FileSystem.AppDataDirectory;

        public string UniqueDeviceKey
        {
            get
            {
                var path = Path.Combine(FileSystem.AppDataDirectory, "device.key");
                lock (KeyLock)
                {
                    if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                    return File.ReadAllText(path).Trim();
                }
            }
        }

        public string AppVersion => Platform.AppContext.PackageManager.GetPackageInfo(Platform.AppContext.PackageName, 0).VersionName;
    }

    /// <summary>Internal folders under the app data folder; external ones under "external" beside it.</summary>
    public class HostDirectoryManager : IDirectoryManager
    {
        public string CreateExternalDirectoryIfNecessary(string folderName) =>
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(FileSystem.AppDataDirectory), "external", folderName)).FullName;

        public string CreateInternalDirectoryIfNecessary(string folderName) =>
            Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, folderName)).FullName;
    }

    /// <summary>A console has no status bar or gesture bar to keep clear of.</summary>
    public class HostSafeAreaInsetProvider : ISafeAreaInsetProvider
    {
        public float TopInset => 0;

        public float BottomInset => 0;
    }

    /// <summary>Lines are typed at the console, so no on-screen keyboard is ever shown.</summary>
    public class HostKeyboardService : IKeyboardService
    {
        public bool HideKeyboardIfShown() => false;
    }

    public class HostUserAgentProvider : IUserAgentProvider
    {
        public Task<string> GetUserAgentAsync() =>
            Task.FromResult($"velterio/{new HostDevice().AppVersion} ({RuntimeInformation.OSDescription})");
    }

    /// <summary>Gallery images are files of this machine.</summary>
    public class HostGalleryService : IGalleryService
    {
        public async Task<Stream> GetImageStreamAsync(string filePath, CancellationToken token)
        {
            var copy = new MemoryStream();
            using (var file = File.OpenRead(filePath))
            {
                await file.CopyToAsync(copy, 81920, token);
            }
            copy.Position = 0;
            return copy;
        }
    }

    /// <summary>
    /// A paired receiver is played by a file of NMEA sentences named by VELTERIO_GPS_NMEA; without
    /// it, no receiver is paired.
    /// </summary>
    public class HostGpsBluetoothService : IGpsBluetoothService
    {
        public const string Variable = "VELTERIO_GPS_NMEA";
        private Stream _stream;

        public Task<Result<Stream>> ConnectAsync()
        {
            var path = Environment.GetEnvironmentVariable(Variable);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return Task.FromResult(Result.Failure<Stream>($"No Bluetooth GPS receiver is paired (set {Variable} to a file of NMEA sentences)."));
            }
            Disconnect();
            _stream = File.OpenRead(path);
            return Task.FromResult(Result.Success(_stream));
        }

        public void Disconnect()
        {
            _stream?.Dispose();
            _stream = null;
        }
    }

    /// <summary>Writes the PDF into the "PDF" folder of the app data folder and names the file on the console.</summary>
    public class HostPdfSaveAndOpen : IPDFSaveAndOpen
    {
        public async Task SaveAndView(string fileName, MemoryStream stream, PDFOpenContext context)
        {
            var path = Path.Combine(new HostDirectoryManager().CreateInternalDirectoryIfNecessary("PDF"), Path.GetFileName(fileName));
            using (var file = File.Create(path))
            {
                stream.Position = 0;
                await stream.CopyToAsync(file);
            }
            Console.WriteLine($"[pdf] {path} ({(context == PDFOpenContext.InApp ? "open in the app" : "open with an app of your choice")})");
        }
    }

    /// <summary>
    /// The device's position: VELTERIO_POSITION ("lat,lon") or the console's "geo lat,lon";
    /// addresses are converted by the app's GeoAddressConverter.
    /// </summary>
    public class HostGeo : IGetGeoService, ILastKnownGeo, IGeoAddressConverter
    {
        public const string Variable = "VELTERIO_POSITION";
        public static HostGeo Current { get; } = new HostGeo();
        private readonly GeoAddressConverter _converter = new GeoAddressConverter();
        private string _position = Environment.GetEnvironmentVariable(Variable);

        public Geolocation LastKnownGeo { get; private set; } = Geolocation.Unknown;

        /// <summary>Sets the position that the next fix reports.</summary>
        public Result<Geolocation> SetPosition(string position) =>
            Geolocation.GetPositionFromString(position).Tap(_ => _position = position);

        public Task<Result<Geolocation>> GetGeoAsync(bool accurate)
        {
            if (string.IsNullOrEmpty(_position))
            {
                return Task.FromResult(Result.Failure<Geolocation>($"No position: set {Variable} or type geo lat,lon"));
            }
            var fix = Geolocation.GetPositionFromString(_position)
                .Map(p => new Geolocation(p.Latitude, p.Longitude, accurate ? 5 : 50, DateTime.Now));
            if (fix.IsSuccess) LastKnownGeo = fix.Value;
            return Task.FromResult(fix);
        }

        public Task<Result<Geolocation>> GetPositionFromAddress(string address) => _converter.GetPositionFromAddress(address);

        public Task<Result<string>> GetAddressFromPosition(Geolocation position) => _converter.GetAddressFromPosition(position);
    }

    /// <summary>
    /// No push service reaches this machine: a notification given to Receive (the console's
    /// "notify") goes to the registered handler and is then tapped, as a user would.
    /// </summary>
    public class HostNotificationService : NotificationServiceBase
    {
        private static RegistrationDescription _registration;

        public HostNotificationService(Lazy<IErrorLogger> errorLogger, INotificationReceivedHandler notificationReceivedHandler)
            : base(errorLogger, notificationReceivedHandler)
        {
        }

        public async Task ReceiveAsync(Notification notification)
        {
            Console.WriteLine($"[notification] {notification.Title}: {notification.Body}");
            try
            {
                await _notificationReceivedHandler.HandleNotificationReceivedAsync(notification.MetaData);
                await HandleNotificationTappedAsync(notification);
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }

        public override async Task<bool> RegisterPnsAsync(string pnsHandle)
        {
            try
            {
                SaveRegistration(await Client.UpdateRegistrationAsync(new HostRegistration { PnsHandle = pnsHandle, Tags = new HashSet<string>() }));
                return true;
            }
            catch (Exception e)
            {
                LogError(e);
                return false;
            }
        }

        protected override INotificationTappedHandler ResolveTapped(Type type) =>
            (INotificationTappedHandler)typeof(IContainerProvider).GetMethod(nameof(IContainerProvider.Resolve)).MakeGenericMethod(type).Invoke(ContainerLocator.Container, null);

        protected override void SaveRegistration(RegistrationDescription registrationDescription) => _registration = registrationDescription;

        protected override RegistrationDescription GetRegistration() => _registration;

        private sealed class HostRegistration : RegistrationDescription
        {
            public string PnsHandle { get; set; }
        }
    }
}
