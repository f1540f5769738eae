using System;

namespace Fenralor.Utils {
    /// <summary>
    /// Finds and creates types from their names.
    /// </summary>
    public static class Reflect {
        /// <summary>
        /// The type of that full name, searched in every loaded assembly when asked; null when not found.
        /// </summary>
        public static Type GetType(string typeName, bool searchAllAssemblies) {
            var type = Type.GetType(typeName);
            if (type != null || !searchAllAssemblies) {
                return type;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                type = assembly.GetType(typeName);
                if (type != null) {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates an instance of the named type with its parameterless constructor.
        /// </summary>
        public static object Instantiate(string typeName) {
            return Activator.CreateInstance(GetType(typeName, true));
        }
    }
}
