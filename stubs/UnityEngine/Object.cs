// A stand-in for the Unity engine, not Unity: its object model (objects, GameObjects and their
// components), as far as the project and its example call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Base of every object the engine owns; a destroyed object compares equal to null.
    /// </summary>
    public class Object {
        private static int lastInstanceID;
        private int instanceID = ++lastInstanceID;
        private bool destroyed;

        /// <summary>
        /// The name of the object.
        /// </summary>
        public string name = "";

        /// <summary>
        /// An ID that differs for every object, clones included.
        /// </summary>
        public int GetInstanceID() {
            return instanceID;
        }

        /// <summary>
        /// Clones a GameObject with its components; references among the components point at the clones.
        /// </summary>
        public static Object Instantiate(Object original) {
            var source = original as GameObject;
            if (source == null) {
                throw new ArgumentException("The Object you want to instantiate is null or not a GameObject.");
            }
            var clone = new GameObject(source.name + "(Clone)");
            var clones = new Dictionary<Object, Object>();
            foreach (var component in source.components) {
                var copy = component.Clone();
                copy.gameObject = clone;
                clone.components.Add(copy);
                clones.Add(component, copy);
            }
            foreach (var copy in clone.components) {
                for (var type = copy.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        var value = field.GetValue(copy) as Object;
                        Object target;
                        if (!ReferenceEquals(value, null) && clones.TryGetValue(value, out target)) {
                            field.SetValue(copy, target);
                        }
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// Destroys the object at the end of the frame; a GameObject takes its components along.
        /// </summary>
        public static void Destroy(Object obj) {
            Engine.doomed.Add(obj);
        }

        public static bool operator ==(Object a, Object b) {
            if (IsNull(a) || IsNull(b)) {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode() {
            return instanceID;
        }

        private static bool IsNull(Object obj) {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        internal Object CloneObject() {
            var copy = (Object)MemberwiseClone();
            copy.instanceID = ++lastInstanceID;
            return copy;
        }

        internal virtual void DestroyNow() {
            destroyed = true;
        }

        /// <summary>
        /// Calls the parameterless method of that name, public or not, as the engine calls its messages.
        /// </summary>
        internal void Send(string message) {
            for (var type = GetType(); type != null; type = type.BaseType) {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null) {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// An object that lives outside the scene, created by script.
    /// </summary>
    public class ScriptableObject : Object {
        /// <summary>
        /// Creates the object and calls its Awake message.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject {
            var instance = Activator.CreateInstance<T>();
            instance.Send("Awake");
            return instance;
        }
    }

    /// <summary>
    /// An object of the scene, holding components.
    /// </summary>
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = new T();
            component.name = name;
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The components of type T; GameObjects here have no children, so these are its own.
        /// </summary>
        public T[] GetComponentsInChildren<T>() {
            return components.OfType<T>().ToArray();
        }

        internal override void DestroyNow() {
            base.DestroyNow();
            Engine.scene.Remove(this);
            foreach (var component in components.ToArray()) {
                component.DestroyNow();
            }
        }
    }

    /// <summary>
    /// Base of everything attached to a GameObject.
    /// </summary>
    public class Component : Object {
        /// <summary>
        /// The GameObject this component is attached to.
        /// </summary>
        public GameObject gameObject { get; internal set; }

        internal virtual Component Clone() {
            return (Component)CloneObject();
        }

        internal override void DestroyNow() {
            base.DestroyNow();
            gameObject.components.Remove(this);
        }
    }

    /// <summary>
    /// A component that can be enabled.
    /// </summary>
    public class Behaviour : Component {
    }

    /// <summary>
    /// A camera; cameras render by ascending depth.
    /// </summary>
    public class Camera : Behaviour {
        public float depth;
    }

    /// <summary>
    /// Base of scripts: receives the engine's messages and runs coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine to its first yield at once, then a step a frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) {
            routine.done = true;
            coroutines.Remove(routine);
        }

        internal override Component Clone() {
            var copy = (MonoBehaviour)base.Clone();
            copy.started = false;
            copy.coroutines = new List<Coroutine>();
            return copy;
        }

        internal override void DestroyNow() {
            base.DestroyNow();
            foreach (var coroutine in coroutines.ToArray()) {
                StopCoroutine(coroutine);
            }
        }
    }
}
