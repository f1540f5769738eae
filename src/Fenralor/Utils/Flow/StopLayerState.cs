/*
 * A flow state that closes its layer. On activation it starts a coroutine that waits until the
 * layer stack stops transitioning and then pops a layer. The triggered flag keeps repeated
 * activations from starting a second coroutine, and deactivation stops it and resets the flag.
 */
using System.Collections;

namespace Fenralor.Utils.Flow {
    [Nodes.Classification(Constants.FLOW_CLASSIFICATION)]
    public class StopLayerState : FlowInteractiveState {
        public string Name { get { return "CLOSE"; } }

        private CoroutineService coroutineService;
        private bool triggered = false;

        protected override void OnCreated() {
            base.OnCreated();
            coroutineService = Services.ServiceLocator.Instance.Get<CoroutineService>();
        }

        public override string DisplayName() {
            return Name;
        }

        protected override void OnActivate() {
            if(!triggered) {
                // The coroutine is started with this state as its context, so StopContext in
                // OnDeactivate can cancel it if it is still waiting.
                coroutineService.StartCoroutine(WaitAndPopRoutine(), this, "");
                triggered = true;
            }
            base.OnActivate();
        }

        private IEnumerator WaitAndPopRoutine() {
            // Popping is held back until no layer transition is in progress.
            while (flowLayerStack.IsTransitioning) {
                yield return null;
            }

            flowLayerStack.PopLayer();
        }

        protected override void OnDeactivate() {
            base.OnDeactivate();

            coroutineService.StopContext(this);
            triggered = false;
        }
    }
}
