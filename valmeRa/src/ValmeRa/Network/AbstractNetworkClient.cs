/*
 * Base class for clients that call a WCF service proxy and turn each outcome into a
 * CSharpFunctionalExtensions Result instead of letting the exception escape. A call made through
 * HandleErrorsForSyncAsync goes to HandleErrorsAsync. That method runs the call under a Polly
 * retry policy in RetryProxyAsync. It maps a thrown exception or a null reply to a failure message
 * built from ErrorMessagePattern. A failed round is repeated twice more after fixed pauses, and
 * the proxy is aborted if every round fails. The logger, connection service and proxy factory are
 * Lazy and are resolved on first use.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using velterio.Common.ErrorLogger;
using valmeRa.Connection;
using valmeRa.Wcf;
using CSharpFunctionalExtensions;
using Polly;

namespace valmeRa.Network
{
    public abstract class AbstractNetworkClient
    {
        private readonly Lazy<IErrorLogger> _errorLogger;
        private readonly Lazy<IConnectionService> _connectionService;
        private readonly Lazy<IWcfProxyFactory> _proxyFactory;
        protected DateTime? LastSyncDate;

        protected AbstractNetworkClient(
            Lazy<IErrorLogger> errorLogger,
            Lazy<IConnectionService> connectionService,
            Lazy<IWcfProxyFactory> wcfProxyFactory
        )
        {
            _proxyFactory = wcfProxyFactory;
            _connectionService = connectionService;
            _errorLogger = errorLogger;
        }

        /// <summary>
        /// Subclasses may override this; {0} receives the exception type name, so a
        /// TimeoutException yields "Error occured downloading TimeoutException".
        /// </summary>
        protected virtual string ErrorMessagePattern => "Error occured downloading {0}";

        protected async Task<bool> IsConnectedAsync()
        {
            return await _connectionService.Value.CheckConnectionAsync();
        }

        /// <summary>
        /// Wraps the synchronous proxyFunction in Task.Run and makes up to three rounds through
        /// HandleErrorsAsync. Each round allows up to four attempts from the retry policy, so one
        /// call can reach twelve invocations plus two 8-second pauses.
        /// </summary>
        protected async Task<Result<T>> HandleErrorsForSyncAsync<T>(Func<IExtendedPSService, T> proxyFunction, IExtendedPSService proxy)
        {
            return await HandleErrorsAsync(x => Task.Run(() => proxyFunction(x)), proxy)
                .OnFailureCompensate(async () => {
                    // Runs only when the previous round returned a failure, then waits 8 s before
                    // trying again with the same proxy.
                    await Task.Delay(TimeSpan.FromMilliseconds(8000));
                    return await HandleErrorsAsync(x => Task.Run(() => proxyFunction(x)), proxy);
                })
                .OnFailureCompensate(async () => {
                    await Task.Delay(TimeSpan.FromMilliseconds(8000));
                    return await HandleErrorsAsync(x => Task.Run(() => proxyFunction(x)), proxy);
                })
                .TapError(proxy.Abort);
        }

        /// <summary>
        /// Throws OperationCanceledException if the token is already cancelled; otherwise returns
        /// an already completed task holding the new proxy.
        /// </summary>
        protected Task<IExtendedPSService> CreateProxyAsync(CancellationToken token)
        {
            var proxy = _proxyFactory.Value.CreateProxy("");
            token.ThrowIfCancellationRequested();
            return Task.FromResult(proxy);
        }

        private async Task<Result<T>> HandleErrorsAsync<T>(Func<IExtendedPSService, Task<T>> proxyFunction, IExtendedPSService proxy)
        {
            try
            {
                var result = await RetryProxyAsync(proxyFunction, proxy);
                // A null reply counts as a failure; for a value-type T this check never matches.
                if (result == null)
                {
                    var type = typeof(T);
                    return Result.Failure<T>("Error occured downloading, returned null for type " + type.Name);
                }
                return Result.Success(result);
            }
            catch (EndpointNotFoundException e)
            {
                return Result.Failure<T>(string.Format(ErrorMessagePattern, e.GetType().Name));
            }
            catch (TimeoutException tex)
            {
                return Result.Failure<T>(string.Format(ErrorMessagePattern, tex.GetType().Name));
            }
            catch (CommunicationException ex)
            {
                var error = string.Format(ErrorMessagePattern, ex.GetType().Name);
                LogError(ex);
                return Result.Failure<T>(error);
            }
            catch (AggregateException ex)
            {
                var ie = ex.InnerException;
                var error = "";
                if (ie is EndpointNotFoundException enfe)
                {
                    error = string.Format(ErrorMessagePattern, enfe.GetType().Name);
                }
                else if (ie is CommunicationException cex)
                {
                    error = string.Format(ErrorMessagePattern, cex.GetType().Name);
                }
                else if (ie is TimeoutException tex)
                {
                    error = string.Format(ErrorMessagePattern, tex.GetType().Name);
                }
                else
                {
                    error = string.Format(ErrorMessagePattern, ie?.GetType().Name);
                }

                LogError(ex);
                return Result.Failure<T>(error);
            }
            catch (Exception e)
            {
                var error = string.Format(ErrorMessagePattern, e.GetType().Name);
                LogError(e);
                return Result.Failure<T>(error);
            }
        }

        private async Task<T> RetryProxyAsync<T>(Func<IExtendedPSService, Task<T>> proxyFunction, IExtendedPSService proxy)
        {
            var attempt = Policy
                .Handle<Exception>(ex => {
                    var inner = ex as AggregateException;
                    var exception = inner?.InnerException ?? ex;
                    return exception?.GetType() != typeof(EndpointNotFoundException)
                           && exception?.GetType() != typeof(OperationCanceledException)
                           && exception?.GetType() != typeof(CommunicationException);
                })
                .WaitAndRetryAsync(3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(1, retryAttempt)), (exception, timeSpan, context) => {
                    // A TaskCanceledException passes the exact-type filter but is an
                    // OperationCanceledException, so its retry is not logged.
                    if (exception is OperationCanceledException)
                    {
                        return;
                    }
                    LogError(exception);
                })
                .ExecuteAsync(async () => {
                    return await proxyFunction(proxy);
                });

            return await attempt;
        }

        /// <summary>
        /// CallerMemberName fills in the calling method, for example RetryProxyAsync for calls made
        /// from the retry callback.
        /// </summary>
        private void LogError(Exception exception,
            [CallerMemberName] string caller = null
        )
        {
            _errorLogger.Value.ReportError(exception, caller);
        }
    }
    public struct ActionMetaData
    {
        public string Action { get; set; }
        public bool UseHeaderResponse { get; set; }
    }
}
