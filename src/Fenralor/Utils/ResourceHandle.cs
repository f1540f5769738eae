using UnityEngine;

namespace Fenralor.Utils {
    /// <summary>
    /// Loads assets from the Resources folders.
    /// </summary>
    public static class ResourceHandle {
        public static ResourceHandle<T> Load<T>(string path) where T : Object {
            return new ResourceHandle<T>(Resources.Load<T>(path));
        }
    }

    /// <summary>
    /// A loaded asset.
    /// </summary>
    public class ResourceHandle<T> where T : Object {
        private readonly T value;

        internal ResourceHandle(T value) {
            this.value = value;
        }

        public T Value { get { return value; } }
    }
}
