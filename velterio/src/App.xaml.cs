/*
 * Starts the Prism and Xamarin.Forms application: it registers pages, services and question cells
 * with the DryIoc container, creates the SQLite tables, then opens the login or home page. Prism
 * calls RegisterTypes before OnInitialized, so the container is filled and _container is set
 * before any startup step resolves a service. OnInitialized runs its steps strictly in order, and
 * the last step is an auto-logout check. OnSleep records when the app was last used and OnResume
 * checks that time for auto-logout; each also publishes AppStateChangedEvent with false or true.
 * Static members such as Database, Images, Bind and Resolve make this state reachable from code
 * that has no container.
 */
using System;
using System.Threading.Tasks;
using DryIoc;
using velterio.AppServices;
using velterio.Common;
using velterio.Common.AnalyticsLogger;
using velterio.Common.ErrorLogger;
using velterio.Common.UI.Pages;
using velterio.Common.UI.Services;
using velterio.Data;
using velterio.Logger.AnalyticsLogger;
using velterio.Models;
using velterio.Services.Clipboard;
using velterio.Services.Database;
using velterio.Services.Dialog;
using velterio.Services.Encryption;
using valmeRa.Network;
using velterio.Services.Notifications;
using velterio.Services.Online;
using velterio.Services.Time;
using velterio.Validation;
using velterio.ViewModels;
using velterio.Views;
using velterio.Views.QuestionCell;
using velterio.Views.ViewCells;
using dalvaNex.Accounts;
using dalvaNex.Common;
using dalvaNex.Entities;
using dalvaNex.Extensions;
using dalvaNex.Files;
using dalvaNex.Forms;
using dalvaNex.LockService;
using dalvaNex.OfflineMaps;
using dalvaNex.OnlineFiles;
using dalvaNex.StartupActions;
using alveTo;
using alveTo.OfflineMaps;
using alveTo.UI.MapSelector;
using alveTo.UI.ViewModels.Maps;
using sysaVia.UI.Barcode;
using sysaVia.UI.Lookup;
using miroTro;
using Prism;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using velterio.Android.Events;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using CatalogDownloader = valmeRa.Downloader.CatalogDownloader;
using IAttachmentDownloader = valmeRa.Downloader.IAttachmentDownloader;
using ICatalogDownloader = valmeRa.Downloader.ICatalogDownloader;
using IEntityDownloader = valmeRa.Downloader.IEntityDownloader;
using IFormDownloader = valmeRa.Downloader.IFormDownloader;
using IInspectInfoGetter = valmeRa.Downloader.IInspectInfoGetter;
using IListDownloader = valmeRa.Downloader.IListDownloader;
using ISystemConfigDownloader = valmeRa.Downloader.ISystemConfigDownloader;

