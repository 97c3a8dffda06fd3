using miroTro;
using System.Threading.Tasks;

namespace velterio.Android.Services.Notifications
{
    /// <summary>
    /// The interface to define how to handle a notification action and the event fired 
    /// when a message is received.
    /// </summary>
    public interface IAndroidNotificationService : INotificationService
    {
        /// <summary>
        /// The action is matched by a GUID passed as a string.
        /// </summary>
        public Task HandleNotificationActionAsync(string guidString);
        public Task MessageReceivedAsync(Notification notification);
    }
}
