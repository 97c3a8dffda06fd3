using Android.Content;
using Android.App;

namespace velterio.Android.BroadcastReceivers
{
    /// <summary>
    /// The class for handling network connection events.
    /// </summary>
    [IntentFilter(new[] { "android.net.wifi.STATE_CHANGE" })]
    class InternetBroadcastReceiver : BroadcastReceiver
    {
        // Only logs the change; no connection state is checked or stored.
        public override void OnReceive(Context context, Intent intent)
        {
            System.Console.WriteLine("Receive internet change");
        }
    }
}
