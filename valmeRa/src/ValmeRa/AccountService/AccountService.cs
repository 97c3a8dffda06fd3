/*
 * Checks a user's credentials against the remote account service and returns the account as a
 * Result. A connectivity check runs first and fails fast when offline; otherwise a fresh proxy is
 * created, the validation call goes through the base class's error handling, and the proxy is
 * closed once the call succeeds.
 */
using CSharpFunctionalExtensions;
using PSWCF27;
using velterio.Common.ErrorLogger;
using valmeRa.Connection;
using valmeRa.Network;
using valmeRa.Wcf;
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace valmeRa.AccountService
{
    public class AccountService : AbstractNetworkClient, IAccountService
    {
        public AccountService(Lazy<IConnectionService> connectionService, Lazy<IErrorLogger> errorLogger, Lazy<IWcfProxyFactory> proxyFactory)
            : base(errorLogger, connectionService, proxyFactory) { }

        public async Task<Result<Account>> ValidateAccountAsync(string userName, string password, string deviceKey, string settings = null)
        {
            // An offline device gets a failed Result here, before any proxy is created.
            var checkResult = await DoPreflightCheckAsync();
            if (checkResult.IsFailure)
                return Result.Failure<Account>(checkResult.Error);

            var proxy = await CreateProxyAsync(CancellationToken.None);
            // Tap runs proxy.Close only on a successful Result, so it leaves a failed call's
            // Result unchanged.
            return await HandleErrorsForSyncAsync(
                    x => x.ValidateAccount(userName, password, deviceKey, settings), proxy)
                .Tap(proxy.Close);
        }

        private async Task<Result> DoPreflightCheckAsync()
        {
            if (!await IsConnectedAsync())
                return Result.Failure("No internet connection");

            return Result.Success();
        }
    }
}
