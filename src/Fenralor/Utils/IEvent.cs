namespace Fenralor.Utils {
    /// <summary>
    /// Marks an event object raised through an <see cref="IEventDispatcher"/>.
    /// </summary>
    public interface IEvent {
    }
}
