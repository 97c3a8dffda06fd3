/*
 * Supplies the hub name and listen connection string used to build the shared notification hub
 * client.
 */
namespace miroTro
{
    public static class NotificationHubSettings
    {
        public static string NotificationHubName => "velterio-notification-poc";
        public static string ListenConnectionString => "Endpoint=sb://notifications.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";
    }
}
