// Stand-in for Android.Content.Context (Mono.Android): the application context that
// DownloadSysConfigAppService and DeveloperMenuViewModel reach through
// Xamarin.Essentials.Platform.AppContext. It names the app's package and version and hands out
// the one system service the callers ask for (the notification manager).
using Android.Content.PM;

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";

        private readonly Android.App.NotificationManager _notificationManager = new Android.App.NotificationManager();

        public Context(string packageName, string versionName)
        {
            PackageName = packageName;
            PackageManager = new PackageManager(new PackageInfo(packageName, versionName));
        }

        public string PackageName { get; }

        public PackageManager PackageManager { get; }

        /// <summary>Returns the service registered under <paramref name="name"/>, or null for a name this machine has no service for.</summary>
        public object GetSystemService(string name)
        {
            return name == NotificationService ? _notificationManager : null;
        }
    }
}
