namespace Fenralor.Utils.Services.Internal {
    /// <summary>
    /// The non-generic base of <see cref="IServiceFactory{ServiceType}"/>.
    /// </summary>
    public interface IServiceFactory {
    }
}
