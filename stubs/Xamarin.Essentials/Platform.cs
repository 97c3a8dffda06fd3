// Stand-in for Xamarin.Essentials.Platform (Android build): AppContext is the Android stand-in's
// Context. Unless the host sets one, it names the entry assembly as the package and its
// version (major.minor, as an Android version name) as the version name.
using System.Reflection;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        private static Context _appContext;

        public static Context AppContext
        {
            get => _appContext ?? (_appContext = DefaultContext());
            set => _appContext = value;
        }

        private static Context DefaultContext()
        {
            var name = (Assembly.GetEntryAssembly() ?? typeof(Platform).Assembly).GetName();
            return new Context(name.Name, name.Version?.ToString(2) ?? "1.0");
        }
    }
}
