// Stands in for the phone's network: while the host is offline (the console's `offline` line,
// Connectivity reporting no Internet) every HTTP request the app makes, its connectivity ping, the
// SOAP calls and the uploads, finds no route, as on a phone without a network. Online, requests go
// straight to their address.
using System;
using System.Net;
using Xamarin.Essentials;

namespace velterio.Host
{
    public sealed class HostNetwork : IWebProxy
    {
        /// <summary>A closed port of this machine: a connection to it is refused.</summary>
        static readonly Uri NoRoute = new Uri("http://127.0.0.1:9");

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) => NoRoute;

        public bool IsBypassed(Uri host) => Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
