/*
 * Generic downloader for Base_Entity types whose service calls are assigned at runtime as the
 * GetNewItems and GetNewItemIds delegates instead of by subclassing. Each public method checks
 * that its delegate is set and runs a preflight. The preflight rejects a non-positive account id,
 * checks connectivity and loads the last sync date once into LastSyncDate. The method then opens a
 * proxy and invokes the delegate with the account, the proxy and that date. DisplayErrorMessage
 * serves as the base class's error pattern.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Common.ErrorLogger;
using velterio.Common.Utility.Log;
using valmeRa.Connection;
using valmeRa.Network;
using valmeRa.Persistence;
using valmeRa.Wcf;
using PSWCF27;
using valmeRa.Reporting;

namespace valmeRa.Downloader
{
    public class BaseEntityDownloader<T> : AbstractNetworkClient where T : Base_Entity
    {
        private readonly Lazy<IPersistenceService> _persistenceService;

        public BaseEntityDownloader(Lazy<IErrorLogger> errorLogger, Lazy<IConnectionService> connectionService,
            Lazy<IPersistenceService> persistenceService,
            Lazy<IWcfProxyFactory> proxyFactory)
            : base(errorLogger, connectionService, proxyFactory)
        {
            _persistenceService = persistenceService;
        }

        /// <summary>
        /// Set-only from outside; if never set, the error pattern is null.
        /// </summary>
        public string DisplayErrorMessage { private get; set; }
        protected override string ErrorMessagePattern => DisplayErrorMessage;

        /// <summary>
        /// Given the account, an open proxy and the last sync date (DateTime.MinValue when none is
        /// stored), returns the changed entities.
        /// </summary>
        public Func<Account, IExtendedPSService, DateTime, IEnumerable<T>> GetNewItems { private get; set; }
        /// <summary>
        /// Same inputs as GetNewItems, but returns only the ids of changed entities.
        /// </summary>
        public Func<Account, IExtendedPSService, DateTime, IEnumerable<int>> GetNewItemIds { private get; set; }

        public async Task<Result<IEnumerable<T>>> GetUpdatedIfNeededAsync(Account account)
        {
            // A missing delegate throws instead of returning a failed Result, unlike an offline or
            // bad-account case.
            if (GetNewItems == null)
            {
                throw new ArgumentNullException(nameof(GetNewItems));
            }
            var doPreflightCheckResult = await DoPreflightCheckAsync(account.Account_Id);
            if (doPreflightCheckResult.IsFailure)
            {
                return Result.Failure<IEnumerable<T>>(doPreflightCheckResult.Error);
            }
            var proxy = await CreateProxyAsync(CancellationToken.None);
            return await this.HandleErrorsForSyncAsync(x => GetNewItems(account, x, LastSyncDate.GetValueOrDefault()), proxy)
                .Tap(() => proxy.Close());
        }

        public async Task<Result<IEnumerable<int>>> GetPendingUpdatesAsync(Account account)
        {
            if (GetNewItemIds == null)
            {
                throw new ArgumentNullException(nameof(GetNewItemIds));
            }
            var preflightCheckResult = await DoPreflightCheckAsync(account.Account_Id);
            if (preflightCheckResult.IsFailure)
            {
                return Result.Failure<IEnumerable<int>>(preflightCheckResult.Error);
            }
            var proxy = await CreateProxyAsync(CancellationToken.None);
            return await this.HandleErrorsForSyncAsync(x => GetNewItemIds(account, x, LastSyncDate.GetValueOrDefault()), proxy)
                .Tap(() => proxy.Close());
        }

        /// <summary>
        /// Same flow as the AbstractDownloader preflight, except that the account check sits
        /// outside the try and the token is never cancelled, so when offline the date load keeps
        /// running and can still fill LastSyncDate.
        /// </summary>
        private async Task<Result> DoPreflightCheckAsync(int accountId)
        {
            if (accountId <= 0)
            {
                return Result.Failure("Account ID error");
            }
            try
            {
                var cancellationTokenSource = new CancellationTokenSource();
                var getLastSyncDateTask = GetLastSyncDateAsync(accountId, cancellationTokenSource.Token);
                // INFO: In following code will be executed parallel to DB data retrieval
                if (await IsConnectedAsync() == false)
                {
                    return Result.Failure<IExtendedPSService>("No internet connection");
                }
                // INFO: Need to wait for it to properly catch possible exception in it
                await getLastSyncDateTask;
                return Result.Success();
            }
            catch (OperationCanceledException)
            {
                // INFO: Intentionally left blank
            }
            return Result.Failure<IExtendedPSFiles>("No internet connection");
        }

        /// <summary>
        /// Skips the database once LastSyncDate is set; ConfigureAwait(false) lets the continuation
        /// run without returning to a captured context.
        /// </summary>
        private Task GetLastSyncDateAsync(int accountId, CancellationToken token)
        {
            return Task.Run(async () =>
            {
                if (LastSyncDate != null)
                {
                    return;
                }
                var lastSyncDate = await _persistenceService.Value.GetLastSyncDateAsync(accountId).ConfigureAwait(false);
                token.ThrowIfCancellationRequested();
                LastSyncDate = lastSyncDate;
            }, token);
        }
    }
}
