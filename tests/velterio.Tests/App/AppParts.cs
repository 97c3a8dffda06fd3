/*
 * Builds the app's services over one temporary database for tests. The constructor creates the
 * tables and repositories. Download, CreateFiles and Upload each return a newly assembled service
 * that shares those repositories, the database's locker, one event aggregator, and one set of
 * connection, error, device and proxy objects. Dispose releases the database.
 */
using System;
using dalvaNex.Accounts;
using dalvaNex.Entities;
using dalvaNex.Files;
using dalvaNex.Forms;
using dalvaNex.OnlineFiles;
using dalvaNex.StartupActions;
using Prism.Events;
using sysaVia.FileFormServices;
using valmeRa;
using valmeRa.AccountService;
using valmeRa.Connection;
using valmeRa.Downloader;
using valmeRa.Network;
using valmeRa.Persistence;
using valmeRa.Upload;
using valmeRa.Wcf;
using velterio.AppServices;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using velterio.Mappers;
using velterio.Services.Online;
using velterio.Tests.Network;
using velterio.Tests.Persistence;

namespace velterio.Tests.App
{
    /// <summary>
    /// The app services over a temporary database with the tables App creates, joined as App's
    /// container joins them, with the real connection check and proxies.
    /// </summary>
    sealed class AppParts : IDisposable
    {
        public readonly TempDatabase Db = new TempDatabase();
        public readonly EventAggregator Events = new EventAggregator();
        public readonly FormReadRepository Forms;
        public readonly EntityReadRepository Entities;
        public readonly AccountRepository Accounts;
        public readonly FileRepository Files;
        public readonly StartupActionRepository StartupActions;

        public AppParts()
        {
            // The tables must exist before the repositories below are built over the same
            // database.
            Db.Connection.CreateTable<FormCatalog>();
            Db.Connection.CreateTable<FormAttachment>();
            EntityWriteRepository.InitialiseTables(Db);
            Forms = new FormReadRepository(Db, new FormMapper(), Db.Locker);
            Entities = new EntityReadRepository(Db, Db.Locker);
            Accounts = new AccountRepository(Db, new AccountMapper(), Db.Locker);
            Files = new FileRepository(Db, new FileMapper(), Db.Locker);
            StartupActions = new StartupActionRepository(Db);
        }

        public void Dispose() => Db.Dispose();

        /// <summary>
        /// The value is built before the Lazy, so Value returns that same instance; this feeds
        /// constructors that take Lazy arguments.
        /// </summary>
        static Lazy<T> L<T>(T value) => new Lazy<T>(() => value);

        /// <summary>
        /// These four objects are made once per fixture and shared by every service it returns.
        /// </summary>
        readonly Lazy<IConnectionService> _connection = L<IConnectionService>(new ConnectionService());
        readonly Lazy<IErrorLogger> _errors = L<IErrorLogger>(new Errors());
        readonly Lazy<IDevice> _device = L<IDevice>(new Network.Device());
        readonly Lazy<IWcfProxyFactory> _proxies = L<IWcfProxyFactory>(new WcfProxyFactory());
        /// <summary>
        /// Each read of EventsL makes a new Lazy, but every one wraps the same Events.
        /// </summary>
        Lazy<IEventAggregator> EventsL => L<IEventAggregator>(Events);
        /// <summary>
        /// Each read of AccountService makes a new instance, built over the shared connection,
        /// error and proxy objects.
        /// </summary>
        AccountService AccountService => new AccountService(_connection, _errors, _proxies);

        public DownloadAppService Download()
        {
            // The persistence and inspect-info objects are shared by the five downloaders of one
            // Download call and made again on the next call.
            var persistence = L<IPersistenceService>(new PersistenceService(Accounts));
            var inspectInfo = L<IInspectInfoGetter>(new InspectInfoGetter(Forms, Entities));
            return new DownloadAppService(
                L<IFormDownloader>(new FormDownloader(_errors, _connection, persistence, inspectInfo, EventsL, _device, _proxies)),
                L<ICatalogDownloader>(new CatalogDownloader(_errors, _connection, persistence, inspectInfo, EventsL, _device, _proxies)),
                L<IEntityDownloader>(new EntityDownloader(_errors, _connection, persistence, inspectInfo, EventsL, _device, _proxies)),
                L<IAttachmentDownloader>(new AttachmentDownloader(_errors, _connection, EventsL, _device, _proxies, persistence)),
                L<IListDownloader>(new ListDownloader(_errors, _connection, persistence, inspectInfo, EventsL, _device, _proxies)),
                L<IAccountService>(AccountService), _device.Value, new FormWriteRepository(Db, Db.Locker), Forms,
                new WcfToDatabaseMapper(), new WcfToDomainMapper(), Accounts, new EntityWriteRepository(Db, Db.Locker), Events);
        }

        /// <summary>
        /// The claim-id service works over the same database as the file repository.
        /// </summary>
        public CreateFileAppService CreateFiles() => new CreateFileAppService(Forms, Files, new CreateFileService(new ClaimIdService(Db)));

        /// <summary>
        /// A connection passed in replaces only the check that UploadAppService makes itself. The
        /// UploadGateway still gets the fixture's _connection, so a test can, for example, make the
        /// service see itself as offline while the gateway keeps the real check.
        /// </summary>
        public UploadAppService Upload(IConnectionService connection = null) => new UploadAppService(
            Forms, Files, new RequiredQuestionCheckService(), new WcfToDomainMapper(), connection ?? _connection.Value,
            new UploadGateway(_connection, L<IOnlineFileRepository>(new ServerFileIdWriteRepository(Db, Db.Locker)), EventsL, _errors, _device, L<IAccountService>(AccountService)),
            new ServerIdAllocationService(new ServerFileIdReadRepository(Db, Db.Locker)), StartupActions);
    }
}
