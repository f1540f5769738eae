/*
 * Keeps one instance per requested type in a dictionary. Get returns the cached instance or
 * constructs and caches one, TrySet adds an existing instance under its runtime class, and
 * TryRemove drops every key that maps to a given instance. Construction looks for a concrete
 * IServiceFactory of the requested type among all loaded types and calls its Construct with the
 * locator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenralor.Utils.Services {
    /// <summary>
    /// Stores one instance per service type, constructing it on first request through an
    /// <see cref="IServiceFactory{ServiceType}"/> among the loaded types, or else its parameterless constructor.
    /// </summary>
    public class ServiceLocator : IServiceLocator {
        private static ServiceLocator instance;

        private readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();

        /// <summary>
        /// The locator of the application.
        /// </summary>
        public static ServiceLocator Instance {
            get {
                if (instance == null) {
                    instance = new ServiceLocator();
                }
                return instance;
            }
        }

        public T Get<T>() where T : IService {
            return (T)Get(typeof(T));
        }

        public IService Get(Type type) {
            IService service;
            // Entries are per requested type, so a base type and a subclass each get their own
            // instance.
            if (!services.TryGetValue(type, out service)) {
                service = Construct(type);
                services.Add(type, service);
            }
            return service;
        }

        public IService Get(string typeString) {
            return Get(Reflect.GetType(typeString, true));
        }

        public bool TrySet(IService instance) {
            // Fails once Get or TrySet has filled the slot for that exact class.
            if (services.ContainsKey(instance.GetType())) {
                return false;
            }
            services.Add(instance.GetType(), instance);
            return true;
        }

        public bool TryRemove(IService instance) {
            // The keys are copied first because removing from the dictionary while enumerating it
            // would throw.
            var types = services.Where(s => s.Value == instance).Select(s => s.Key).ToList();
            types.ForEach(t => services.Remove(t));
            return types.Count > 0;
        }

        private IService Construct(Type type) {
            var factoryType = typeof(IServiceFactory<>).MakeGenericType(type);
            // When several factories match, the first one in assembly and type order wins.
            var factory = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => !t.IsAbstract && factoryType.IsAssignableFrom(t));
            if (factory == null) {
                return (IService)Activator.CreateInstance(type);
            }
            return (IService)factoryType.GetMethod("Construct").Invoke(Activator.CreateInstance(factory), new object[] { this });
        }
    }
}
