// Stands in for Prism.Events' IEventAggregator, EventAggregator and PubSubEvent<T>: one event
// object per event type, published synchronously on the publisher's thread, with subscribers
// held weakly (a subscribed object can still be collected).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        /// <summary>The one instance of the event type, made on first use.</summary>
        TEventType GetEvent<TEventType>() where TEventType : class, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : class, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var found))
                    _events[typeof(TEventType)] = found = new TEventType();
                return (TEventType)found;
            }
        }
    }

    public class PubSubEvent<TPayload>
    {
        // The target is held through a WeakReference; a static method has no target.
        private readonly List<(WeakReference Target, MethodInfo Method)> _subscribers =
            new List<(WeakReference Target, MethodInfo Method)>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
                _subscribers.Add((action.Target == null ? null : new WeakReference(action.Target), action.Method));
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                var index = _subscribers.FindIndex(s =>
                    s.Method == action.Method && (s.Target == null ? action.Target == null : s.Target.Target == action.Target));
                if (index >= 0) _subscribers.RemoveAt(index);
            }
        }

        /// <summary>Calls every live subscriber in turn before returning; collected ones are dropped.</summary>
        public void Publish(TPayload payload)
        {
            var calls = new List<Action<TPayload>>();
            lock (_subscribers)
            {
                _subscribers.RemoveAll(s => s.Target != null && !s.Target.IsAlive);
                foreach (var (target, method) in _subscribers)
                {
                    var instance = target?.Target;
                    if (target != null && instance == null) continue;
                    calls.Add(instance == null
                        ? (Action<TPayload>)method.CreateDelegate(typeof(Action<TPayload>))
                        : (Action<TPayload>)method.CreateDelegate(typeof(Action<TPayload>), instance));
                }
            }
            foreach (var call in calls)
                call(payload);
        }
    }
}
