/*
 * Declares a single asynchronous connection check whose outcome is a plain boolean.
 */
using System.Threading.Tasks;

namespace valmeRa.Connection
{
    public interface IConnectionService
    {
        Task<bool> CheckConnectionAsync();
    }
}
