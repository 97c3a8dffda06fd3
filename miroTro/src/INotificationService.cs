/*
 * Contract for push registration, per-project tag subscriptions, and routing a tapped notification
 * to a handler registered by key.
 */
using System;
using System.Threading.Tasks;

namespace miroTro
{
    public interface INotificationService
    {
        Task<bool> RegisterPnsAsync(string pnsHandle);
        Task HandleNotificationTappedAsync(Notification notification);
        Task UpdateTagRegistration(int projectId);
        Task RemoveTagRegistration(int projectId);
        void RegisterNotificationTappedHandler(string key, Type type);
    }
}
