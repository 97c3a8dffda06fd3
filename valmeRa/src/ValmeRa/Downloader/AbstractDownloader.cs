/*
 * Base class for downloaders that fetch items of type T from the WCF service for an account. Every
 * entry point first runs DoPreflightCheckAsync, which rejects a non-positive account id and checks
 * connectivity. While it checks, it loads the account's last sync date once into LastSyncDate. The
 * entry point then opens a proxy. GetPendingUpdatesAsync only asks the service for ids changed
 * since that date, while GetUpdatedIfNeededAsync also fetches each of those ids through
 * DownloadInParallel. Subclasses supply the display name, the id query, the per-item fetch, the
 * inspect info sent with the query and the handling of items with a non-positive id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using valmeRa.Connection;
using valmeRa.Events;
using valmeRa.Persistence;
using valmeRa.Wcf;
using PSWCF27;
using Prism.Events;

namespace valmeRa.Downloader
{
    public abstract class AbstractDownloader<T> : valmeRa.Network.AbstractNetworkClient
    {
        /// <summary>
        /// Only {0} appears in the format, so the count passed as a second argument never shows in
        /// the text; "Catalog" gives "Downloading Catalogs".
        /// </summary>
        private const string ProgressEventMessageFormat = "Downloading {0}s";
        private readonly Lazy<IPersistenceService> _persistenceService;
        private readonly Lazy<IEventAggregator> _eventAggregator;
        private readonly Lazy<IDevice> _device;

        protected abstract string ProgressDisplayName { get; }
        protected abstract Task<Result<T>> GetNewItemForIdAsync(Account account, string deviceUniqueId, int id, IExtendedPSService proxy);
        protected abstract Task<Result<IEnumerable<int>>> GetNewIdsAsync(Account account, string deviceUniqueId, IEnumerable<Inspect_Info> inspectInfo, DateTime lastSync, IExtendedPSService proxy);
        protected abstract Task<IEnumerable<Inspect_Info>> GetInspectInfoAsync(Account account);
        protected abstract T MarkAsDeletedIfNeeded(T result, int id);

        protected AbstractDownloader(Lazy<IErrorLogger> errorLogger, Lazy<IConnectionService> connectionService,
            Lazy<IPersistenceService> persistenceService, Lazy<IEventAggregator> eventAggregator, Lazy<IDevice> device, Lazy<IWcfProxyFactory> proxyFactory)
            : base(errorLogger, connectionService, proxyFactory)
        {
            _persistenceService = persistenceService;
            _eventAggregator = eventAggregator;
            _device = device;
        }

        /// <summary>
        /// With "Catalog" this becomes "Error downloading Catalogs, {0}", leaving {0} for the base
        /// class to fill.
        /// </summary>
        protected override string ErrorMessagePattern => "Error downloading " + ProgressDisplayName + "s, {0}";

        /// <summary>
        /// Fetches one item by id: it runs the preflight, creates a proxy for a single subclass
        /// call, and the trailing Tap closes that proxy.
        /// </summary>
        protected async Task<Result<T>> GetSingleItemAsync(Account account, int itemId)
        {
            var deviceUniqueId = _device.Value.UniqueDeviceKey;
            var result = await DoPreflightCheckAsync(account);
            if (result.IsFailure)
            {
                return Result.Failure<T>(result.Error);
            }
            var proxy = await CreateProxyAsync(CancellationToken.None);
            return await GetNewItemForIdAsync(account, deviceUniqueId, itemId, proxy).Tap(() => proxy.Close());
        }

        /// <summary>
        /// Only asks which ids changed; no item is downloaded here.
        /// </summary>
        protected async Task<Result<IEnumerable<int>>> GetPendingUpdatesAsync(Account account)
        {
            // Inspect info is gathered before the preflight, so it is requested even when the
            // preflight then fails.
            var inspectInfos = await GetInspectInfosOrDefaultAsync(account);
            var uniqueId = _device.Value.UniqueDeviceKey;
            var doPreflightCheckResult = await DoPreflightCheckAsync(account);
            if (doPreflightCheckResult.IsFailure)
            {
                return Result.Failure<IEnumerable<int>>(doPreflightCheckResult.Error);
            }
            var proxy = await CreateProxyAsync(CancellationToken.None);
            // LastSyncDate is read only after the preflight has awaited its load; if no date is
            // stored, GetValueOrDefault sends DateTime.MinValue.
            return await GetNewIdsAsync(account, uniqueId, inspectInfos, LastSyncDate.GetValueOrDefault(), proxy).Tap(() => proxy.Close());
        }

        /// <summary>
        /// Fetches the changed ids and then downloads each one, with both steps sharing one proxy;
        /// Distinct keeps an id the service lists twice from being downloaded twice.
        /// </summary>
        protected async Task<Result<IEnumerable<T>>> GetUpdatedIfNeededAsync(Account account)
        {
            PublishDownloadProgress("Checking Online For " + ProgressDisplayName + " Updates");
            var inspectInfos = await GetInspectInfosOrDefaultAsync(account);
            var uniqueId = _device.Value.UniqueDeviceKey;
            var doPreflightCheckResult = await DoPreflightCheckAsync(account);
            if (doPreflightCheckResult.IsFailure)
            {
                return Result.Failure<IEnumerable<T>>(doPreflightCheckResult.Error);
            }
            var proxy = await CreateProxyAsync(CancellationToken.None);
            return await GetNewIdsAsync(account, uniqueId, inspectInfos, LastSyncDate.GetValueOrDefault(), proxy)
                .Bind(x => GetAll(account, uniqueId, x.Distinct(), proxy))
                .Tap(() => proxy.Close());
        }

        /// <summary>
        /// Any exception from the subclass's GetInspectInfoAsync becomes an empty array, so the id
        /// query still runs without inspect info.
        /// </summary>
        private async Task<IEnumerable<Inspect_Info>> GetInspectInfosOrDefaultAsync(Account account)
        {
            IEnumerable<Inspect_Info> inspectInfos;

            try
            {
                inspectInfos = await GetInspectInfoAsync(account);
            }
            catch (Exception)
            {
                inspectInfos = new Inspect_Info[0];
            }

            return inspectInfos;
        }

        /// <summary>
        /// Runs downloadFunc for each element on up to 8 threads, each blocking on its task, and
        /// gathers successes in a ConcurrentBag, so the output order need not match the input. The
        /// first failure stores its id and calls Stop, which prevents new iterations, while ones
        /// already running still finish. Progress is published once with current 0 and then after
        /// every item.
        /// </summary>
        protected Result<IEnumerable<T>> DownloadInParallel<K>(Func<K, Task<Result<T>>> downloadFunc, Func<K, int> getIdFunc, IEnumerable<K> uniqueResults)
        {
            // Written from several threads without a lock; when more than one item fails, the id
            // reported is whichever write happened last.
            var failedItemId = 0;
            var newItems = new ConcurrentBag<T>();
            var count = uniqueResults.Count();
            var index = 0;
            PublishDownloadProgress(string.Format(ProgressEventMessageFormat, ProgressDisplayName, count), count, 0);
            var loopResult = Parallel.ForEach(uniqueResults, new ParallelOptions { MaxDegreeOfParallelism = 8 }, (item, loopState) =>
            {
                var itemId = getIdFunc(item);
                // The shown MarkAsDeletedIfNeeded overrides change the item in place: a result
                // whose own id is 0 or below gets the negated requested id, e.g. request 42
                // returns id 0 and becomes -42.
                downloadFunc(item).GetAwaiter().GetResult()
                    .Tap(x => MarkAsDeletedIfNeeded(x, itemId))
                    .Tap(x => newItems.Add(x))
                    .TapError(() => failedItemId =  itemId)
                    .TapError(() => loopState.Stop());
                // Interlocked gives each item a distinct position; with 10 items the values 1 to
                // 10 are each reported once, though not necessarily in that order.
                var current = Interlocked.Increment(ref index);
                PublishDownloadProgress(string.Format(ProgressEventMessageFormat, ProgressDisplayName, count), count, current);
            });

            // INFO: In case loop was stopped it means first error occured
            if (loopResult.IsCompleted == false && loopResult.LowestBreakIteration == null)
            {
                // IsCompleted false with no LowestBreakIteration means Stop, not Break, ended the
                // loop, and only the failure path calls Stop; progress is reported back at 0 of
                // count.
                PublishDownloadProgress(string.Format(ProgressEventMessageFormat, ProgressDisplayName, count), count, 0);
                return Result.Failure<IEnumerable<T>>($"Error occured downloading {ProgressDisplayName} item with id={failedItemId}");
            }
            // An empty input yields an empty success after one progress event of 0 of 0.
            return Result.Success(newItems.AsEnumerable());
        }

        private Result<IEnumerable<T>> GetAll(Account account, string deviceUniqueId, IEnumerable<int> uniqueResults, IExtendedPSService proxy)
        {
            // Ids are their own keys, so getIdFunc is the identity.
            return DownloadInParallel(x => GetNewItemForIdAsync(account, deviceUniqueId, x, proxy), x => x, uniqueResults);
        }

        /// <summary>
        /// Tests connectivity while the last sync date loads on the thread pool. A non-positive
        /// account id fails before any work starts. When offline, the token is cancelled so a
        /// pending load does not store its date. An OperationCanceledException from anywhere
        /// inside, including the awaited load, ends as the same no-connection failure.
        /// </summary>
        protected async Task<Result> DoPreflightCheckAsync(Account account)
        {
            try
            {
                if (account.Account_Id <= 0)
                {
                    return Result.Failure("Account ID error");
                }
                var cancellationTokenSource = new CancellationTokenSource();
                var getLastSyncDateTask = GetLastSyncDateAsync(account.Account_Id, cancellationTokenSource.Token);
                // INFO: In following code will be executed parallel to DB data retrieval
                if (await IsConnectedAsync() == false)
                {
                    cancellationTokenSource.Cancel();
                    return Result.Failure("No internet connection");
                }
                // INFO: Need to wait for it to properly catch possible exception in it
                await getLastSyncDateTask;
                return Result.Success();
            }
            catch (OperationCanceledException)
            {
                // INFO: Intentionally left blank
            }
            return Result.Failure("No internet connection");
        }

        /// <summary>
        /// Loads only while LastSyncDate is null, so after the first successful load later
        /// preflights skip the database. Passing the token to Task.Run skips a load that had not
        /// started, and the check after the await keeps a cancelled preflight from storing a date.
        /// </summary>
        private Task GetLastSyncDateAsync(int accountId, CancellationToken token)
        {
            return Task.Run(async () =>
            {
                if (LastSyncDate != null)
                {
                    return;
                }
                var lastSyncDate = await _persistenceService.Value.GetLastSyncDateAsync(accountId);
                token.ThrowIfCancellationRequested();
                LastSyncDate = lastSyncDate;
            }, token);
        }

        /// <summary>
        /// Progress with a total and a position, e.g. 3 of 10.
        /// </summary>
        private void PublishDownloadProgress(string message, int total, int current)
        {
            var progress = new DownloadAllProgress(message, total, current);
            _eventAggregator.Value.GetEvent<DownloadProgressEvent>().Publish(progress);
        }

        /// <summary>
        /// Status text only, without counts.
        /// </summary>
        private void PublishDownloadProgress(string message)
        {
            var progress = new DownloadProgress(message);
            _eventAggregator.Value.GetEvent<DownloadProgressEvent>().Publish(progress);
        }
    }
}
