/*
 * Contract for handling a tapped notification from its metadata.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace miroTro
{
    public interface INotificationTappedHandler
    {
        Task HandleNotificationAsync(IDictionary<string, string> metaData);
    }
}
