/*
 * Runs one state of a flow. When it is activated, it instantiates its visual prefabs and wires the
 * communication channel, the layer stack and camera depths into them. It then creates its flow
 * actions from type names and announces activation through GlobalEvents. Interactivity toggles
 * reach the visual behaviours, the actions and the runnable services. Deactivation destroys the
 * visuals and the actions. For transitions, it starts a child handle for each collected
 * transitionable, skipping those whose prefab the adjacent state also uses, and bundles them under
 * the state's own handle. OnCreated must run before activation, because it fetches the services
 * used later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fenralor.Utils.Flow {
    /// <summary>
    /// A base class for flow states, implementing generic behaviours such as visual instantiation,
    /// instantiation of flow actions and enabling of flow state transitionables.
    /// </summary>
    [Nodes.Classification(Constants.FLOW_CLASSIFICATION)]
    public class FlowState : FlowInteractiveState, Services.IRunnableServiceRequestor, ITransitionable {
        /// <summary>
        /// List of prefabs used to instantiate the visual states.
        /// </summary>
        [SerializeField, WeakResource(typeof(GameObject))]
        private List<string> prefabs;

        /// <summary>
        /// Array of flow action types
        /// </summary>
        [SerializeField, TypeDropdown(typeof(FlowAction))]
        private string[] actions;

        /// <summary>
        /// Array of runnable service types
        /// </summary>
        [SerializeField, TypeDropdown(typeof(Services.IRunnableService))]
        private string[] runnableServices;

        /// <summary>
        /// Instantiated visual prefabs of this flow state (FlowVisualState). This dictionary is only valid during OnActivate/OnDeactivate.
        /// </summary>
        private Dictionary<string, GameObject> visualInstances = new Dictionary<string, GameObject>();

        /// <summary>
        /// This dictionary is used to assign transitions to either GameObjects (visual prefabs) or FlowActions (business logic prefabs).
        /// </summary>
        private Dictionary<ITransitionable, string> transitionables = new Dictionary<ITransitionable, string>();

        /// <summary>
        /// All instantiated flow actions of this state. Instances are freed at OnDeactivate.
        /// </summary>
        private HashSet<FlowAction> actionInstances = new HashSet<FlowAction>();

        /// <summary>
        /// The name of the state. This name is mostly used for debugging purpose.
        /// </summary>
        [SerializeField]
        private string stateName = null;

        /// <summary>
        /// The coroutine service dependency
        /// </summary>
        private CoroutineService coroutineService;


        /// <summary>
        /// The global events dependency.
        /// </summary>
        private GlobalEvents globalEvents;

        /// <summary>
        /// A cached debug string.
        /// </summary>
        private string debugName;

        /// <summary>
        /// Falls back to the instance ID when no name is set, so every state has a usable label.
        /// </summary>
        public string Name { get { return !string.IsNullOrEmpty(stateName) ? stateName : GetInstanceID().ToString(); } }

        /// <summary>
        /// Depth offset added to the cameras of the instantiated visual prefabs.
        /// </summary>
        public int Depth { get; set; }

        public TransitionChannel Channel { get { return TransitionChannel.Normal; } }

        /// <summary>
        /// Enumerates the runnable services related to this flow state.
        /// </summary>
        public IEnumerable<Services.IRunnableService> RunnableServices { 
            // Types are resolved again on every enumeration. An empty or unknown type string
            // throws when iteration reaches it, not before. The `as` cast yields null for any
            // located object that is not an IRunnableService.
            get { 
                foreach(var runnableServiceID in runnableServices) {
                    var type = !string.IsNullOrEmpty(runnableServiceID) ? Reflect.GetType(runnableServiceID, true) : null;
                    if(type == null) {
                        throw new System.ArgumentNullException("Could not find type for type string: " + runnableServiceID + ", for flow state: " + Name);
                    }

                    yield return Services.ServiceLocator.Instance.Get(type) as Services.IRunnableService;
                }
            } 
        }

        /// <summary>
        /// Returns the current transition this object is attached to. Intro and Outro transitions
        /// are shared. So if an Intro transition is not finished when an Outro transition starts, this
        /// property will point to the Outro transition.
        /// </summary>
        public ITransitionHandle CurrentTransition { get; private set; }

        protected override void OnCreated() {
            base.OnCreated();
            // These dependencies are used by OnActivate, OnWillDeactivate and the transition
            // routines, so those must not run before OnCreated.
            coroutineService = Services.ServiceLocator.Instance.Get<CoroutineService>();
            globalEvents = Services.ServiceLocator.Instance.Get<GlobalEvents>();
        }

        public override string DisplayName() {
            return Name;
        }

        public string DebugName() {
            // The value is built once and cached, so a name of "Main Menu" gives "StateMainMenu"
            // and later name changes are not reflected.
            if(debugName == null) {
                debugName = "State" + Name.Replace(" ", "");
            }
            return debugName;
        }

        protected override void OnActivate() {
            Debug.Log("[Flow] " + GetType().Name + ": Start running state: " + DisplayName());
            base.OnActivate();

            // Leftovers from the previous activation are dropped here, not in OnDeactivate.
            visualInstances.Clear();
            transitionables.Clear();
            actionInstances.Clear();

            // i is the prefab index and offsets camera depth, so each later prefab's cameras
            // render above the earlier ones'.
            int i = 0;
            for (int p = 0; p < prefabs.Count; ++p) {
                var prefab = prefabs[p];
                var isLast = (p == prefabs.Count - 1);

                var visual = ResourceHandle.Load<GameObject>(prefab).Value;
                var instance = (GameObject)Object.Instantiate(visual);

                // Dictionary.Add throws if the same prefab path appears twice in the list.
                visualInstances.Add(prefab, instance);

                foreach (var behaviour in instance.GetComponentsInChildren<MonoBehaviour>()) {
                    if(behaviour is ICommunicant) {
                        (behaviour as ICommunicant).RegisterCommunicationChannel(communicationChannel);
                    }
                    if (behaviour is ITransitionable) {
                        // The value is the prefab path, which the transition routines compare
                        // against the neighbouring state's prefab list.
                        transitionables.Add(behaviour as ITransitionable, prefab);
                    }
                }
                var cameras = instance.GetComponentsInChildren<Camera>();
                var lowestDepthCamera = default(Camera);
                for (int ci = 0; ci < cameras.Length; ci++) {
                    // With Depth 10, a camera of depth 2 in the second prefab (i = 1) ends up at
                    // depth 13.
                    cameras[ci].depth += Depth + i;
                    // Using <= means the later camera wins when depths tie.
                    if (lowestDepthCamera == null || cameras[ci].depth <= lowestDepthCamera.depth) lowestDepthCamera = cameras[ci];
                }
                // Only the last prefab's lowest-depth camera gets a GUI-type CameraFader and a
                // CameraWiper, and each is added only when absent.
                if (isLast && lowestDepthCamera != null) {
                    if (lowestDepthCamera.gameObject.GetComponent<CameraFader>() == null) lowestDepthCamera.gameObject.AddComponent<CameraFader>().FadeType = CameraFader.Type.GUI;
                    if (lowestDepthCamera.gameObject.GetComponent<CameraWiper>() == null) lowestDepthCamera.gameObject.AddComponent<CameraWiper>();
                }

                i++;
            }

            // If the stack is already known it is pushed now. Otherwise RegisterFlowLayerStack
            // does it when the stack arrives.
            if (flowLayerStack != null) {
                AssignStack();
            }

            foreach (var actionID in actions) {
                // The type string is instantiated by reflection, and the cast throws if the result
                // is not a FlowAction.
                var action = (FlowAction)Reflect.Instantiate(actionID);
                actionInstances.Add(action);

                action.RegisterCommunicationChannel(communicationChannel);

                if (action is ILayerStackInteractor) {
                    (action as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
                }
                if (action is ITransitionable) {
                    // Action transitionables are keyed by their type string, which is the value
                    // checked against neighbouring prefab lists.
                    transitionables.Add(action as ITransitionable, actionID);
                }

                // Activation comes last, so the action already has its channel and stack.
                action.Activate();
            }

            // Listeners hear of activation only after the visuals and actions are fully set up.
            globalEvents.Invoke(new FlowStateBecameActiveEvent(this));
        }

        private void AssignStack() {
            foreach(var instance in visualInstances) {
                foreach (var behaviour in instance.Value.GetComponentsInChildren<MonoBehaviour>()) {
                    var inter = behaviour as ILayerStackInteractor;
                    if(inter != null) {
                        inter.RegisterFlowLayerStack(flowLayerStack);
                    }
                }
            }
        }

        /// <summary>
        /// A stack registered later reaches the already instantiated visuals, but actions created
        /// earlier are not re-registered here.
        /// </summary>
        public override void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) {
            base.RegisterFlowLayerStack(flowLayerStack);
            AssignStack();
        }

        protected override void OnStartInteractivity() {
            base.OnStartInteractivity();

            foreach (var instance in visualInstances) {
                foreach (var behaviour in instance.Value.GetComponentsInChildren<MonoBehaviour>()) {
                    var inter = behaviour as IInteractive;
                    if (inter != null) {
                        inter.EnableInteraction();
                    }
                }
            }

            foreach (var action in actionInstances) {
                action.EnableInteraction();
            }

            // Each call resolves the service types again through RunnableServices.
            foreach(var runner in RunnableServices) {
                if(runner is IInteractive) {
                    (runner as IInteractive).EnableInteraction();
                }
            }
        }

        protected override void OnStopInteractivity() {
            base.OnStopInteractivity();

            foreach (var instance in visualInstances) {
                foreach (var behaviour in instance.Value.GetComponentsInChildren<MonoBehaviour>()) {
                    var inter = behaviour as IInteractive;
                    if (inter != null) {
                        inter.DisableInteraction();
                    }
                }
            }

            foreach (var action in actionInstances) {
                action.DisableInteraction();
            }

            foreach (var runner in RunnableServices) {
                if (runner is IInteractive) {
                    (runner as IInteractive).DisableInteraction();
                }
            }
        }

        protected override void OnWillDeactivate() {
            // The inactive event fires before OnDeactivate destroys anything, so listeners can
            // still reach the visuals.
            globalEvents.Invoke(new FlowStateBecameInactiveEvent(this));
        }

        protected override void OnDeactivate() {
            Debug.Log("[Flow] " + GetType().Name + ": Stop running state: " + DisplayName());
            base.OnDeactivate();

            // The dictionary keeps its entries after the Destroy calls, and the next OnActivate
            // clears them.
            foreach (var instance in visualInstances) {
                Object.Destroy(instance.Value);
            }

            foreach (var action in actionInstances) {
                action.Deactivate();
                action.Destroy();
            }
            actionInstances.Clear();
        }

        public IEnumerator GetIntroRoutine(ITransitionHandle handle, FlowState previousState) {
            // Ended clears the property only if it still points to this handle, so an intro that
            // ends late does not wipe out a newer outro.
            CurrentTransition = handle;
            handle.Ended += () => { if (CurrentTransition == handle) CurrentTransition = null; };

            var transitions = new List<ITransitionHandle>();
            foreach (var t in transitionables) {
                //Ignore transitionables which are part of both current and next state.
                if(previousState != null && previousState.prefabs.Contains(t.Value)) {
                    continue;
                }

                // If the previous state used prefabs A and B and this one uses B and C, only C's
                // transitionables and the action transitionables are started.
                transitions.Add(t.Key.ExecuteIntro(coroutineService)); 
            }

            // The child handles, each already started, are combined into the routine that runs
            // under the state's own handle.
            return ITransitionableUtils.TransitionBundleRoutine(handle, transitions);
        }
        /// <summary>
        /// With no neighbouring state, nothing is excluded and every transitionable takes part.
        /// </summary>
        public IEnumerator GetIntroRoutine(ITransitionHandle handle) {
            return GetIntroRoutine(handle, null);
        }

        public IEnumerator GetOutroRoutine(ITransitionHandle handle, FlowState nextState) {
            CurrentTransition = handle;
            handle.Ended += () => { if (CurrentTransition == handle) CurrentTransition = null; };

            var transitions = new List<ITransitionHandle>();
            foreach (var t in transitionables) {
                //Ignore transitionables which are part of both current and next state.
                if (nextState != null && nextState.prefabs.Contains(t.Value)) {
                    continue;
                }

                transitions.Add(t.Key.ExecuteOutro(coroutineService)); 
            }

            return ITransitionableUtils.TransitionBundleRoutine(handle, transitions);
        }
        public IEnumerator GetOutroRoutine(ITransitionHandle handle) {
            return GetOutroRoutine(handle, null);
        }
    }

    /// <summary>
    /// Sent through GlobalEvents at the end of OnActivate, carrying the state that became active.
    /// </summary>
    public class FlowStateBecameActiveEvent : IEvent {
        public readonly FlowState State;

        public FlowStateBecameActiveEvent(FlowState state) {
            State = state;
        }
    }

    /// <summary>
    /// Sent from OnWillDeactivate, before the state's visuals and actions are torn down.
    /// </summary>
    public class FlowStateBecameInactiveEvent : IEvent {
        public readonly FlowState State;

        public FlowStateBecameInactiveEvent(FlowState state) {
            State = state;
        }
    }
}
