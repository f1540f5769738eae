/*
 * Provides the test host: a coroutine service and a global event bus taken from the service
 * locator, fixed 1/60 s frames, reflection writes into private fields, and built prefabs and flow
 * states. The static constructor subscribes to flow-state activation events before any member is
 * first used. Calls therefore interleaves those events with RecordingAction's calls in the order
 * they happen. Prefab registers each object as an asset under its path, and State names those
 * paths, RecordingAction and one runnable service in a new FlowState. Probe and RecordingService
 * keep what they are handed or told, so tests can inspect it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fenralor.Utils;
using Fenralor.Utils.Flow;
using Fenralor.Utils.Services;
using UnityEngine;

namespace Fenralor.Tests {
    /// <summary>
    /// The host's part for the tests: game content (prefabs, states, an action, a service) and frames.
    /// </summary>
    public static class World {
        /// <summary>
        /// The actions' calls and the global flow state events, in order.
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        static World() {
            var globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
            globalEvents.Subscribe<FlowStateBecameActiveEvent>(e => Calls.Add("active " + e.State.Name));
            globalEvents.Subscribe<FlowStateBecameInactiveEvent>(e => Calls.Add("inactive " + e.State.Name));
        }

        /// <summary>
        /// Looked up again on each access rather than cached.
        /// </summary>
        public static CoroutineService Coroutines { get { return ServiceLocator.Instance.Get<CoroutineService>(); } }

        public static void Frames(int count) {
            for (int i = 0; i < count; i++) {
                // Each frame advances a fixed 1/60 s, so 60 frames make one second of clip or wipe
                // time.
                Engine.Frame(1f / 60f);
            }
        }

        /// <summary>
        /// Runs frames while the condition holds, for ten seconds at most.
        /// </summary>
        public static void FramesWhile(Func<bool> condition) {
            // The condition is checked before each frame, so one that is false at the start runs
            // no frames. After 600 frames the method returns without failing.
            for (int i = 0; i < 600 && condition(); i++) {
                Engine.Frame(1f / 60f);
            }
        }

        public static void Set(object target, string field, object value) {
            // Finds only non-public instance fields declared on the object's own runtime type. A
            // wrong name or an inherited private field makes GetField return null, and the call
            // then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// A prefab with a camera, an Animation with a one-second "intro" clip, its transitionable and a Probe.
        /// </summary>
        public static GameObject Prefab(string path, float cameraDepth) {
            var prefab = new GameObject(path);
            // The depth argument sets this camera's drawing order among cameras.
            prefab.AddComponent<Camera>().depth = cameraDepth;
            var animation = prefab.AddComponent<Animation>();
            animation.AddClip(new AnimationClip { length = 1f }, "intro");
            // Wires the Animation into the transitionable's private field so that it plays this
            // object's clips.
            Set(prefab.AddComponent<AnimationTransitionable>(), "animation", animation);
            prefab.AddComponent<Probe>();
            // The path serves as both the object's name and the asset key it is registered under.
            Engine.AddAsset(path, prefab);
            return prefab;
        }

        public static FlowState State(string name, string runnableService, params string[] prefabs) {
            var state = ScriptableObject.CreateInstance<FlowState>();
            Set(state, "stateName", name);
            Set(state, "prefabs", prefabs.ToList());
            // Every state lists RecordingAction by full type name, so its lifecycle calls land in
            // Calls.
            Set(state, "actions", new[] { typeof(RecordingAction).FullName });
            Set(state, "runnableServices", new[] { runnableService });
            return state;
        }
    }

    public class Probe : MonoBehaviour, IInteractive, ICommunicant, ILayerStackInteractor {
        /// <summary>
        /// Each channel registration appends the probe, so a probe registered twice appears twice.
        /// </summary>
        public static readonly List<Probe> Instances = new List<Probe>();
        public IEventDispatcher Channel;
        public FlowLayerStack Stack;

        public bool IsInteractive { get; private set; }
        public void EnableInteraction() { IsInteractive = true; }
        public void DisableInteraction() { IsInteractive = false; }
        public void RegisterFlowLayerStack(FlowLayerStack stack) { Stack = stack; }

        public void RegisterCommunicationChannel(IEventDispatcher channel) {
            Channel = channel;
            Instances.Add(this);
        }
    }

    public class RecordingAction : FlowAction {
        public override void Activate() { World.Calls.Add("action Activate"); }
        public override void Deactivate() { World.Calls.Add("action Deactivate"); }
        public override void Destroy() { World.Calls.Add("action Destroy"); }
        public override void EnableInteraction() { World.Calls.Add("action EnableInteraction"); }
        public override void DisableInteraction() { World.Calls.Add("action DisableInteraction"); }
    }

    public class RecordingService : IRunnableService, IInteractive {
        /// <summary>
        /// Always reports not running. Start and Stop do nothing, and only the interaction flag
        /// changes.
        /// </summary>
        public bool IsRunning { get { return false; } }
        public bool IsInteractive { get; private set; }
        public void Start() { }
        public void Stop() { }
        public void EnableInteraction() { IsInteractive = true; }
        public void DisableInteraction() { IsInteractive = false; }
    }
}
