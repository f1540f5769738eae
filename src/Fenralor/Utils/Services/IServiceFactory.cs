using Fenralor.Utils.Services.Internal;

namespace Fenralor.Utils.Services
{
    /// <summary>
    /// Class able to construct instance of <see cref="IService"/> from their <see cref="IServiceLocator"/>.
    /// </summary>
    /// <typeparam name="ServiceType">The declared type of the service.</typeparam>
    public interface IServiceFactory<out ServiceType> : IServiceFactory
        where ServiceType : IService 
    {
        /// <summary>
        /// Construct the specified service using the given service locator as parameter.
        /// </summary>
        /// <param name="serviceLocator">The service locator able to provide the required dependencies of the service.</param>
        ServiceType Construct(IServiceLocator serviceLocator);
    }
}
