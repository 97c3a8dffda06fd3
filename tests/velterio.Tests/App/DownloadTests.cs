using System;
using System.Linq;
using System.Threading.Tasks;
using dalvaNex.Accounts;
using dalvaNex.Entities;
using dalvaNex.Forms;
using Prism.Events;
using PSWCF27;
using valmeRa.AccountService;
using valmeRa.Connection;
using valmeRa.Downloader;
using valmeRa.Network;
using valmeRa.Persistence;
using valmeRa.Wcf;
using velterio.AppServices;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using velterio.Mappers;
using velterio.Services.Online;
using velterio.Tests.Network;
using velterio.Tests.Persistence;
using Xunit;

namespace velterio.Tests.App
{
    /// <summary>
    /// DownloadAppService against the back end's stand-in, with the app's own persistence and
    /// inspect-info services over a temporary database.
    /// </summary>
    [Collection("server")]
    public class DownloadTests : IDisposable
    {
        readonly ServerFixture _server;
        readonly TempDatabase _db = new TempDatabase();

        public DownloadTests(ServerFixture server) => _server = server;

        public void Dispose() => _db.Dispose();

        static Lazy<T> L<T>(T value) => new Lazy<T>(() => value);

        [Fact]
        public async Task Download_all_fills_the_database_with_the_accounts_lists_entities_forms_and_catalogs()
        {
            _db.Connection.CreateTable<FormCatalog>();
            _db.Connection.CreateTable<FormAttachment>();
            EntityWriteRepository.InitialiseTables(_db);
            var forms = new FormReadRepository(_db, new FormMapper(), _db.Locker);
            var entities = new EntityReadRepository(_db, _db.Locker);
            var accounts = new AccountRepository(_db, new AccountMapper(), _db.Locker);
            IConnectionService connection = new ConnectionService();
            var errors = L<IErrorLogger>(new Errors());
            var persistence = L<IPersistenceService>(new PersistenceService(accounts));
            var inspectInfo = L<IInspectInfoGetter>(new InspectInfoGetter(forms, entities));
            var events = new EventAggregator();
            var device = L<IDevice>(new Network.Device());
            var proxies = L<IWcfProxyFactory>(new WcfProxyFactory());
            var download = new DownloadAppService(
                L<IFormDownloader>(new FormDownloader(errors, L(connection), persistence, inspectInfo, L<IEventAggregator>(events), device, proxies)),
                L<ICatalogDownloader>(new CatalogDownloader(errors, L(connection), persistence, inspectInfo, L<IEventAggregator>(events), device, proxies)),
                L<IEntityDownloader>(new EntityDownloader(errors, L(connection), persistence, inspectInfo, L<IEventAggregator>(events), device, proxies)),
                L<IAttachmentDownloader>(new AttachmentDownloader(errors, L(connection), L<IEventAggregator>(events), device, proxies, persistence)),
                L<IListDownloader>(new ListDownloader(errors, L(connection), persistence, inspectInfo, L<IEventAggregator>(events), device, proxies)),
                L<IAccountService>(new AccountService(L(connection), errors, proxies)),
                device.Value, new FormWriteRepository(_db, _db.Locker), forms, new WcfToDatabaseMapper(), new WcfToDomainMapper(), accounts,
                new EntityWriteRepository(_db, _db.Locker), events);
            var account = new WcfToDomainMapper().MapWcfAccount(_server.Inspector());

            var result = await download.SyncAllData(account);

            Assert.True(result.IsSuccess, result.IsFailure ? result.Error : "");
            var seeded = _server.Seed;
            Assert.Equal(seeded.Forms.Select(x => x.Item.Form_Id).OrderBy(x => x), forms.GetAllFormHeadersForAccount(42).Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(seeded.Catalogs.Select(x => x.Item.Catalog_Id).OrderBy(x => x), forms.GetCatalogsForAccount(42).Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(new[] { 301, 302, 303 }, entities.GetAllListHeaders(42).Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(new[] { 731, 732 }, entities.GetAssets(42, null).Select(x => x.Id).OrderBy(x => x));
            Assert.NotEqual(default, accounts.TryGetAccount(42).Value.LastSync);
            Assert.NotEmpty(new InspectInfoGetter(forms, entities).GetFormInspectInfo(42, 7));
        }
    }
}
