namespace Fenralor.Utils.Services {
    /// <summary>
    /// Marks a class that an <see cref="IServiceLocator"/> stores and supplies.
    /// </summary>
    public interface IService {
    }
}
