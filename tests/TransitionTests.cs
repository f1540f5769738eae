/*
 * Checks transition handles that are driven by World's coroutine service and fixed 1/60 s frames.
 * It covers a bundle that runs several handles, the animation transitionable played forward and
 * then backward, its shortcuts that allow the switch at once, and the camera wipe. Each test
 * builds handles or components, sets flags or calls Skip, and advances frames. It then asserts on
 * the started, switch-allowed, skipped and ended states, on clip time, or on the drawn vertices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fenralor.Utils;
using UnityEngine;
using Xunit;

namespace Fenralor.Tests {
    public class TransitionTests {
        /// <summary>
        /// Drives a handle from flags the test controls: it yields one frame at a time until allow
        /// returns true, calls AllowSwitch, then yields until end returns true. When allow is
        /// already true, AllowSwitch runs before the first yield, and the assertion on b just after
        /// creation relies on that.
        /// </summary>
        private static IEnumerator Routine(ITransitionHandle handle, Func<bool> allow, Func<bool> end) {
            while (!allow()) {
                yield return null;
            }
            handle.AllowSwitch();
            while (!end()) {
                yield return null;
            }
        }

        [Fact]
        public void BundleAllowsTheSwitchOnceAllDoSkipsAllAndStartsLateHandlesAfterTheNormalOnes() {
            bool allowA = false, endA = false, endB = false, endLate = false;
            var coroutines = World.Coroutines;
            // a withholds the switch until allowA is set and b allows it at once. late is an outro
            // on the Late channel, which the bundle must start only after the Normal handles end.
            var a = ITransitionableUtils.ExecuteIntro(coroutines, h => Routine(h, () => allowA, () => endA), TransitionChannel.Normal);
            var b = ITransitionableUtils.ExecuteIntro(coroutines, h => Routine(h, () => true, () => endB), TransitionChannel.Normal);
            var late = ITransitionableUtils.ExecuteOutro(coroutines, h => Routine(h, () => true, () => endLate), TransitionChannel.Late);
            var all = new List<ITransitionHandle> { a, b, late };
            var bundle = ITransitionableUtils.ExecuteIntro(coroutines, h => ITransitionableUtils.TransitionBundleRoutine(h, all), TransitionChannel.Normal);
            Assert.True(a.IsStarted && b.IsSwitchAllowed && !late.IsStarted);

            allowA = true;
            // Skipping the bundle must mark every handle in the list as skipped. The bundle still
            // withholds its own switch while a and b run.
            bundle.Skip();
            World.Frames(2);
            Assert.True(a.IsSwitchAllowed && all.All(t => t.IsSkipped));
            Assert.False(bundle.IsSwitchAllowed);

            endA = true;
            World.Frames(2);
            // b is still running, so late must not have started yet.
            Assert.True(a.IsEnded && !late.IsStarted);

            endB = true;
            World.Frames(2);
            // Once b ends, late starts and allows its switch at once. The bundle now allows the
            // switch but keeps running until late ends.
            Assert.True(late.IsStarted && bundle.IsSwitchAllowed && !bundle.IsEnded);

            endLate = true;
            World.Frames(2);
            Assert.True(bundle.IsEnded);
        }

        [Fact]
        public void AnimationIntroAllowsTheSwitchPastHalfAndPinsTheEndAndTheOutroPlaysItBackwards() {
            var prefab = World.Prefab("Tests/Animated", 0);
            var transitionable = prefab.GetComponent<AnimationTransitionable>();
            var clip = prefab.GetComponent<Animation>()["intro"];

            var intro = transitionable.ExecuteIntro(World.Coroutines);
            var allowedAt = -1f;
            World.FramesWhile(() => {
                // Captures the clip's normalized time on the first frame the switch is allowed. -1
                // means not yet seen, and after that the captured value is kept.
                allowedAt = (allowedAt < 0 && intro.IsSwitchAllowed) ? clip.normalizedTime : allowedAt;
                return !intro.IsEnded;
            });
            // A one-second clip stepped at 1/60 s must allow the switch just past half and stop
            // exactly at its end.
            Assert.InRange(allowedAt, 0.5f, 0.6f);
            Assert.Equal(1f, clip.normalizedTime);

            var outro = transitionable.ExecuteOutro(World.Coroutines);
            // Playing backward from 1, 17 frames cover 17/60 ≈ 0.283 s, which leaves about 0.717.
            World.Frames(17);
            Assert.InRange(clip.normalizedTime, 0.7f, 0.8f);
            World.FramesWhile(() => !outro.IsEnded);
            Assert.Equal(0f, clip.normalizedTime);
        }

        [Fact]
        public void SkipIntoOrAMissingClipAllowsTheSwitchAtOnce() {
            var transitionable = World.Prefab("Tests/Skipping", 0).GetComponent<AnimationTransitionable>();
            transitionable.SkipInto = true;
            Assert.True(transitionable.ExecuteIntro(World.Coroutines).IsSwitchAllowed);

            transitionable.SkipInto = false;
            // Points the private clip name at a clip the prefab never added, since only "intro"
            // exists.
            World.Set(transitionable, "introAnimation", "missing");
            Assert.True(transitionable.ExecuteIntro(World.Coroutines).IsSwitchAllowed);
        }

        [Fact]
        public void WipeCoversTheScreenWithEaseInCallsBackOnceAndSlidesOut() {
            var camera = new GameObject("Tests/Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraWiper>();
            var calls = new List<float>();
            // This callback would record -1. Because a second Wipe follows three frames later, the
            // single recorded value asserted below must come from the second callback, in seconds
            // since it began.
            CameraWiper.Wipe(() => calls.Add(-1f));
            World.Frames(3);
            var start = Time.time;
            CameraWiper.Wipe(() => calls.Add(Time.time - start));

            var centres = new List<float>();
            World.Frames(1);
            World.FramesWhile(() => {
                // Each frame adds the mean x of the drawn vertices. A frame with nothing drawn
                // adds nothing and ends the loop.
                centres.AddRange(Engine.DrawnVertices.Count > 0 ? new[] { Engine.DrawnVertices.Average(v => v.x) } : new float[0]);
                return Engine.DrawnVertices.Count > 0;
            });
            UnityEngine.Object.Destroy(camera);

            // The callback fires once, about half a second in. The centre then moves rightward
            // without stepping back, passes 0.5 and ends near 1.45, with the fifteenth frame near
            // -0.25.
            Assert.InRange(Assert.Single(calls), 0.5f, 0.55f);
            Assert.InRange(centres[14], -0.26f, -0.24f);
            Assert.Contains(0.5f, centres);
            Assert.InRange(centres.Last(), 1.4f, 1.5f);
            Assert.True(centres.Zip(centres.Skip(1), (x, y) => x <= y).All(ordered => ordered));
        }
    }
}
