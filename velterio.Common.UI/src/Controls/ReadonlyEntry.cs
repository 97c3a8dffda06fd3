/*
 * A Label padded by ten units on every side that behaves like a tappable field. A tap gesture or a
 * call to RaiseTapped raises Clicked through a weak event source, so subscribers are held weakly.
 * Dispose removes the gesture recognizers, after which only RaiseTapped still raises Clicked.
 */
using System;
using Xamarin.Forms;
using WeakEvent;

namespace velterio.Common.UI.Controls
{
    public class ReadonlyEntry : Label, IDisposable
    {
        public event EventHandler<EventArgs> Clicked
        {
            add => _clickedEventSource.Subscribe(value);
            remove => _clickedEventSource.Unsubscribe(value);
        }

        private readonly WeakEventSource<EventArgs> _clickedEventSource =
            new WeakEventSource<EventArgs>();

        private static readonly Thickness Thickness = new Thickness(10d);

        public ReadonlyEntry()
        {
            Padding = Thickness;

            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }

        public void Dispose()
        {
            GestureRecognizers.Clear();
        }
        
        public void RaiseTapped()
        {
            OnTapped();
        }

        private void OnTapped() => _clickedEventSource.Raise(this, EventArgs.Empty);
    }
}
