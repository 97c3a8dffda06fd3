using System;
using System.ServiceModel;
using PSWCF27;
using psonline27;
using ValmeRa;
using valmeRa.Network;

namespace valmeRa.Wcf
{
    /// <summary>
    /// Builds service clients. An empty or whitespace url falls back to the default endpoints
    /// below.
    /// </summary>
    public class WcfProxyFactory : IWcfProxyFactory
    {
        /// <summary>
        /// The plain http scheme suits BasicHttpBinding's default security mode of None; an https
        /// address is given transport security when its client is built.
        /// </summary>
        private static string defaultEndpoint => ServerAddress.Resolve("http://service.example/API27/PSWCF27.PSService.svc/basic");
        private static string defaultFilesEndpoint => ServerAddress.Resolve("http://service.example/API27FILES/PS27APIService.svc");

        public IExtendedPSService CreateProxy(string url = "")
        {
            // A url that is not a valid absolute URI makes the EndpointAddress constructor throw.
            EndpointAddress endpoint = string.IsNullOrWhiteSpace(url) ? new EndpointAddress(defaultEndpoint) : new EndpointAddress(url);
            return new PSServiceClient(SecuredFor(endpoint, CreateBasicHttps()), endpoint);
        }

        public IExtendedPSFiles CreateFileProxy(string url = "")
        {
            EndpointAddress endpoint = string.IsNullOrWhiteSpace(url) ? new EndpointAddress(defaultFilesEndpoint) : new EndpointAddress(url);
            return new PS27ServiceFilesClient(SecuredFor(endpoint, CreateBasicHttpsStreamMode()), endpoint);
        }

        /// <summary>
        /// An https endpoint gets transport security; a plain http one keeps the default of None.
        /// </summary>
        private static BasicHttpBinding SecuredFor(EndpointAddress endpoint, BasicHttpBinding binding)
        {
            if (string.Equals(endpoint.Uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase))
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            }
            return binding;
        }

        private BasicHttpBinding CreateBasicHttps()
        {
            // A two-minute limit applies to send, open and receive alike.
            TimeSpan timeout = new TimeSpan(0, 2, 0);
            // int.MaxValue is the largest size allowed, so large buffered replies such
            // as answers with images are not rejected by size.
            var basicHttpBinding = new BasicHttpBinding
            {
                Name = "epBASIC",
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                SendTimeout = timeout,
                OpenTimeout = timeout,
                ReceiveTimeout = timeout
            };
            return basicHttpBinding;
        }

        /// <summary>
        /// The file client streams its messages. Its five-minute send and receive limits allow long
        /// transfers, while opening the connection must finish within thirty seconds.
        /// </summary>
        private BasicHttpBinding CreateBasicHttpsStreamMode()
        {
            TimeSpan timeout = new TimeSpan(0, 5, 0);
            var basicHttpBinding = new BasicHttpBinding
            {
                Name = "BasicHttpBinding_IPS27ServiceFiles",
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                TransferMode = TransferMode.Streamed,
                SendTimeout = timeout,
                OpenTimeout = new TimeSpan(0, 0, 30),
                ReceiveTimeout = timeout
            };
            return basicHttpBinding;
        }
    }
}
