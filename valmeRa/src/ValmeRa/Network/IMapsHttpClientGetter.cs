using System.Net.Http;
using System.Threading.Tasks;

namespace valmeRa.Network
{
    /// <summary>
    /// Supplies the HTTP client that map tiles are fetched with.
    /// </summary>
    public interface IMapsHttpClientGetter
    {
        Task<HttpClient> GetClientAsync();
    }
}
