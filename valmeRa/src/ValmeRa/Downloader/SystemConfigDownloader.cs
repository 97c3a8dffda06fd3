/*
 * Fetches one system configuration value from the service. It checks connectivity first, then
 * creates a proxy and calls GetSysConfig with the given credentials and the device's own key,
 * wrapping errors into a Result.
 */
using CSharpFunctionalExtensions;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using valmeRa.Connection;
using valmeRa.Network;
using valmeRa.Wcf;
using PSWCF27;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace valmeRa.Downloader
{
    public class SystemConfigDownloader : AbstractNetworkClient, ISystemConfigDownloader
    {
        private readonly Lazy<IDevice> _device;

        public SystemConfigDownloader(
            Lazy<IErrorLogger> errorLogger,
            Lazy<IConnectionService> connectionService,
            Lazy<IDevice> device,
            Lazy<IWcfProxyFactory> proxyFactory)
            : base(errorLogger, connectionService, proxyFactory)
        {
            _device = device;
        }

        public async Task<Result<string>> GetSysConfigAsync(string username, string password, string deviceId, string configParameter)
        {
            var deviceUniqueId = _device.Value.UniqueDeviceKey;
            // Without a connection, the failure text is returned before any proxy is created.
            var result = await DoPreflightCheckAsync();
            if (result.IsFailure)
                return Result.Failure<string>(result.Error);

            var proxy = await CreateProxyAsync(CancellationToken.None);
            // Tap runs only on a successful result, so Close is called after a successful call and
            // not on the failure path.
            return await HandleErrorsForSyncAsync(x => x.GetSysConfig(username, password, deviceUniqueId, configParameter, String.Empty), proxy)
                .Tap(() => proxy.Close());
        }

        private async Task<Result> DoPreflightCheckAsync()
        {
            // IsConnectedAsync comes from the base network client; a false result becomes a
            // failure with a fixed message.
            if (!await IsConnectedAsync())
                return Result.Failure<IExtendedPSService>("No internet connection");

            return Result.Success();
        }
    }
}
