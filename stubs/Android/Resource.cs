// Stand-in for the Resource class that Xamarin.Android generates into the app (namespace
// velterio): the resource ids that shared files outside the Android folder name.
namespace velterio
{
    public static class Resource
    {
        public static class Drawable
        {
            public const int ic_notification = 0x7f020001;
        }
    }
}
