/*
 * Event bus keyed by an enum ID. Each ID maps to one combined delegate that listeners are added to
 * and removed from, and PostEvent invokes it with an untyped data object.
 */
using System;
using System.Collections.Generic;

namespace ArenaMode
{
    public class ArenaEventChannel<TEventId> where TEventId : Enum
    {
        private readonly Dictionary<TEventId, Action<object>> listeners = new Dictionary<TEventId, Action<object>>();

        public void RegisterListener(TEventId eventId, Action<object> listener)
        {
            listeners.TryGetValue(eventId, out var current);
            // A missing key yields a null current, and null plus the listener is just the
            // listener, so the first registration needs no special case.
            listeners[eventId] = current + listener;
        }

        public void RemoveListener(TEventId eventId, Action<object> listener)
        {
            if (listeners.TryGetValue(eventId, out var current))
            {
                // Removing the last listener leaves a null entry, which PostEvent skips. Removing
                // a listener that was never added changes nothing.
                listeners[eventId] = current - listener;
            }
        }

        public void PostEvent(TEventId eventId, object data = null)
        {
            if (listeners.TryGetValue(eventId, out var listener))
            {
                listener?.Invoke(data);
            }
        }
    }
}
