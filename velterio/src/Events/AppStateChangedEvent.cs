using Prism.Events;

namespace velterio.Android.Events
{
    /// <summary>
    /// true when the app comes back to the foreground, false when it goes to sleep.
    /// </summary>
    public class AppStateChangedEvent : PubSubEvent<bool>
    {
    }
}
