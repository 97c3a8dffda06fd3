/*
 * Builds an HttpClient for map requests by fetching a user agent from the provider and passing it
 * to NetworkClient's shared customised client, so only the first user agent ever passed takes
 * effect.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace valmeRa.Network
{
    public class MapsHttpClientGetter : IMapsHttpClientGetter
    {
        private readonly Lazy<IUserAgentProvider> _userAgentProvider;

        public MapsHttpClientGetter(Lazy<IUserAgentProvider> userAgentProvider)
        {
            _userAgentProvider = userAgentProvider;
        }

        public async Task<HttpClient> GetClientAsync()
        {
            var userAgent = await _userAgentProvider.Value.GetUserAgentAsync();
            return NetworkClient.GetCustomisedAgentClient(userAgent);
        }
    }
}
