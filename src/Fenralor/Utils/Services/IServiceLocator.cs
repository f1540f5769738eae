using System;

namespace Fenralor.Utils.Services
{
    /// <summary>
    /// Class responsible for constructing, storing, and supplying access to application <see cref="IService"/>s.
    /// </summary>
    public interface IServiceLocator
    {
        #region API

        /// <summary>
        /// Provides the <see cref="IService"/> instance of the specified type.
        /// </summary>
        /// <returns>The service instance.</returns>
        /// <typeparam name="T">The declared type of the service.</typeparam>
        T Get<T>()
            where T : IService;

        /// <summary>
        /// Provides the <see cref="IService"/> instance corresponding to the specified <see cref="Type" />.
        /// </summary>
        /// <returns>The corresponding service instance.</returns>
        IService Get(Type type);

        /// <summary>
        /// Provides the <see cref="IService"/> instance corresponding to the specified <see cref="Type" /> string representation.
        /// </summary>
        /// <returns>The corresponding service instance.</returns>
        IService Get(string typeString);

        /// <summary>
        /// An idempotent API to store a <see cref="IService"/> instance in this <see cref="IServiceLocator"/> if one is 
        /// not already stored for the instance's type.
        /// </summary>
        /// <param name="instance">The service instance.</param>
        /// <returns><c>true</c>, if set was successful, <c>false</c> if an entry for that instance exists.</returns>
        bool TrySet(IService instance);

        /// <summary>
        /// An idempotent API to remove a previously stored a <see cref="IService"/> instance from this <see cref="IServiceLocator"/>.
        /// </summary>
        /// <param name="instance">The service instance to remove.</param>
        /// <returns><c>true</c>, if remove was successful, <c>false</c> if an entry for that instance doesn't exist.</returns>
        bool TryRemove(IService instance);

        #endregion
    }
}
