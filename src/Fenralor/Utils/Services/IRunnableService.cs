namespace Fenralor.Utils.Services
{
    /// <summary>
    /// A <see cref="IService"/> that has a lifecycle with a start and an end.
    /// <para>
    /// It's a way to manipulate them without knowing about which services are available. 
    /// </para>
    /// </summary>
    public interface IRunnableService : IService
    {
        /// <summary>
        /// Determines whether the service is currently running or not.
        /// </summary>
        /// <value><c>true</c> if is running, <c>false</c> otherwise.</value>
        bool IsRunning { get; }

        /// <summary>
        /// Starts the service.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the service.
        /// </summary>
        void Stop();
    }
}
