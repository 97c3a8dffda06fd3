/*
 * Holds process-wide HttpClient instances in static fields and creates each lazily on first
 * access. One is a plain client with gzip decompression and its own cookie container. The other
 * adds a gzip Accept-Encoding header and a caller-supplied User-Agent.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace valmeRa.Network
{
    public class NetworkClient
    {
        private static HttpClient _client;
        public static HttpClient Client
        {
            get
            {
                // Created once and then reused, so every caller shares the same handler,
                // connection pool and cookies.
                if (_client == null)
                {
                    var cookieContainer = new CookieContainer();

                    _client = new HttpClient(new HttpClientHandler
                    {
                        AutomaticDecompression = DecompressionMethods.GZip,
                        CookieContainer = cookieContainer,
                        UseCookies = true
                    }
                    );
                }
                return _client;
            }
        }

        private static HttpClient _customisedAgentClient;

        /// <summary>
        /// The userAgent argument is used only on the call that creates the client; later calls get
        /// the cached instance whatever string they pass.
        /// </summary>
        public static HttpClient GetCustomisedAgentClient(string userAgent)
        {
            if (_customisedAgentClient == null)
            {
                var cookieContainer = new CookieContainer();

                _customisedAgentClient = new HttpClient(new HttpClientHandler
                {
                    AutomaticDecompression = DecompressionMethods.GZip,
                    CookieContainer = cookieContainer,
                    UseCookies = true
                }
                );
                _customisedAgentClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                _customisedAgentClient.DefaultRequestHeaders.UserAgent.Clear();
                // TryParseAdd returns false instead of throwing on an unparsable string, which
                // leaves the User-Agent header empty after the Clear above.
                _customisedAgentClient.DefaultRequestHeaders.UserAgent.TryParseAdd(userAgent);
            }
            return _customisedAgentClient;
        }

        private class LoggingHandler : DelegatingHandler
        {
            public LoggingHandler(HttpMessageHandler innerHandler)
                : base(innerHandler)
            {
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
                CancellationToken cancellationToken)
            {
                var requestBody = request.Content;
                var response = await base.SendAsync(request, cancellationToken);
                var responseBody = response.Content;
                return response;
            }
        }
    }
}
