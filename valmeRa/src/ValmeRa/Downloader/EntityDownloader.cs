/*
 * Dispatches entity downloads and pending-update id queries by the requested generic type. Each
 * public method compares typeof(T) against the supported types and calls a private helper. Each
 * entity helper builds a fresh BaseEntityDownloader with an error-message format and a delegate;
 * the delegate calls the matching proxy method with the account's login and password, the device
 * key and the last sync time. Option lists go to a ListDownloader instead. Results come back as
 * Result values, successful collections are cast to the caller's type, and unsupported types throw
 * ArgumentException.
 */
using CSharpFunctionalExtensions;
using Prism.Events;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using valmeRa.Connection;
using valmeRa.Persistence;
using valmeRa.Persistence.Entities;
using valmeRa.Wcf;
using PSWCF27;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Events = valmeRa.Events;

namespace valmeRa.Downloader
{
    public class EntityDownloader : IEntityDownloader
    {
        /// <summary>
        /// All dependencies are Lazy. This class resolves only the device and the event aggregator
        /// itself; the rest are handed unresolved to the per-call downloaders.
        /// </summary>
        private readonly Lazy<IErrorLogger> _errorLogger;
        private readonly Lazy<IConnectionService> _connectionService;
        private readonly Lazy<IPersistenceService> _persistenceService;
        private readonly Lazy<IInspectInfoGetter> _inspectInfoGetter;
        private readonly Lazy<IEventAggregator> _eventAggregator;
        private readonly Lazy<IDevice> _device;
        private readonly Lazy<IWcfProxyFactory> _proxyFactory;

        public EntityDownloader(
            Lazy<IErrorLogger> errorLogger,
            Lazy<IConnectionService> connectionService,
            Lazy<IPersistenceService> persistenceService,
            Lazy<IInspectInfoGetter> inspectInfoGetter,
            Lazy<IEventAggregator> eventAggregator,
            Lazy<IDevice> device,
            Lazy<IWcfProxyFactory> proxyFactory)
        {
            _errorLogger = errorLogger;
            _connectionService = connectionService;
            _persistenceService = persistenceService;
            _inspectInfoGetter = inspectInfoGetter;
            _eventAggregator = eventAggregator;
            _device = device;
            _proxyFactory = proxyFactory;
        }

        public async Task<Result<IEnumerable<T>>> GetNewEntitiesIfNeededAsync<T>(Account account)
            where T : Base_Entity
        {
            // Every branch below either replaces this placeholder failure or throws, so this
            // message is returned only if a branch leaves it unassigned.
            var entities = Result.Failure<IEnumerable<Base_Entity>>("Error downloading entity, did not replace default value");
            // The device key is read once per call and passed to whichever helper runs, which
            // captures it in its proxy delegate.
            var deviceUniqueId = _device.Value.UniqueDeviceKey;
            var type = typeof(T);
            // Comparison is by exact type, so a subclass of Asset or of any other listed type does
            // not match and falls through to the ArgumentException.
            if (type == typeof(Asset))
                entities = await GetAssetsAsync(account, deviceUniqueId);
            else if (type == typeof(Project))
                entities = await GetProjectsAsync(account, deviceUniqueId);
            else if (type == typeof(Job))
                entities = await GetJobsAsync(account, deviceUniqueId);
            else if (type == typeof(Business))
                entities = await GetBusinessesAsync(account, deviceUniqueId);
            else
                throw new ArgumentException($"No implementation to download {typeof(T)} type", nameof(T));

            // Enumerable.Cast does not check elements here; for T = Job, a non-Job element
            // surfaces as InvalidCastException only when the caller enumerates the result.
            return GetCastedItems<Base_Entity, T>(entities);
        }

        /// <summary>
        /// Only Option_List is supported; its download is delegated to a ListDownloader, and the
        /// returned groups are cast to T.
        /// </summary>
        public async Task<Result<IEnumerable<T>>> GetNewEntityGroupsIfNeededAsync<T>(Account account)
            where T : Base_Entity_Group
        {
            var type = typeof(T);
            if (type == typeof(Option_List))
            {
                var entities = await GetListItemsAsync(account);
                return GetCastedItems<Base_Entity_Group, T>(entities);
            }
            else
                throw new ArgumentException($"No implementation to download {type} type", nameof(T));
        }
        public async Task<Result<IEnumerable<int>>> GetPendingEntityUpdatesAsync<T>(Account account)
            where T : Base_Entity
        {
            // Starts as an empty success, but every branch either replaces it or throws.
            var ids = Result.Success(Enumerable.Empty<int>());
            var type = typeof(T);
            var deviceUniqueId = _device.Value.UniqueDeviceKey;
            if (type == typeof(Asset))
                ids = await GetPendingAssetsAsync(account, deviceUniqueId);
            else if (type == typeof(Project))
                ids = await GetPendingProjectsAsync(account, deviceUniqueId);
            else if (type == typeof(Job))
                ids = await GetPendingJobsAsync(account, deviceUniqueId);
            else if (type == typeof(Business))
                ids = await GetPendingBusinessesAsync(account, deviceUniqueId);
            else
                throw new ArgumentException($"No implementation to download {typeof(T)} type", nameof(T));

            return ids;
        }
           
