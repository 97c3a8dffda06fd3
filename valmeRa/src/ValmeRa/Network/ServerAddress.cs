using System;

namespace valmeRa.Network
{
    /// <summary>
    /// Points the back end's addresses at another server when VELTERIO_SERVER is set, for example
    /// to http://127.0.0.1:5080: the scheme, host and port are replaced and the path is kept.
    /// Unset, an address is used as written. The variable is read on each use. Map tiles, whose
    /// path differs on that server, name it themselves.
    /// </summary>
    public static class ServerAddress
    {
        public const string Variable = "VELTERIO_SERVER";

        public static string Resolve(string url) => Resolve(url, new Uri(url).PathAndQuery);

        public static string Resolve(string url, string pathOnServer)
        {
            var server = Environment.GetEnvironmentVariable(Variable);
            return string.IsNullOrWhiteSpace(server) ? url : server.TrimEnd('/') + pathOnServer;
        }
    }
}
