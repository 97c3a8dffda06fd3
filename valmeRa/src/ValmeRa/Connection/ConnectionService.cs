/*
 * Checks network reachability by sending a HEAD request to a fixed ping address through the shared
 * network client. A success status code gives true, and an error status or any exception gives
 * false.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace valmeRa.Connection
{
    public class ConnectionService : IConnectionService
    {
        /// <summary>
        /// PingUrl is a const, so it already has its value when this instance initializer runs,
        /// even though it is declared below.
        /// </summary>
        private readonly Uri _pingUri = new Uri(Network.ServerAddress.Resolve(PingUrl));
        private const string PingUrl = "https://google.com.au";

        public async Task<bool> CheckConnectionAsync()
        {
            var client = Network.NetworkClient.Client;
            try
            {
                using (var request = GetUniqueRequestMessage())
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private HttpRequestMessage GetUniqueRequestMessage()
        {
            return new HttpRequestMessage(HttpMethod.Head, _pingUri);
        }
    }
}
