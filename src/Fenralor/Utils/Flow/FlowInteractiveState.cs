using UnityEngine;

namespace Fenralor.Utils.Flow {
    /// <summary>
    /// Base of the states on a <see cref="FlowLayerStack"/>: activation, deactivation and
    /// interactivity, with hooks for subclasses.
    /// </summary>
    public abstract class FlowInteractiveState : ScriptableObject, ILayerRequester, ICommunicant, IInteractive {
        /// <summary>
        /// The event channel of the layer this state runs on.
        /// </summary>
        protected IEventDispatcher communicationChannel;

        /// <summary>
        /// The stack this state runs on.
        /// </summary>
        protected FlowLayerStack flowLayerStack;

        private bool isInteractive;

        public bool IsInteractive { get { return isInteractive; } }

        private void Awake() {
            OnCreated();
        }

        public void Activate() {
            OnActivate();
        }

        public void Deactivate() {
            OnWillDeactivate();
            OnDeactivate();
        }

        public void EnableInteraction() {
            isInteractive = true;
            OnStartInteractivity();
        }

        public void DisableInteraction() {
            isInteractive = false;
            OnStopInteractivity();
        }

        /// <summary>
        /// The name shown for this state.
        /// </summary>
        public virtual string DisplayName() {
            return name;
        }

        public virtual void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) {
            this.flowLayerStack = flowLayerStack;
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
            this.communicationChannel = communicationChannel;
        }

        protected virtual void OnCreated() {
        }

        protected virtual void OnActivate() {
        }

        protected virtual void OnWillDeactivate() {
        }

        protected virtual void OnDeactivate() {
        }

        protected virtual void OnStartInteractivity() {
        }

        protected virtual void OnStopInteractivity() {
        }
    }
}
