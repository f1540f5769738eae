using System.Collections.Generic;

namespace Fenralor.Utils.Services
{
    /// <summary>
    /// Implemented by services whose runnable dependencies are started and stopped along with the
    /// service locator.
    /// </summary>
    public interface IRunnableServiceRequestor
    {
        /// <summary>
        /// Gets the list of <see cref="IRunnableService"/> required by this service. 
        /// <para>
        /// The <see cref="IServiceLocator"/> will manage shutting doing and starting back up these services when it's asked to start or stop itself.
        /// </para>
        /// </summary>
        /// <value>The runnable services list.</value>
        IEnumerable<IRunnableService> RunnableServices { get; }

    }
}
