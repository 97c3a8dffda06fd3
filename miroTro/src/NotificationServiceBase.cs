/*
 * Implements shared notification logic over one static hub client, while platform subclasses
 * register the device, persist its registration and build tap handlers. Tag methods load the saved
 * registration, edit its tag set, push it with UpdateRegistrationAsync and save the returned copy,
 * so the device must be registered first. Taps are routed by the metadata screen value to a
 * handler type taken from a static map filled by RegisterNotificationTappedHandler.
 */
using Microsoft.Azure.NotificationHubs;
using velterio.Common.ErrorLogger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace miroTro
{
    public abstract class NotificationServiceBase : INotificationService
    {
        protected const string ScreenKey = "screen";
        protected const string InstallationKey = "notification.installation";

        /// <summary>
        /// Built once per process and shared by every subclass instance.
        /// </summary>
        protected static readonly INotificationHubClient Client =
            new NotificationHubClient(NotificationHubSettings.ListenConnectionString, NotificationHubSettings.NotificationHubName);

        private readonly Lazy<IErrorLogger> _errorLogger;
        protected readonly INotificationReceivedHandler _notificationReceivedHandler;
        /// <summary>
        /// Static, so handlers registered through any instance are visible to all; maps a screen
        /// value to a handler type.
        /// </summary>
        protected static readonly Dictionary<string, Type> TappedHandlers = new Dictionary<string, Type>();

        public abstract Task<bool> RegisterPnsAsync(string pnsHandle);
        protected abstract INotificationTappedHandler ResolveTapped(Type type);
        protected abstract void SaveRegistration(RegistrationDescription registrationDescription);
        protected abstract RegistrationDescription GetRegistration();

        protected NotificationServiceBase (Lazy<IErrorLogger> errorLogger,
            INotificationReceivedHandler notificationReceivedHandler)
        {
            _errorLogger = errorLogger;
            _notificationReceivedHandler = notificationReceivedHandler;
        }

        public async Task HandleNotificationTappedAsync(Notification notification)
        {
            var screen = string.Empty;

            // A null MetaData makes the comparison null rather than false, so execution continues
            // with screen unchanged.
            if (notification.MetaData?.TryGetValue(ScreenKey, out screen) == false)
            {
                return;
            }

            if (TappedHandlers.TryGetValue(screen, out var type))
            {
                // The handler instance comes from the subclass's ResolveTapped and receives the
                // full metadata.
                await ResolveTapped(type).HandleNotificationAsync(notification.MetaData);
            }
        }

        // This lets us register a specific set of Tags for a registered device
        // https://docs.microsoft.com/en-us/previous-versions/azure/azure-services/dn530749(v=azure.100)?redirectedfrom=MSDN#registration-management
        public async Task UpdateTagRegistration(int projectId)
        {
            var registration = GetRegistration();
            
            if (registration == null)
            {
                throw new ArgumentException("Not yet registered");
            }

            // Tags are the project id as a decimal string; if the tag is already present, no
            // service call is made.
            if (registration.Tags != null &&
                registration.Tags.Contains($"{projectId}"))
            {
                return;
            }

            registration.Tags = registration.Tags ?? new HashSet<string>();
            registration.Tags.Add($"{projectId}");

            // Only the returned registration is persisted, and only when it is non-null.
            var updated = await Client.UpdateRegistrationAsync(registration);

            if (updated != null)
            {
                SaveRegistration(updated);
            }
        }

        public async Task RemoveTagRegistration(int projectId)
        {
            var registration = GetRegistration();
            
            if (registration == null)
            {
                throw new ArgumentException("Not yet registered");
            }

            // With nothing to remove there is no service call; for example, projectId 42 missing
            // from Tags returns here.
            if (registration.Tags == null ||
                registration.Tags.Contains($"{projectId}") == false)
            {
                return;
            }

            registration.Tags.Remove($"{projectId}");

            var updated = await Client.UpdateRegistrationAsync(registration);

            if (updated != null)
            {
                SaveRegistration(updated);
            }
        }

        protected void LogError(Exception ex)
        {
            _errorLogger.Value.ReportError(ex, "");
        }

        public void RegisterNotificationTappedHandler(string key, Type handler)
        {
            // Types that do not implement INotificationTappedHandler are ignored silently,
            // including types with no interfaces at all.
            if (handler.GetInterfaces().All(x => x != typeof(INotificationTappedHandler)))
            {
                return;
            }

            // Registering an existing key replaces its type, so the last registration for a screen
            // wins.
            if (TappedHandlers.ContainsKey(key))
            {
                TappedHandlers[key] = handler;
            }
            else
            {
                TappedHandlers.Add(key, handler);
            }
        }
    }
}
