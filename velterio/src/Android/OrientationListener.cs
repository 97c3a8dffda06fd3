/*
 * Turns Android orientation sensor callbacks into a .NET event carrying the device angle in
 * degrees. Each OnOrientationChanged call raises OrientationChanged through a WeakEventSource, so
 * subscribing does not keep a subscriber alive.
 */
using System;
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Android.Views;
using WeakEvent;

namespace velterio.Android
{
    public class OrientationListener : OrientationEventListener
    {
        /// <summary>
        /// Weak subscriptions: a handler whose target is collected stops receiving events without
        /// an explicit unsubscribe.
        /// </summary>
        private readonly WeakEventSource<int> _orientationChangedEventSource = new WeakEventSource<int>();
        public OrientationListener(Context context) : base(context)
        {
        }

        public OrientationListener(Context context, SensorDelay rate) : base(context, rate)
        {
        }

        public OrientationListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<int> OrientationChanged
        {
            add
            {
                _orientationChangedEventSource.Subscribe(value);
            }
            remove
            {
                _orientationChangedEventSource.Unsubscribe(value);
            }
        }

        /// <summary>
        /// Called by the platform only while the listener is enabled; the value is 0 to 359, or
        /// OrientationUnknown when the device lies flat.
        /// </summary>
        public override void OnOrientationChanged(int orientation)
        {
            _orientationChangedEventSource.Raise(this, orientation);
        }
    }
}
