/*
 * Holds three handler tables: typed handlers per exact event type, parameterless handlers per
 * type, and handlers for every event. Both Invoke forms look up only the type they are given,
 * never a base type or interface, and then run that type's parameterless handlers and the
 * catch-all handlers.
 */
using System;
using System.Collections.Generic;

namespace Fenralor.Utils {
    /// <summary>
    /// Calls the handlers of the exact type invoked, then those subscribed to that type, then those
    /// subscribed to all.
    /// </summary>
    public class EventDispatcher : IEventDispatcher {
        private readonly string name;
        private readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();
        private readonly Dictionary<Type, Action> typeHandlers = new Dictionary<Type, Action>();
        private Action<object> allHandlers;

        public EventDispatcher(string name) {
            this.name = name;
        }

        public string Name { get { return name; } }

        public void SubscribeToAll(Action<object> handler) {
            allHandlers += handler;
        }

        public void SubscribeToType(Type type, Action handler) {
            Action existing;
            typeHandlers.TryGetValue(type, out existing);
            // Adding a handler to a null Action yields just the new handler, so the first
            // subscription needs no special case.
            typeHandlers[type] = existing + handler;
        }

        public void Subscribe<T>(Action<T> handler) {
            Delegate existing;
            handlers.TryGetValue(typeof(T), out existing);
            handlers[typeof(T)] = Delegate.Combine(existing, handler);
        }

        public void Unsubscribe<T>(Action<T> handler) {
            Delegate existing;
            if (handlers.TryGetValue(typeof(T), out existing)) {
                // Removing the last handler leaves the key mapped to null, which Invoke skips.
                handlers[typeof(T)] = Delegate.Remove(existing, handler);
            }
        }

        public void UnsubscribeToAll(Action<object> handler) {
            allHandlers -= handler;
        }

        public void Invoke<T>(T eventObject) {
            Delegate typed;
            // typeof(T) is the static type argument: Invoke<IEvent>(e) reaches only IEvent
            // subscribers, whatever e's runtime class is.
            handlers.TryGetValue(typeof(T), out typed);
            if (typed != null) {
                ((Action<T>)typed)(eventObject);
            }
            InvokeUntyped(typeof(T), eventObject);
        }

        public void Invoke(Type type, object eventObject) {
            Delegate typed;
            handlers.TryGetValue(type, out typed);
            if (typed != null) {
                // DynamicInvoke throws when the object does not fit the handler's parameter, and
                // it wraps any exception a handler throws.
                typed.DynamicInvoke(eventObject);
            }
            InvokeUntyped(type, eventObject);
        }

        private void InvokeUntyped(Type type, object eventObject) {
            Action byType;
            typeHandlers.TryGetValue(type, out byType);
            if (byType != null) {
                // A handler that throws stops the handlers after it, including the catch-all ones.
                byType();
            }
            if (allHandlers != null) {
                allHandlers(eventObject);
            }
        }

        /// <summary>
        /// Drops every handler.
        /// </summary>
        public void Dispose() {
            handlers.Clear();
            typeHandlers.Clear();
            allHandlers = null;
        }
    }
}
