using System.Collections;
using System.Collections.Generic;

namespace Fenralor.Utils.Flow {
    /// <summary>
    /// A stack of layers, each running one state with its own event channel. Pushes, switches and pops
    /// run in order, as a coroutine on the <see cref="CoroutineService"/>.
    /// </summary>
    public class FlowLayerStack {
        private class Layer {
            public FlowInteractiveState State;
            public EventDispatcher Channel;
        }

        private readonly CoroutineService coroutineService = Services.ServiceLocator.Instance.Get<CoroutineService>();
        private readonly List<Layer> layers = new List<Layer>();
        private readonly Queue<IEnumerator> steps = new Queue<IEnumerator>();
        private bool isTransitioning;

        /// <summary>
        /// True from a push, switch or pop until all of it has ended.
        /// </summary>
        public bool IsTransitioning { get { return isTransitioning; } }

        /// <summary>
        /// Stops the interaction of the top layer, then runs the state on a new layer on top.
        /// </summary>
        public void PushLayer(FlowInteractiveState state) {
            Run(PushRoutine(state));
        }

        /// <summary>
        /// Replaces the state of the top layer, playing the outro of the current state and the intro of the next.
        /// </summary>
        public void SwitchState(FlowInteractiveState next) {
            Run(SwitchRoutine(next));
        }

        /// <summary>
        /// Ends the state of the top layer and removes the layer; the layer below becomes interactive again.
        /// </summary>
        public void PopLayer() {
            Run(PopRoutine());
        }

        private void Run(IEnumerator step) {
            steps.Enqueue(step);
            if (!isTransitioning) {
                isTransitioning = true;
                coroutineService.StartCoroutine(RunSteps(), this, "FlowLayerStack");
            }
        }

        private IEnumerator RunSteps() {
            while (steps.Count > 0) {
                yield return steps.Dequeue();
            }
            isTransitioning = false;
        }

        private Layer Top { get { return layers[layers.Count - 1]; } }

        private IEnumerator PushRoutine(FlowInteractiveState state) {
            if (layers.Count > 0) {
                Top.State.DisableInteraction();
            }
            var layer = new Layer();
            layer.Channel = new EventDispatcher("Layer" + layers.Count);
            layers.Add(layer);

            yield return WaitForEnd(Enter(layer, state, null));
            state.EnableInteraction();
        }

        private IEnumerator SwitchRoutine(FlowInteractiveState next) {
            var layer = Top;
            var previous = layer.State;
            previous.DisableInteraction();
            var outro = Outro(previous, next);
            while (outro != null && !outro.IsSwitchAllowed) {
                yield return null;
            }

            var intro = Enter(layer, next, previous);
            yield return WaitForEnd(outro);
            previous.Deactivate();
            yield return WaitForEnd(intro);
            next.EnableInteraction();
        }

        private IEnumerator PopRoutine() {
            var layer = Top;
            layer.State.DisableInteraction();
            yield return WaitForEnd(Outro(layer.State, null));
            layer.State.Deactivate();
            layer.Channel.Dispose();
            layers.Remove(layer);
            if (layers.Count > 0) {
                Top.State.EnableInteraction();
            }
        }

        /// <summary>
        /// Hands the layer's channel and this stack to the state, activates it and starts its intro.
        /// </summary>
        private ITransitionHandle Enter(Layer layer, FlowInteractiveState state, FlowInteractiveState previous) {
            layer.State = state;
            state.RegisterCommunicationChannel(layer.Channel);
            state.RegisterFlowLayerStack(this);
            state.Activate();
            return state is FlowState ? ((FlowState)state).ExecuteIntro(coroutineService, previous as FlowState) : null;
        }

        /// <summary>
        /// Starts the outro of a flow state towards the next state; other states have none.
        /// </summary>
        private ITransitionHandle Outro(FlowInteractiveState state, FlowInteractiveState next) {
            return state is FlowState ? ((FlowState)state).ExecuteOutro(coroutineService, next as FlowState) : null;
        }

        private static IEnumerator WaitForEnd(ITransitionHandle handle) {
            while (handle != null && !handle.IsEnded) {
                yield return null;
            }
        }
    }
}
