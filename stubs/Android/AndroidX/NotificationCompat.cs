// Stand-in for AndroidX.Core.App.NotificationCompat.Builder (Xamarin.AndroidX.Core): collects
// the fields DeveloperMenuViewModel sets and builds an Android.App.Notification from them.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            private string _title;
            private string _text;
            private int _number;
            private int _smallIcon;
            private bool _autoCancel;

            /// <summary>
            /// This stub drops the context, whereas the AndroidX builder keeps it.
            /// </summary>
            public Builder(Context context)
            {
            }

            public Builder SetAutoCancel(bool autoCancel) { _autoCancel = autoCancel; return this; }
            public Builder SetContentTitle(string title) { _title = title; return this; }
            public Builder SetContentText(string text) { _text = text; return this; }
            public Builder SetNumber(int number) { _number = number; return this; }
            public Builder SetSmallIcon(int icon) { _smallIcon = icon; return this; }

            public Notification Build() => new Notification(_title, _text, _number, _smallIcon, _autoCancel);
        }
    }
}
