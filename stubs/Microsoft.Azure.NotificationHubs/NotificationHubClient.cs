// Stand-in for Microsoft.Azure.NotificationHubs.INotificationHubClient and NotificationHubClient
// (no hub is reached from here): registrations and their tags are kept in memory by
// registration id. UpdateRegistrationAsync stores a copy of the registration, giving it an id
// when it has none, and returns another copy, as the hub answers with its own.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Azure.NotificationHubs
{
    public interface INotificationHubClient
    {
        Task<T> UpdateRegistrationAsync<T>(T registration) where T : RegistrationDescription;
    }

    public class NotificationHubClient : INotificationHubClient
    {
        private readonly Dictionary<string, RegistrationDescription> _registrations =
            new Dictionary<string, RegistrationDescription>();

        /// <summary>Nothing is reached with the connection string or hub name, so neither is checked.</summary>
        public NotificationHubClient(string connectionString, string notificationHubPath)
        {
        }

        public Task<T> UpdateRegistrationAsync<T>(T registration) where T : RegistrationDescription
        {
            if (registration == null) throw new ArgumentNullException(nameof(registration));

            var stored = registration.Copy();
            if (string.IsNullOrEmpty(stored.RegistrationId))
                stored.RegistrationId = Guid.NewGuid().ToString("N");

            lock (_registrations) _registrations[stored.RegistrationId] = stored;
            return Task.FromResult((T)stored.Copy());
        }
    }
}
