/*
 * Stores each incoming notification's data through the notification repository and stamps it with
 * the UTC time it arrived.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using dalvaNex.Notifications;
using miroTro;

namespace velterio.Services.Notifications
{
    /// <summary>
    /// Keeps each received notification (its "title", "message", "fromId" and "accountId" data).
    /// </summary>
    public class NotificationHandlerService : INotificationReceivedHandler
    {
        private readonly NotificationWriteRepository _notificationWriteRepository;

        public NotificationHandlerService(NotificationWriteRepository notificationWriteRepository)
        {
            _notificationWriteRepository = notificationWriteRepository;
        }

        public Task HandleNotificationReceivedAsync(IDictionary<string, string> metaData)
        {
            // A null dictionary or a missing key reads as an empty string, so every text field is
            // set.
            string Read(string key) => metaData != null && metaData.TryGetValue(key, out var value) ? value : "";
            // A missing or non-numeric id leaves TryParse's output at zero, so "abc" gives FromId
            // 0.
            int.TryParse(Read("fromId"), out var fromId);
            int.TryParse(Read("accountId"), out var accountId);
            _notificationWriteRepository.SaveNotification(new StoredNotification
            {
                Title = Read("title"),
                Message = Read("message"),
                FromId = fromId,
                AccountId = accountId,
                TimeReceived = DateTime.UtcNow
            });
            // Saving happens synchronously, and the completed task only meets the asynchronous
            // interface.
            return Task.CompletedTask;
        }
    }
}
