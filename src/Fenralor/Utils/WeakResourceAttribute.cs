using System;

namespace Fenralor.Utils {
    /// <summary>
    /// Marks a field holding resource paths of assets of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class WeakResourceAttribute : Attribute {
        private readonly Type type;

        public WeakResourceAttribute(Type type) {
            this.type = type;
        }

        public Type Type { get { return type; } }
    }
}
