/*
 * Declares asynchronous retrieval of the user agent string.
 */
using System.Threading.Tasks;

namespace valmeRa.Network
{
    public interface IUserAgentProvider
    {
        Task<string> GetUserAgentAsync();
    }
}
