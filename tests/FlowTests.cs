/*
 * Exercises flow states and FlowLayerStack through the World and Probe test helpers and a
 * RecordingService. The tests check that activating a state instantiates its prefabs as visuals
 * with ordered camera depths, and that interactivity reaches visuals, actions and the service.
 * They also check that intro and outro transitions skip prefabs shared with the neighbouring
 * state, and that the stack pushes, switches and pops layers in a fixed order of activation calls.
 */
using System;
using System.Linq;
using Fenralor.Utils;
using Fenralor.Utils.Flow;
using Fenralor.Utils.Services;
using UnityEngine;
using Xunit;

namespace Fenralor.Tests {
    public class FlowTests {
        /// <summary>
        /// The service name is the full type name; the second test shows that it resolves to the
        /// RecordingService held by ServiceLocator.Instance.
        /// </summary>
        private static readonly string Service = typeof(RecordingService).FullName;

        [Fact]
        public void ActivationBuildsVisualsAndActionsAndDeactivationTearsThemDown() {
            World.Prefab("Tests/Front", 0);
            World.Prefab("Tests/Back", 1);
            var state = World.State("Built", Service, "Tests/Front", "Tests/Back");
            state.Depth = 5;
            var stack = new FlowLayerStack();
            // Probe.Instances and World.Calls are static and shared by all tests, so they are
            // cleared before acting. The assembly-wide ban on parallel tests in
            // ServiceLocatorTests keeps the tests from interleaving.
            Probe.Instances.Clear();
            World.Calls.Clear();

            stack.PushLayer(state);
            var visuals = Probe.Instances.Select(p => p.gameObject).ToList();
            Assert.Equal(new[] { "Tests/Front(Clone)", "Tests/Back(Clone)" }, visuals.Select(v => v.name));
            // With Depth 5, the two visuals' cameras are expected at depths 5 and 7, in the order
            // the prefabs were given.
            Assert.Equal(new[] { 5f, 7f }, visuals.Select(v => v.GetComponent<Camera>().depth));
            // The comparison uses the stub's == so that a missing component and a destroyed one
            // both count as null. Only the back visual is expected to carry a CameraWiper and a
            // GUI fader.
            Assert.True(visuals[0].GetComponent<CameraWiper>() == null);
            Assert.NotNull(visuals[1].GetComponent<CameraWiper>());
            Assert.Equal(CameraFader.Type.GUI, visuals[1].GetComponent<CameraFader>().FadeType);
            Assert.All(Probe.Instances, p => Assert.True(p.Stack == stack && p.Channel != null));
            Assert.Equal(new[] { "action Activate", "active Built" }, World.Calls);

            stack.PopLayer();
            World.FramesWhile(() => stack.IsTransitioning);
            // The references are still set, but each visual must compare equal to null, which with
            // the stub's operator means it was destroyed.
            Assert.All(visuals, v => Assert.True(v == null));
            // The first four calls come from the push; the first two are the ones asserted above.
            Assert.Equal(new[] { "inactive Built", "action Deactivate", "action Destroy" }, World.Calls.Skip(4));
            // Two states made with an empty name are expected to receive different names.
            Assert.NotEqual(World.State("", Service).Name, World.State("", Service).Name);
        }

        [Fact]
        public void InteractivityReachesVisualsActionsAndRunnableServicesAndAnUnknownServiceThrows() {
            World.Prefab("Tests/Front", 0);
            var state = World.State("Interactive", Service, "Tests/Front");
            var service = ServiceLocator.Instance.Get<RecordingService>();
            Probe.Instances.Clear();
            World.Calls.Clear();
            state.Activate();

            state.EnableInteraction();
            Assert.True(Probe.Instances[0].IsInteractive && service.IsInteractive);
            state.DisableInteraction();
            Assert.False(Probe.Instances[0].IsInteractive || service.IsInteractive);
            // Skip(2) passes over the calls made by Activate.
            Assert.Equal(new[] { "action EnableInteraction", "action DisableInteraction" }, World.Calls.Skip(2));
            state.Deactivate();

            var broken = World.State("Broken", "No.Such.Service");
            // A service name that resolves to nothing makes EnableInteraction throw, with a
            // message naming both the service and the state.
            var error = Assert.Throws<ArgumentNullException>(() => broken.EnableInteraction());
            Assert.Contains("No.Such.Service, for flow state: Broken", error.Message);
        }