        /// <summary>
        /// As with the group download, Option_List is the only supported type, and the query is
        /// delegated to a ListDownloader.
        /// </summary>
        public async Task<Result<IEnumerable<int>>> GetPendingEntityGroupUpdatesAsync<T>(Account account) 
            where T : Base_Entity_Group
        {
            if (typeof(T) == typeof(Option_List))
                return await GetPendingListItemsAsync(account);
            else
                throw new ArgumentException($"No implementation to download {typeof(T)} type", nameof(T));
        }

        private async Task<Result<IEnumerable<int>>> GetPendingBusinessesAsync(Account account, string deviceUniqueId)
        {
            // An empty Inspect_Info array is sent with the business id query; the delegate
            // captures it along with the device key.
            var inspectInfo = Array.Empty<Inspect_Info>();
            // A new downloader is configured per call. DisplayErrorMessage is a format string with
            // one {0} slot, and only GetNewItemIds is set, which pairs with the
            // GetPendingUpdatesAsync call that follows.
            return await new BaseEntityDownloader<Base_Entity>(_errorLogger, _connectionService, _persistenceService, _proxyFactory)
            {
                DisplayErrorMessage = "Error getting pending Businesses, {0}",
                GetNewItemIds = (acc, proxy, lastSync) => proxy.GetBusinessesIfNew_IDS(acc.User_Login, acc.User_Password, deviceUniqueId, lastSync, String.Empty, inspectInfo, "[USE-DT-FILTER]"),
            }.GetPendingUpdatesAsync(account);
        }

        private async Task<Result<IEnumerable<int>>> GetPendingJobsAsync(Account account, string deviceUniqueId)
        {
            var inspectInfo = Array.Empty<Inspect_Info>();
            return await new BaseEntityDownloader<Base_Entity>(_errorLogger, _connectionService, _persistenceService, _proxyFactory)
            {
                DisplayErrorMessage = "Error getting pending Jobs, {0}",
                GetNewItemIds = (acc, proxy, lastSync) => proxy.GetJobsIfNew_IDS(acc.User_Login, acc.User_Password, deviceUniqueId, lastSync, String.Empty, inspectInfo, 0, "[USE-DT-FILTER]"),
            }.GetPendingUpdatesAsync(account);
        }

        private async Task<Result<IEnumerable<int>>> GetPendingProjectsAsync(Account account, string deviceUniqueId)
        {
            var inspectInfo = Array.Empty<Inspect_Info>();
            return await new BaseEntityDownloader<Base_Entity>(_errorLogger, _connectionService, _persistenceService, _proxyFactory)
            {
                DisplayErrorMessage = "Error getting pending Projects, {0}",
                GetNewItemIds = (acc, proxy, lastSync) => proxy.GetProjectsIfNew_IDS(acc.User_Login, acc.User_Password, deviceUniqueId, lastSync, String.Empty, inspectInfo, "[USE-DT-FILTER]"),
            }.GetPendingUpdatesAsync(account);
        }

        private async Task<Result<IEnumerable<int>>> GetPendingAssetsAsync(Account account, string deviceUniqueId)
        {
            var inspectInfo = Array.Empty<Inspect_Info>();
            return await new BaseEntityDownloader<Base_Entity>(_errorLogger, _connectionService, _persistenceService, _proxyFactory)
            {
                DisplayErrorMessage = "Error getting pending Assets, {0}",
                GetNewItemIds = (acc, proxy, lastSync) => proxy.GetAssetsIfNew_IDS(acc.User_Login, acc.User_Password, deviceUniqueId, lastSync, String.Empty, inspectInfo, "[USE-DT-FILTER]"),
            }.GetPendingUpdatesAsync(account);
        }

        /// <summary>
        /// On success the values are cast lazily to TOut. On failure the error string is carried
        /// into a new failure of the target type, so no values are touched.
        /// </summary>
        private Result<IEnumerable<TOut>> GetCastedItems<TIn, TOut>(Result<IEnumerable<TIn>> items)
        {
            if (items.IsSuccess)
                return Result.Success(items.Value.Cast<TOut>());

            return Result.Failure<IEnumerable<TOut>>(items.Error);
        }

