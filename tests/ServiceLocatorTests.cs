/*
 * Checks that ServiceLocator builds a service through its IServiceFactory when one exists, or
 * through the constructor otherwise. It also checks that the locator keeps each service for lookup
 * by generic type, Type or full name, and that TrySet and TryRemove act only on the stored
 * instance.
 */
using Fenralor.Utils.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fenralor.Tests {
    public class ServiceLocatorTests {
        public class PlainService : IService {
        }

        public class FactoryMadeService : IService {
            public IServiceLocator Locator;
        }

        public class FactoryMadeServiceFactory : IServiceFactory<FactoryMadeService> {
            public FactoryMadeService Construct(IServiceLocator serviceLocator) {
                return new FactoryMadeService { Locator = serviceLocator };
            }
        }

        [Fact]
        public void GetConstructsThroughAFactoryOrTheConstructorAndKeepsTheService() {
            var locator = new ServiceLocator();

            var made = locator.Get<FactoryMadeService>();
            var plain = locator.Get<PlainService>();

            // The factory receives the locator that asked for the service.
            Assert.Same(locator, made.Locator);
            Assert.Same(made, locator.Get<FactoryMadeService>());
            Assert.Same(plain, locator.Get(typeof(PlainService)));
            // The name uses '+' for the nested class, as Type.FullName writes it.
            Assert.Same(plain, locator.Get("Fenralor.Tests.ServiceLocatorTests+PlainService"));
        }

        [Fact]
        public void TrySetRefusesASecondInstanceAndTryRemoveRemovesOnlyTheStoredOne() {
            var locator = new ServiceLocator();
            var first = new PlainService();

            Assert.True(locator.TrySet(first));
            // A second instance of a type that is already stored is refused, and the first one
            // stays in place.
            Assert.False(locator.TrySet(new PlainService()));
            Assert.Same(first, locator.Get<PlainService>());

            // An instance of the right type that is not the stored one is not removed.
            Assert.False(locator.TryRemove(new PlainService()));
            Assert.True(locator.TryRemove(first));
            Assert.False(locator.TryRemove(first));
            // Once the stored instance is removed, Get constructs a new one.
            Assert.NotSame(first, locator.Get<PlainService>());
        }
    }
}
