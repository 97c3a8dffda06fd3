// Stand-in for the WeakEvent library (not served here): an event source that holds its
// handlers weakly, so a subscriber can be collected while still subscribed.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WeakEvent
{
    /// <summary>
    /// Splits every subscribed delegate into single entries that hold a weak reference to their
    /// target, and a strong one only for static handlers. Raise first drops entries whose target
    /// was collected, then calls a copy of the list outside the lock, so a handler may subscribe or
    /// unsubscribe while an event is being raised.
    /// </summary>
    public class WeakEventSource<TEventArgs>
    {
        private readonly List<Entry> _entries = new List<Entry>();

        public void Subscribe(EventHandler<TEventArgs> handler)
        {
            if (handler == null)
                return;

            lock (_entries)
            {
                foreach (var single in handler.GetInvocationList())
                    _entries.Add(new Entry((EventHandler<TEventArgs>)single));
            }
        }

        public void Unsubscribe(EventHandler<TEventArgs> handler)
        {
            if (handler == null)
                return;

            lock (_entries)
            {
                foreach (var single in handler.GetInvocationList())
                {
                    // Remove the last matching entry, as removing from a delegate does.
                    for (int i = _entries.Count - 1; i >= 0; i--)
                    {
                        if (_entries[i].Matches(single.Target, single.Method))
                        {
                            _entries.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        public void Raise(object sender, TEventArgs args)
        {
            List<Entry> entries;
            lock (_entries)
            {
                _entries.RemoveAll(e => !e.IsAlive);
                entries = new List<Entry>(_entries);
            }

            foreach (var entry in entries)
                entry.Invoke(sender, args);
        }

        private class Entry
        {
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly EventHandler<TEventArgs> _staticHandler;

            public Entry(EventHandler<TEventArgs> handler)
            {
                _method = handler.Method;
                if (handler.Target == null)
                    _staticHandler = handler;
                else
                    _target = new WeakReference(handler.Target);
            }

            public bool IsAlive => _staticHandler != null || _target.IsAlive;

            public bool Matches(object target, MethodInfo method)
            {
                if (!_method.Equals(method))
                    return false;
                if (_staticHandler != null)
                    return target == null;
                return ReferenceEquals(_target.Target, target);
            }

            public void Invoke(object sender, TEventArgs args)
            {
                if (_staticHandler != null)
                {
                    _staticHandler(sender, args);
                    return;
                }

                var target = _target.Target;
                if (target != null)
                {
                    var handler = (EventHandler<TEventArgs>)Delegate.CreateDelegate(
                        typeof(EventHandler<TEventArgs>), target, _method);
                    handler(sender, args);
                }
            }
        }
    }
}
