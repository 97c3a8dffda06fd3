/*
 * Runs an in-process HTTP server from the assembly aliased as server, publishes its address to the
 * app through a process-wide environment variable, and exposes the seed data and the stored
 * uploads to tests. xUnit calls InitializeAsync once before the tests of the "server" collection
 * and DisposeAsync after them, so the variable is set only in between. Clients assembles the app's
 * network clients around shared recorders: Errors collects reported exceptions, and FileServerIds
 * collects the server ids an upload writes back. Tests drive a client, then check those recorders
 * or the server's /uploads list.
 */
extern alias server;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using Microsoft.AspNetCore.Builder;
using Prism.Events;
using PSWCF27;
using valmeRa;
using valmeRa.AccountService;
using valmeRa.Connection;
using valmeRa.Downloader;
using valmeRa.Network;
using valmeRa.Persistence;
using valmeRa.Upload;
using valmeRa.Wcf;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using Xunit;
using Stub = server::VelterioServer;

namespace velterio.Tests.Network
{
    /// <summary>
    /// Starts the back end's stand-in on a free port of 127.0.0.1 with its seed, its uploads in a
    /// fresh folder, and points the app's addresses at it through VELTERIO_SERVER.
    /// </summary>
    public sealed class ServerFixture : IAsyncLifetime
    {
        /// <summary>
        /// Null until InitializeAsync runs; DisposeAsync expects it to be set.
        /// </summary>
        private WebApplication _app;

