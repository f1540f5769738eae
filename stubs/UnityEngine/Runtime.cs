// A stand-in for the Unity engine, not Unity: time, logging and the serialization attribute.
using System;

namespace UnityEngine {
    public static class Time {
        private static double now;
        private static float delta;

        /// <summary>
        /// Seconds since the first frame began.
        /// </summary>
        public static float time { get { return (float)now; } }

        public static float deltaTime { get { return delta; } }

        internal static void Advance(float deltaTime) {
            delta = deltaTime;
            now += deltaTime;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) {
            Console.WriteLine("Warning: " + message);
        }
    }

    /// <summary>
    /// Marks a private field that the engine serializes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }
}