        private async Task<Result<IEnumerable<Base_Entity>>> GetAssetsAsync(Account account, string deviceUniqueId)
        {
            // Full downloads set GetNewItems instead of GetNewItemIds and end with
            // GetUpdatedIfNeededAsync; lastSync is supplied by the downloader when it invokes the
            // delegate.
            return await new BaseEntityDownloader<Base_Entity>(_errorLogger, _connectionService, _persistenceService, _proxyFactory)
            {
                DisplayErrorMessage = "Error downloading Assets, {0}",
                GetNewItems = (acc, proxy, lastSync) =>
                {
                    // The progress event is published each time the delegate runs and before the
                    // proxy call, so subscribers see the message even if the call then fails.
                    PublishDownloadProgress("Downloading Assets");
                    return proxy.FindAssets(acc.User_Login, acc.User_Password, deviceUniqueId, lastSync, String.Empty, "[USE-DT-FILTER]");
                },
            }.GetUpdatedIfNeededAsync(account);
        }

        private async Task<Result<IEnumerable<Base_Entity>>> GetProjectsAsync(Account account, string deviceUniqueId)
        {
            return await new BaseEntityDownloader<Base_Entity>(_errorLogger, _connectionService, _persistenceService, _proxyFactory)
            {
                DisplayErrorMessage = "Error downloading Projects, {0}",
                GetNewItems = (acc, proxy, lastSync) =>
                {
                    PublishDownloadProgress("Downloading Projects");
                    return proxy.FindProjects(acc.User_Login, acc.User_Password, deviceUniqueId, lastSync, String.Empty, "[USE-DT-FILTER]");
                },
            }.GetUpdatedIfNeededAsync(account);
        }

        private async Task<Result<IEnumerable<Base_Entity>>> GetBusinessesAsync(Account account, string deviceUniqueId)
        {
            return await new BaseEntityDownloader<Base_Entity>(_errorLogger, _connectionService, _persistenceService, _proxyFactory)
            {
                DisplayErrorMessage = "Error downloading Businesses, {0}",
                GetNewItems = (acc, proxy, lastSync) =>
                {
                    PublishDownloadProgress("Downloading Businesses");
                    return proxy.FindBusinesses(acc.User_Login, acc.User_Password, deviceUniqueId, lastSync, String.Empty, "[USE-DT-FILTER]");
                },
            }.GetUpdatedIfNeededAsync(account);
        }

        private async Task<Result<IEnumerable<Base_Entity>>> GetJobsAsync(Account account, string deviceUniqueId)
        {
            return await new BaseEntityDownloader<Base_Entity>(_errorLogger, _connectionService, _persistenceService, _proxyFactory)
            {
                DisplayErrorMessage = "Error downloading Jobs, {0}",
                GetNewItems = (acc, proxy, lastSync) => 
                {
                    PublishDownloadProgress("Downloading Jobs");
                    return proxy.FindJobs(acc.User_Login, acc.User_Password, deviceUniqueId, lastSync, String.Empty, "[USE-DT-FILTER]");
                },
            }.GetUpdatedIfNeededAsync(account);
        }

        private async Task<Result<IEnumerable<Base_Entity_Group>>> GetListItemsAsync(Account account)
        {
            // A new ListDownloader is built per call from the same Lazy dependencies, including
            // the inspect info getter and event aggregator that the entity helpers do not pass on.
            var listDownloader = new ListDownloader(_errorLogger, _connectionService, _persistenceService, _inspectInfoGetter, _eventAggregator, _device, _proxyFactory);
            var result = await listDownloader.GetListsAsync(account);
            // Option_List results are first upcast to Base_Entity_Group so that the public method
            // can recast them to T through GetCastedItems; a failure keeps the ListDownloader's
            // error text.
            if (result.IsSuccess)
                return Result.Success(result.Value.Cast<Base_Entity_Group>());
            else
                return Result.Failure<IEnumerable<Base_Entity_Group>>(result.Error);
        }

        private async Task<Result<IEnumerable<int>>> GetPendingListItemsAsync(Account account)
        {
            var listDownloader = new ListDownloader(_errorLogger, _connectionService, _persistenceService, _inspectInfoGetter, _eventAggregator, _device, _proxyFactory);
            // Pending list ids come straight from the ListDownloader's result with no cast, since
            // both sides are integer id sequences.
            return await listDownloader.GetPendingListsAsync(account);
        }

        /// <summary>
        /// Resolves the event aggregator on first use and publishes a DownloadProgress payload
        /// carrying the message to DownloadProgressEvent subscribers.
        /// </summary>
        private void PublishDownloadProgress(string message)
        {
            var progress = new Events.DownloadProgress(message);
            _eventAggregator.Value.GetEvent<Events.DownloadProgressEvent>().Publish(progress);
        }
    }
}
