namespace Fenralor.Utils.Flow {
    /// <summary>
    /// Base of the business logic of a flow state, created from its type name on every activation.
    /// </summary>
    public abstract class FlowAction : ICommunicant, IInteractive {
        /// <summary>
        /// The event channel of the layer the state runs on.
        /// </summary>
        protected IEventDispatcher communicationChannel;

        private bool isInteractive;

        public bool IsInteractive { get { return isInteractive; } }

        public virtual void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
            this.communicationChannel = communicationChannel;
        }

        public virtual void Activate() {
        }

        public virtual void Deactivate() {
        }

        /// <summary>
        /// Releases what the action holds; called after <see cref="Deactivate"/>.
        /// </summary>
        public virtual void Destroy() {
        }

        public virtual void EnableInteraction() {
            isInteractive = true;
        }

        public virtual void DisableInteraction() {
            isInteractive = false;
        }
    }
}