        /// <summary>
        /// Null until InitializeAsync reads the URL the server actually bound.
        /// </summary>
        public string Address { get; private set; }
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) gives each fixture instance its own
        /// folder, so runs never share uploads.
        /// </summary>
        public string UploadsFolder { get; } = Path.Combine(Path.GetTempPath(), "velterio-uploads-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Loaded when the fixture is constructed, from the seed.json beside the test assembly;
        /// Seed.Json is also the serializer setting UploadsAsync reuses.
        /// </summary>
        public Stub.Seed Seed { get; } = Stub.Seed.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));

        public async Task InitializeAsync()
        {
            // Port 0 leaves the choice of a free port to the OS, so the real port is known only
            // after StartAsync.
            _app = Stub.StubServer.Create(0, UploadsFolder);
            await _app.StartAsync();
            // Single throws unless the server listens on exactly one URL, which is the one address
            // the app is given.
            Address = _app.Urls.Single();
            // This is a setting of the whole process, which is why the collection disables
            // parallel runs.
            Environment.SetEnvironmentVariable(ServerAddress.Variable, Address);
        }

        public async Task DisposeAsync()
        {
            // Cleared before the server stops, so nothing after the collection picks up the
            // address of a stopped server.
            Environment.SetEnvironmentVariable(ServerAddress.Variable, null);
            await _app.StopAsync();
            // Recursive, so any files the tests uploaded go with the folder.
            Directory.Delete(UploadsFolder, true);
        }

        /// <summary>
        /// The seeded active account, as the app holds it after logging in.
        /// </summary>
        public Account Inspector()
        {
            // Single throws unless exactly one seeded account has this login.
            var seeded = Seed.Accounts.Single(a => a.User_Login == "inspector");
            // Only these five fields are copied; every other Account member keeps its default.
            return new Account { Account_Id = seeded.Account_Id, Business_Id = seeded.Business_Id, Device_Id = seeded.Device_Id, User_Login = seeded.User_Login, User_Password = seeded.User_Password };
        }

        /// <summary>
        /// Asks the running server for everything it has stored from uploads, read with the same
        /// JSON options the seed uses.
        /// </summary>
        public async Task<List<Stub.Upload>> UploadsAsync()
        {
            // A client per call, disposed when the method returns.
            using var client = new HttpClient();
            return JsonSerializer.Deserialize<List<Stub.Upload>>(await client.GetStringAsync(Address + "/uploads"), Stub.Seed.Json);
        }
    }

    /// <summary>
    /// Run alone, after the other tests: the server's address is a setting of the whole process,
    /// and the map page tests start an Application, of which there is one at a time.
    /// </summary>
    [CollectionDefinition("server", DisableParallelization = true)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// The app's network clients with the real connection check and proxy factory, and plain
    /// stand-ins for the device, the error log and the local database they read or write.
    /// </summary>
    class Clients
    {
        /// <summary>
        /// One recorder shared by every client this instance builds, so a test can check what any
        /// of them reported.
        /// </summary>
        public readonly Errors Errors = new Errors();
        /// <summary>
        /// Shared with each UploadGateway this instance builds, so the ids an upload writes back
        /// can be checked afterwards.
        /// </summary>
        public readonly FileServerIds Files = new FileServerIds();
        /// <summary>
        /// The connection service and the event aggregator below are shared by all clients of one
        /// instance, while the other dependencies are new for each client.
        /// </summary>
        private readonly IConnectionService _connection = new ConnectionService();
        private readonly IEventAggregator _events = new EventAggregator();

        /// <summary>
        /// Wraps an already built value, so constructors that take Lazy dependencies get that exact
        /// instance and nothing is built later.
        /// </summary>
        static Lazy<T> L<T>(T value) => new Lazy<T>(() => value);

        /// <summary>
        /// Each property builds a new client on every read, with its own WcfProxyFactory.
        /// </summary>
        public AccountService Accounts => new AccountService(L(_connection), L<IErrorLogger>(Errors), L<IWcfProxyFactory>(new WcfProxyFactory()));
        public SystemConfigDownloader SysConfig => new SystemConfigDownloader(L<IErrorLogger>(Errors), L(_connection), L<IDevice>(new Device()), L<IWcfProxyFactory>(new WcfProxyFactory()));
        /// <summary>
        /// The downloaders see a database that has never synced and holds no inspect info.
        /// </summary>
        public FormDownloader Forms => new FormDownloader(L<IErrorLogger>(Errors), L(_connection), L<IPersistenceService>(new NeverSynced()), L<IInspectInfoGetter>(new NoInspectInfo()), L(_events), L<IDevice>(new Device()), L<IWcfProxyFactory>(new WcfProxyFactory()));
        public CatalogDownloader Catalogs => new CatalogDownloader(L<IErrorLogger>(Errors), L(_connection), L<IPersistenceService>(new NeverSynced()), L<IInspectInfoGetter>(new NoInspectInfo()), L(_events), L<IDevice>(new Device()), L<IWcfProxyFactory>(new WcfProxyFactory()));
        public EntityDownloader Entities => new EntityDownloader(L<IErrorLogger>(Errors), L(_connection), L<IPersistenceService>(new NeverSynced()), L<IInspectInfoGetter>(new NoInspectInfo()), L(_events), L<IDevice>(new Device()), L<IWcfProxyFactory>(new WcfProxyFactory()));
        public AttachmentDownloader Attachments => new AttachmentDownloader(L<IErrorLogger>(Errors), L(_connection), L(_events), L<IDevice>(new Device()), L<IWcfProxyFactory>(new WcfProxyFactory()), L<IPersistenceService>(new NeverSynced()));
        /// <summary>
        /// The gateway gets a fresh AccountService, built as Accounts builds one.
        /// </summary>
        public UploadGateway Upload => new UploadGateway(L(_connection), L<IOnlineFileRepository>(Files), L(_events), L<IErrorLogger>(Errors), L<IDevice>(new Device()), L<IAccountService>(Accounts));
    }

    class Device : IDevice
    {
        public string UniqueDeviceKey => "test-device-1";
        public string AppPath => Path.GetTempPath();
        public string AppVersion => "1.0";
    }

    class Errors : IErrorLogger
    {
        /// <summary>
        /// A concurrent bag because clients may report from several threads; both overloads keep
        /// only the exception and drop the function name or extra data.
        /// </summary>
        public readonly ConcurrentBag<Exception> Reported = new ConcurrentBag<Exception>();
        public void ReportError(Exception e, string functionName = "") => Reported.Add(e);
        public void ReportError(Exception e, params (string property, string value)[] extraData) => Reported.Add(e);
    }

    class NeverSynced : IPersistenceService
    {
        /// <summary>
        /// The same minimum date for any account id.
        /// </summary>
        public Task<DateTime> GetLastSyncDateAsync(int accountId) => Task.FromResult(DateTime.MinValue);
    }

    class NoInspectInfo : IInspectInfoGetter
    {
        /// <summary>
        /// Each method returns an empty array, whatever the account and business.
        /// </summary>
        public Inspect_Info[] GetFormInspectInfo(int accountId, int businessId) => new Inspect_Info[0];
        public Inspect_Info[] GetCatalogInspectInfo(int accountId, int businessId) => new Inspect_Info[0];
        public Inspect_Info[] GetListInspectInfo(int accountId, int businessId) => new Inspect_Info[0];
        public Inspect_Info[] GetEntityInspectInfo<T>(int accountId, int businessId) where T : Base_Entity => new Inspect_Info[0];
    }

    /// <summary>
    /// The server ids the upload writes back to the local database, by client id.
    /// </summary>
    class FileServerIds : IOnlineFileRepository
    {
        /// <summary>
        /// Keyed by client id; the indexer overwrites, so repeated writes for one id keep the last
        /// server id.
        /// </summary>
        public readonly ConcurrentDictionary<int, int> FileIds = new ConcurrentDictionary<int, int>();
        public readonly ConcurrentDictionary<int, int> SectionIds = new ConcurrentDictionary<int, int>();
        public readonly ConcurrentDictionary<int, int> AnswerIds = new ConcurrentDictionary<int, int>();

        public Result UpdateFileServerId(int client_Data_File_Id, int value) { FileIds[client_Data_File_Id] = value; return Result.Success(); }
        public Result UpdateResultSectionServerId(int client_Id, int server_Id) { SectionIds[client_Id] = server_Id; return Result.Success(); }
        public Result UpdateResultAnswerServerId(int client_Id, int server_Id) { AnswerIds[client_Id] = server_Id; return Result.Success(); }
        /// <summary>
        /// The sync time is discarded.
        /// </summary>
        public void UpdateLastImageServerSync(int answerClientId, DateTime syncTime) { }
    }
}
