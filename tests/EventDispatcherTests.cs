/*
 * Checks how EventDispatcher delivers events to three kinds of handler: those subscribed for one
 * event type through a generic Action, those for a Type with no argument, and those for every
 * event. It also checks that removal and Dispose stop delivery.
 */
using System;
using System.Collections.Generic;
using Fenralor.Utils;
using Xunit;

namespace Fenralor.Tests {
    public class EventDispatcherTests {
        private class Ping : IEvent {
        }

        [Fact]
        public void InvokeReachesTypedThenTypeThenAllHandlers() {
            var dispatcher = new EventDispatcher("test");
            var calls = new List<string>();
            dispatcher.SubscribeToAll(e => calls.Add("all " + e.GetType().Name));
            dispatcher.SubscribeToType(typeof(Ping), () => calls.Add("type"));
            dispatcher.Subscribe<Ping>(e => calls.Add("typed"));
            dispatcher.Subscribe<string>(e => calls.Add("string " + e));

            dispatcher.Invoke(new Ping());
            dispatcher.Invoke(typeof(Ping), new Ping());
            dispatcher.Invoke("hello");

            // For each Ping invoke, the typed handler runs first, then the type handler, then the
            // catch-all handler. This holds whether the type is inferred or passed explicitly. A
            // string event reaches only the string handler and the catch-all.
            Assert.Equal(new[] { "typed", "type", "all Ping", "typed", "type", "all Ping", "string hello", "all String" }, calls);
        }

        [Fact]
        public void UnsubscribeIsIdempotentAndDisposeDropsEveryHandler() {
            var dispatcher = new EventDispatcher("test");
            var calls = new List<string>();
            Action<Ping> typed = e => calls.Add("typed");
            Action<object> all = e => calls.Add("all");
            dispatcher.Subscribe(typed);
            dispatcher.SubscribeToAll(all);
            dispatcher.SubscribeToType(typeof(Ping), () => calls.Add("type"));

            dispatcher.Unsubscribe(typed);
            // Removing a handler that is already gone must not throw, and the same goes for the
            // catch-all below.
            dispatcher.Unsubscribe(typed);
            dispatcher.UnsubscribeToAll(all);
            dispatcher.UnsubscribeToAll(all);
            dispatcher.Invoke(new Ping());
            Assert.Equal(new[] { "type" }, calls);

            // The type handler was never unsubscribed, yet after Dispose it is no longer called,
            // so the list keeps its single entry.
            dispatcher.Dispose();
            dispatcher.Invoke(new Ping());
            Assert.Equal(new[] { "type" }, calls);
        }
    }
}
