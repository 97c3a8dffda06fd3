// Stand-in for Xamarin.Essentials.AppInfo: there is no settings screen here, so the request is
// shown on the console.
using System;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static void ShowSettingsUI() => Console.WriteLine("[AppInfo] open the app's settings");
    }
}
