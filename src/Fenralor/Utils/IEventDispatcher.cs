using System;

namespace Fenralor.Utils
{
    /// <summary>
    /// A way of communicating between game objects in the Unity implementation or any other class 
    /// without knowing anything about how it is implemented.
    /// </summary>
    public interface IEventDispatcher : IDisposable
    {
        /// <summary>
        /// Gets the name of this EventDispatcher.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }
    
        /// <summary>
        /// Than to subscribe to any <see cref="Type"/> of event object.
        /// </summary>
        /// <param name="handler">The delegate for handling all event objects.</param>
        void SubscribeToAll (Action<object> handler);

        /// <summary>
        /// Than to subscribe to any specified <see cref="Type"/> of event object.
        /// <para>Use this method when handling event object of type which is not a <see cref="Type"/> known at compile time</para>
        /// </summary>
        /// <param name="type">The subscribed <see cref="Type"/> of event object.</param>
        /// <param name="handler">The handler to be invoked when an event object of the specified <see cref="Type"/> is invoked.</param>
        void SubscribeToType(Type type, Action handler);

        /// <summary>
        /// Than to subscribe to any <see cref="Type"/> of event object.
        /// </summary>
        /// <param name="handler">The delegate for handling all event objects.</param>
        void Subscribe<T>(Action<T> handler);

        /// <summary>
        /// An idempotent API to unsubscribe from a certain <see cref="Type"/> of event object
        /// if previously subscribed to with <see cref="Subscribe{T}"/> methods.
        /// </summary>
        /// <param name="handler">The delegate for handling all event objects.</param>
        void Unsubscribe<T>(Action<T> handler);

        /// <summary>
        /// An idempotent API to unsubscribe from a <see cref="Type"/> of event object
        /// if previously subscribed to with <see cref="SubscribeToAll" />.
        /// </summary>
        /// <param name="handler">The delegate for handling all event objects.</param>
        void UnsubscribeToAll(Action<object> handler);

        /// <summary>
        /// Invokes that event that has occurred given a <see cref="Type"/>-generic event object.
        /// </summary>
        /// <param name="eventObject">A <see cref="Type"/>-generic object representing this event.</param>
        /// <typeparam name="T">The type of event object.</typeparam>
        void Invoke<T>(T eventObject);

        /// <summary>
        /// Invokes that event that has occurred given a <see cref="System.Type"/>
        /// and an event object to provide additional information.
        /// </summary>
        /// <param name="eventObject">An event object to provide additional information.</param>
        /// <param name="type">The type of this event object.</param>
        void Invoke (Type type, object eventObject);
    }
}
