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
        readonly AppParts _app = new AppParts();

        public DownloadTests(ServerFixture server) => _server = server;

        public void Dispose() => _app.Dispose();

        [Fact]
        public async Task Download_all_fills_the_database_with_the_accounts_lists_entities_forms_and_catalogs()
        {
            var (forms, entities, accounts) = (_app.Forms, _app.Entities, _app.Accounts);
            var account = new WcfToDomainMapper().MapWcfAccount(_server.Inspector());

            var result = await _app.Download().SyncAllData(account);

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
