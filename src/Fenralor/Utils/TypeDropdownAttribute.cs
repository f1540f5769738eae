using System;

namespace Fenralor.Utils {
    /// <summary>
    /// Marks a field holding names of types deriving from the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TypeDropdownAttribute : Attribute {
        private readonly Type type;

        public TypeDropdownAttribute(Type type) {
            this.type = type;
        }

        public Type Type { get { return type; } }
    }
}