        [Fact]
        public void TransitionsSkipPrefabsSharedWithTheNeighbourAndCurrentTransitionStaysOnALaterOutro() {
            World.Prefab("Tests/Front", 0);
            World.Prefab("Tests/Back", 1);
            var first = World.State("First", Service, "Tests/Front", "Tests/Back");
            var second = World.State("Second", Service, "Tests/Back");
            Probe.Instances.Clear();
            first.Activate();
            second.Activate();
            // The order is the first state's Front and Back visuals, then the second state's Back
            // visual.
            var clips = Probe.Instances.Select(p => p.gameObject.GetComponent<Animation>()["intro"]).ToList();

            var outro = first.ExecuteOutro(World.Coroutines, second);
            // The second state's only prefab is shared with the first, so its intro has nothing to
            // play and has ended already.
            Assert.True(second.ExecuteIntro(World.Coroutines, first).IsEnded);
            World.FramesWhile(() => !outro.IsEnded);
            // Only the Front visual's clip ends up enabled; the clips of both shared Back visuals
            // stay untouched.
            Assert.Equal(new[] { true, false, false }, clips.Select(c => c.enabled));

            var intro = first.ExecuteIntro(World.Coroutines, null);
            World.Frames(1);
            outro = first.ExecuteOutro(World.Coroutines, null);
            World.FramesWhile(() => !intro.IsEnded);
            // The outro started a frame after the intro remains the current transition when the
            // intro finishes, and it clears only once the outro itself ends.
            Assert.Same(outro, first.CurrentTransition);
            World.FramesWhile(() => !outro.IsEnded);
            Assert.Null(first.CurrentTransition);
            first.Deactivate();
            second.Deactivate();
        }

        [Fact]
        public void StackPushesSwitchesAndPopsInOrderAndAStopStatePopsItsLayer() {
            World.Prefab("Tests/Front", 0);
            World.Prefab("Tests/Back", 1);
            var bottom = World.State("Bottom", Service, "Tests/Front");
            var top = World.State("Top", Service, "Tests/Back");
            var next = World.State("Next", Service, "Tests/Front");
            var stop = ScriptableObject.CreateInstance<StopLayerState>();
            var stack = new FlowLayerStack();
            World.Calls.Clear();

            stack.PushLayer(bottom);
            stack.PushLayer(top);
            // While the top layer is being pushed, the stack reports a transition and the bottom
            // state has already lost interactivity.
            Assert.True(stack.IsTransitioning && !bottom.IsInteractive);
            World.FramesWhile(() => stack.IsTransitioning);
            Assert.True(!bottom.IsInteractive && top.IsInteractive);

            stack.SwitchState(next);
            World.FramesWhile(() => !World.Calls.Contains("active Next"));
            // Next becomes active before Top is made inactive.
            Assert.DoesNotContain("inactive Top", World.Calls);
            stack.SwitchState(stop);
            // Switching to a StopLayerState pops its layer, which returns interactivity to the
            // bottom state.
            World.FramesWhile(() => stack.IsTransitioning || stop.IsInteractive);
            Assert.True(bottom.IsInteractive && !next.IsInteractive);
            Assert.Equal(new[] { "active Bottom", "active Top", "active Next", "inactive Top", "inactive Next" }, World.Calls.Where(c => !c.StartsWith("action")));
            bottom.Deactivate();
        }
    }
}