namespace velterio
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// The display metrics start at zero, and no code here writes them.
        /// </summary>
        public static double DisplayScreenWidth = 0d;
        public static double DisplayScreenHeight = 0d;
        public static double DisplayScaleFactor = 0d;
        public static double DisplayMinLength = 0d;
        /// <summary>
        /// A public mutable static that starts as null; any code can read or overwrite it.
        /// </summary>
        public static string globCatName = null;
        /// <summary>
        /// Created when the type is first used, unlike Images and Bind, which stay null until
        /// OnInitialized assigns them.
        /// </summary>
        public static BaseLayouts Layouts { get; private set; } = new BaseLayouts();

        /// <summary>
        /// Set in RegisterTypes and read by the static Resolve&lt;T&gt;; calling Resolve before
        /// RegisterTypes has run throws NullReferenceException.
        /// </summary>
        private static IContainerProvider _container;
        /// <summary>
        /// Holds default(DateTime) until the first OnSleep, so the auto-logout check at startup
        /// receives DateTime.MinValue.
        /// </summary>
        private DateTime _appLastUsed;

        /// <summary>
        /// Assigned at the end of InitialiseRepositories and null before it.
        /// </summary>
        public static PsItemDatabase Database { get; private set; }
        public static BaseImages Images { get; private set; }
        public static ProgressBindings Bind { get; private set; }

        /// <summary>
        /// The platform initializer is passed to Prism so the platform project can add its own
        /// registrations to the same container.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer)
        {
        }

        /// <summary>
        /// This is async void, so its exceptions reach the synchronization context and are not
        /// returned to any caller. Each await pauses the later steps, so navigation and the
        /// auto-logout check run only after the tables exist and file migration has finished.
        /// </summary>
        protected override async void OnInitialized()
        {
            InitializeComponent();
            // CSharpFunctionalExtensions joins the messages of combined failed Results with this
            // separator, so one error string can be split back on "@@@".
            CSharpFunctionalExtensions.Result.Configuration.ErrorMessagesSeparator = "@@@";
            InitSpacingBar();
            InitialiseRepositories();
            await FileMigrator.Current.MigrateIfNeededAsync();
            // LoginAppService is a singleton, so the login state set up here is the one that
            // InitNavigation reads through CurrentLogin.
            Container.Resolve<LoginAppService>().Initialise();
            Images = new BaseImages();
            Bind = new ProgressBindings();
            InitNotifications();
            InitQueuedUploads();
            // InitNavigation is async void and is not awaited, so the auto-logout check below can
            // start before the first page has finished loading.
            InitNavigation();
            // The same check also runs on resume; at startup it receives the default _appLastUsed.
            await AutomaticOnResume();
        }

        /// <summary>
        /// Empty: no notification setup happens at startup.
        /// </summary>
        private void InitNotifications()
        {
        }

        /// <summary>
        /// Public and mutable, but InitSpacingBar always resets it to 0.
        /// </summary>
        public static int _spacingBarHeight = 0;

        private void InitSpacingBar()
        {
            // The chained assignment sets both the field and the local to 0, so the resource below
            // gets no top inset.
            var side = _spacingBarHeight = 0;

            // XAML can look up this Thickness by the key "iosThickness"; its only non-zero edge
            // would be the top.
            Resources.Add("iosThickness", new Thickness(0, side, 0, 0));
        }

        /// <summary>
        /// Absolute URIs that begin with "/" replace the whole navigation stack, so after an
        /// auto-logout the user cannot go back to earlier pages. The route keys match the type
        /// names registered in RegisterNavigation.
        /// </summary>
        private async void InitNavigation()
        {
            if (Container.Resolve<LoginAppService>().CurrentLogin == null)
            {
                await NavigationService.NavigateAsync("/LoginView");
            }
            else
            {

                // HomeView is wrapped in a NavigationPage, so pages opened from home can be pushed
                // onto a stack.
                var homePage = "/NavigationPage/HomeView";
                await NavigationService.NavigateAsync(homePage);
            }
        }

        private void InitQueuedUploads()
        {
            // Removing the handler before adding it keeps a single subscription even if this
            // method runs more than once.
            Connectivity.ConnectivityChanged -= ConnectivityChangedEvent;
            Connectivity.ConnectivityChanged += ConnectivityChangedEvent;
        }

        /// <summary>
        /// The work runs on a thread-pool thread. Only NetworkAccess.Internet starts uploads; None,
        /// Local, ConstrainedInternet and Unknown do nothing.
        /// </summary>
        private async void ConnectivityChangedEvent(object sender, ConnectivityChangedEventArgs args)
        {
            await Task.Run(async () => {
                if (args.NetworkAccess == NetworkAccess.Internet)
                {
                    // UploadQueueService is a singleton, so every connectivity change works on the
                    // same queue.
                    await Container.Resolve<UploadQueueService>().AttemptQueuedUploads();
                }
            });
        }


        /// <summary>
        /// Navigation pages and shared services are registered through Prism's abstraction. The
        /// cell registrations need DryIoc-specific setup, so they use the underlying container.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            
            RegisterNavigation(containerRegistry);
            RegisterServices(containerRegistry);
            
            var container = containerRegistry.GetContainer();
            // Captures the same container that Prism resolves from, so the static Resolve<T>
            // returns the same singletons as injection does.
            _container = Container;

            RegisterMemoryLeakPreventionItems(container);
        }

        private void RegisterMemoryLeakPreventionItems(IContainer container)
        {
            // RegisterMany registers the class and its implemented service types under one
            // singleton factory, so each of those types resolves to the one instance.
            container.RegisterMany<LoginAppService>(Reuse.Singleton);
            // Each question cell is transient. allowDisposableTransient stops DryIoc from
            // rejecting disposable transients; the container does not track or dispose these
            // cells. asResolutionCall makes each cell be resolved through its own call instead of
            // being inlined into a parent's construction.
            container.Register<AddressCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<AutomaticCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<BarcodeCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<BluetoothGeoCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<CheckboxCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<CheckButtonCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<DatePickerCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<DropDownCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<EditorCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<EmptyCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<FreeTextCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<GeoCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<NumberFieldCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<RadioBoxCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<SketchCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<TimePickerCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<DateTimePickerCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
            container.Register<CounterCell>(setup: Setup.With(asResolutionCall: true, allowDisposableTransient: true));
        }

        /// <summary>
        /// Register gives a new instance for each resolve. The RegisterSingleton group at the end
        /// shares one instance app-wide, so the repositories, upload queue and loggers keep state
        /// across pages.
        /// </summary>
        private void RegisterServices(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IDialogService, velterio.Services.Dialog.DialogService>();
            containerRegistry.Register<IClipboardService, ClipboardService>();
            containerRegistry.Register<GlobalUIInfoFacade>();
            containerRegistry.Register<velterio.Common.UI.Services.IIconSizeAccessor, IconSizeAccessor>();
            containerRegistry.Register<velterio.Common.UI.Services.IColorAccessor, ColorAccessor>();
            containerRegistry.Register<ITimeService, TimeService>();
            containerRegistry.Register<alveTo.IDgpsInputHandler, alveTo.DgpsGetter>();
            containerRegistry.Register<valmeRa.AccountService.IAccountService, valmeRa.AccountService.AccountService>();
            containerRegistry.Register<valmeRa.UpdateChecker.IUpdateChecker, valmeRa.UpdateChecker.UpdateChecker>();
            containerRegistry.Register<ISystemConfigDownloader, valmeRa.Downloader.SystemConfigDownloader>();
            containerRegistry.Register<IUploadAppService, velterio.AppServices.UploadAppService>();
            containerRegistry.Register<IEntityDownloader, valmeRa.Downloader.EntityDownloader>();
            containerRegistry.Register<IFormDownloader, valmeRa.Downloader.FormDownloader>();
            containerRegistry.Register<ICatalogDownloader, valmeRa.Downloader.CatalogDownloader>();
            containerRegistry.Register<IAttachmentDownloader, valmeRa.Downloader.AttachmentDownloader>();
            containerRegistry.Register<valmeRa.Downloader.IInspectInfoGetter, velterio.Services.Online.InspectInfoGetter>();
            containerRegistry.Register<valmeRa.Persistence.IPersistenceService, velterio.Services.Online.PersistenceService>();
            containerRegistry.Register<valmeRa.Downloader.IListDownloader, valmeRa.Downloader.ListDownloader>();
            containerRegistry.Register<WriteToFileService>();
            containerRegistry.Register<valmeRa.IOnlineFileRepository, ServerFileIdWriteRepository>();
            containerRegistry.Register<DatabaseLockService>();
            containerRegistry.Register<IEncryptionService, velterio.Services.Encryption.MD5EncryptionService>();
            containerRegistry.Register<LookupAppService>();
            containerRegistry.Register<valmeRa.Lookup.ILookupGateway, valmeRa.Lookup.LookupGateway>();
            containerRegistry.Register<valmeRa.Upload.IUploadGateway, valmeRa.Upload.UploadGateway>();
            containerRegistry.Register<sysaVia.FileFormServices.IClaimIdService, dalvaNex.Files.ClaimIdService>();
            containerRegistry.Register<valdeLio.Validations.IValidationComposer, valdeLio.Validations.ValidationComposer>();

            // Services that offline maps use to fetch, store, read and select tiles; all of them
            // are transient.
            containerRegistry.Register<IMapsHttpClientGetter, MapsHttpClientGetter>();
            containerRegistry.Register<OfflineMapAppService>();
            containerRegistry.Register<MapTileDownloader>();
            containerRegistry.Register<SaveMapTileToFile>();
            containerRegistry.Register<ReadMapTileFromFile>();
            containerRegistry.Register<GetTilesInBounds>();
            containerRegistry.Register<IOfflineMapRepository, DomainOfflineMapRepository>();
            containerRegistry.Register<GeoToDatabaseMapper>();
            containerRegistry.Register<IMapSelector, MapSelector>();

            containerRegistry.Register<INotificationReceivedHandler, NotificationHandlerService>();

            // From here down, each type is a singleton.
            containerRegistry.RegisterSingleton<valmeRa.Connection.IConnectionService, valmeRa.Connection.ConnectionService>();
            containerRegistry.RegisterSingleton<IErrorLogger, velterio.Logger.ErrorLogger.ErrorLogger>();
            containerRegistry.RegisterSingleton<IAnalyticsLogger, velterio.Logger.AnalyticsLogger.AnalyticsLogger>();
            containerRegistry.RegisterSingleton<UploadQueueService>();
            containerRegistry.RegisterSingleton<dalvaNex.Files.FileRepository>();
            containerRegistry.RegisterSingleton<EntityReadRepository>();
            containerRegistry.RegisterSingleton<EntityWriteRepository>();
            containerRegistry.RegisterSingleton<EntityGetter>();
            containerRegistry.RegisterSingleton<AccountRepository>();
            containerRegistry.RegisterSingleton<FormReadRepository>();
            containerRegistry.RegisterSingleton<FormWriteRepository>();
            containerRegistry.RegisterSingleton<IPlatformSqlite, SharedSqlite>();
            containerRegistry.RegisterSingleton<AsyncDuplicateLock>();
            // Publishers and subscribers of AppStateChangedEvent must share this one aggregator,
            // or OnSleep and OnResume events would not reach listeners.
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<QuestionCellFactory>();
            containerRegistry.RegisterSingleton<SubCellFactory>();
        }

        /// <summary>
        /// For code that cannot take constructor injection; it uses the container captured in
        /// RegisterTypes.
        /// </summary>
        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Lets subscribers know the app is in the foreground again; OnSleep publishes false.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            Container.Resolve<IEventAggregator>().GetEvent<AppStateChangedEvent>().Publish(true);
            // Awaited on the UI thread, as the start-up path does, because it may navigate and
            // show an alert.
            await AutomaticOnResume();
        }

        /// <summary>
        /// OnStartup runs each time, on launch and on every resume. AttemptAutoLogout receives the
        /// time of the last OnSleep. When it returns true, InitNavigation finds no current login
        /// and routes to "/LoginView", then an alert explains the logout. InitNavigation is not
        /// awaited, so the alert is requested while that navigation may still be running.
        /// </summary>
        private async Task AutomaticOnResume()
        {
            var startupAppService = Container.Resolve<StartupAppService>();
            startupAppService.OnStartup();
            var logoutResult = startupAppService.AttemptAutoLogout(_appLastUsed);
            if (logoutResult)
            {
                InitNavigation();
                await Container.Resolve<IDialogService>().ShowAlertAsync("Auto Logout", "Your account has been set to automatically log out to prevent others from accidentally using it.", "Okay");
            }
        }

        /// <summary>
        /// Empty: startup work is done in OnInitialized instead.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
            Container.Resolve<IEventAggregator>().GetEvent<AppStateChangedEvent>().Publish(false);
            // UTC is stored, so a time-zone change while the app is asleep does not change the
            // elapsed time the resume check sees.
            _appLastUsed = DateTime.UtcNow;
        }

        /// <summary>
        /// Empty: calling it cancels nothing.
        /// </summary>
        public static void CancelNotifications()
        {
        }

        /// <summary>
        /// With no explicit name, each page is registered under its type name, such as "LoginView",
        /// "HomeView" and "NavigationPage", and these are the keys used in URIs. Pages given a
        /// view-model type are bound to that view model when navigated to.
        /// </summary>
        private void RegisterNavigation(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<Xamarin.Forms.NavigationPage>();
            containerRegistry.RegisterForNavigation<PhotoFormPage>();
            containerRegistry.RegisterForNavigation<SketchPage>();
            containerRegistry.RegisterForNavigation<InAppWebPageView>();
            containerRegistry.RegisterForNavigation<AttachmentView, AttachmentViewModel>();
            containerRegistry.RegisterForNavigation<CatalogView, CatalogViewModel>();
            containerRegistry.RegisterForNavigation<HomeView, HomeViewModel>();
            containerRegistry.RegisterForNavigation<DropdownView, DropdownViewModel>();
            containerRegistry.RegisterForNavigation<LoginView, LoginViewModel>();
            containerRegistry.RegisterForNavigation<MainMenuView, MainMenuViewModel>();
            containerRegistry.RegisterForNavigation<ResultsView, ResultsViewModel>();
            containerRegistry.RegisterForNavigation<DeveloperMenuView, DeveloperMenuViewModel>();
            containerRegistry.RegisterForNavigation<MapPageView, MapPageViewModel>();
            containerRegistry.RegisterForNavigation<AllResultsView, AllResultsViewModel>();
            containerRegistry.RegisterForNavigation<OfflineMapView, OfflineMapViewModel>();
            containerRegistry.RegisterForNavigation<SaveMapView, SaveOfflineMapViewModel>();
            containerRegistry.RegisterForNavigation<FormPage, FormPageViewModel>();
            containerRegistry.RegisterForNavigation<ObjectPage, ObjectPageViewModel>();
            containerRegistry.RegisterForNavigation<Cat3SubFormPage, Cat3SubformPageViewModel>();
            containerRegistry.RegisterForNavigation<ImageViewPage, ImageViewPageViewModel>();
            containerRegistry.RegisterForNavigation<sysaVia.UI.Barcode.BarcodeScannerPage, ScannerViewModel>();
            containerRegistry.RegisterForNavigation<velterio.geo.UI.Views.LayersPage, LayersPageViewModel>();
        }

        /// <summary>
        /// Must run before anything reads Database or the repositories, since it creates their
        /// tables on the shared IPlatformSqlite connection.
        /// </summary>
        private void InitialiseRepositories()
        {
            var connection = Container.Resolve<IPlatformSqlite>();
            connection.Connection.CreateTablesOnce(CreateFlags.None, new[] {
                typeof(FormCatalog),
                typeof(FormDefinition),
                typeof(FormSection),
                typeof(FormQuestion),
                typeof(dalvaNex.Forms.FormAttachment),
                typeof(Asset_),
                typeof(Job_),
                typeof(Business_),
                typeof(Project_),
                typeof(OptionList),
                typeof(OptionItem),
                typeof(LocalAccount) }
            );
            // The result tables use CreateFlags.AutoIncPK, so sqlite-net creates their primary
            // keys as auto-incrementing. The earlier batch of tables uses CreateFlags.None.
            connection.Connection.CreateTablesOnce(CreateFlags.AutoIncPK, new[] {
                typeof(ResultFile),
                typeof(ResultSection),
                typeof(ResultAnswer) }
            );
            // Each repository then creates its own tables on the same connection.
            ServerFileIdReadRepository.InitialiseTables(connection);
            EntityWriteRepository.InitialiseTables(connection);
            EntityReadRepository.InitialiseTables(connection);
            dalvaNex.Files.FileRepository.InitialiseTables(connection);
            FormReadRepository.InitialiseTables(connection);
            OfflineMapRepository.InitialiseTables(connection);
            ServerFileIdWriteRepository.InitialiseTables(connection);
            StartupActionRepository.InitialiseTables(connection);
            dalvaNex.Notifications.NotificationReadRepository.InitialiseTables(connection);
            // Built last, after every table exists, and exposed as the static App.Database.
            Database = new PsItemDatabase(connection);
        }
    }
}
