/*
 * Contract for reacting to an incoming notification using its string metadata.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace miroTro
{
    public interface INotificationReceivedHandler
    {
        Task HandleNotificationReceivedAsync(IDictionary<string, string> metaData);
    }
}
