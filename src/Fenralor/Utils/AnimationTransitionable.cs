/*
 * Plays a legacy Animation clip as a transition. The intro plays the intro clip forward. The outro
 * plays the outro clip, or the intro clip backward when no outro clip is set. The component never
 * lets the clip run on its own: each frame it sets the clip's normalized time from a Timer's
 * progress and samples it. After allowSkipAfter, the handle is told that switching is allowed. A
 * callback on the handle's Ended event then samples the final pose. The static class at the end
 * wraps a FlowState's neighbour-aware routines into handles on the Normal channel.
 */
using System.Collections;
using UnityEngine;

namespace Fenralor.Utils {
    public class AnimationTransitionable : MonoBehaviour, ITransitionable {
        [SerializeField]
        private new UnityEngine.Animation animation;

        [SerializeField]
        private float allowSkipAfter = 0.5f;

        [SerializeField]
        private string introAnimation = "intro";

        [SerializeField]
        private string outroAnimation = null;

        /// <summary>
        /// When true, the intro clip is not played and switching is allowed at once, but
        /// SampleActive still applies the intro's end pose once the handle ends.
        /// </summary>
        public bool SkipInto = false;
        public bool SkipOutro = false;

        public TransitionChannel Channel { get { return TransitionChannel.Normal; } }

        public IEnumerator GetIntroRoutine(ITransitionHandle handle) {
            // The handler is registered before the skip check, so the final intro pose is sampled
            // whether the clip was played or skipped.
            handle.Ended += SampleActive;

            if (SkipInto) {
                handle.AllowSwitch();
            }
            else {
                yield return PlayAnimation(handle, introAnimation, false);
            }
        }

        public IEnumerator GetOutroRoutine(ITransitionHandle handle) {
            handle.Ended += SampleInactive;

            if (SkipOutro) {
                handle.AllowSwitch();
            }
            else {
                // An empty or null outro name means the intro clip is played backward, from
                // normalized time 1 down to 0.
                var reverse = string.IsNullOrEmpty(outroAnimation);
                yield return PlayAnimation(handle, (reverse ? introAnimation : outroAnimation), reverse);
            }
        }

        private void SampleInactive() {
            // Without an outro clip, the inactive pose is the intro clip at time 0. With one, it
            // is the outro clip's end frame at time 1.
            var intro = string.IsNullOrEmpty(outroAnimation);
            // The this == null check uses Unity's overloaded equality, which also returns true for
            // a destroyed component, because Ended can fire after the object is gone.
            if (this == null || animation == null || (animation.GetClip(intro ? introAnimation : outroAnimation) == null)) {
                return;
            }

            animation[(intro ? introAnimation : outroAnimation)].speed = 0;
            animation[(intro ? introAnimation : outroAnimation)].enabled = true;
            animation[(intro ? introAnimation : outroAnimation)].weight = 1;
            animation[(intro ? introAnimation : outroAnimation)].normalizedTime = (intro ? 0 : 1);
            animation.Sample();
        }

        /// <summary>
        /// Freezes the intro clip on its last frame (normalized time 1), the fully shown pose.
        /// </summary>
        private void SampleActive() {
            if (this == null || animation == null || (animation.GetClip(introAnimation) == null)) {
                return;
            }

            animation[introAnimation].speed = 0;
            animation[introAnimation].enabled = true;
            animation[introAnimation].weight = 1;
            animation[introAnimation].normalizedTime = 1;
            animation.Sample();
        }

        private IEnumerator PlayAnimation(ITransitionHandle handle, string animName, bool reverse) {
            // If the object, the Animation or the clip is missing, switching is allowed right away
            // and the routine ends, so the transition does not wait on nothing.
            if (this == null || animation == null || (animation.GetClip(animName) == null)) {
                handle.AllowSwitch();
                yield break;
            }

            // Every state is zeroed and disabled so that only the chosen clip contributes when
            // Sample is called.
            foreach (AnimationState state in animation) {
                state.weight = 0;
                state.enabled = false;
            }

            //GET STATE, SET NORMALIZEDTIME TO 0, APPLY CLIP ONE FRAME TO INITIALIZE CLIP
            animation[animName].speed = 0;
            animation[animName].normalizedTime = (reverse ? 1 : 0);  //Initialize norm. time for value
            animation[animName].enabled = true;
            animation[animName].weight = 1;
            // ClampForever keeps the clip on its end frame instead of wrapping when normalized
            // time reaches the boundary.
            animation[animName].wrapMode = WrapMode.ClampForever;
            animation.Sample();
            // Two frames pass after the initial sample before timing starts.
            yield return null;
            yield return null;

            // Checked again because the object or clip may have been destroyed during the two
            // frames just yielded.
            if (this == null || animation == null || (animation.GetClip(animName) == null)) {
                Debug.LogWarning("[System] " + GetType().Name + ": Could not find animation with name " + animName);
                handle.AllowSwitch();
                yield break;
            }

            // The timer runs for the clip's length in seconds, and the loop continues while the
            // timer converts to true.
            var timer = new Timer(animation[animName].length, true);
            while (timer) {
                if (this == null || animation == null || animation.GetClip(animName) == null) {
                    Debug.LogWarning("[System] " + GetType().Name + ": Could not find animation with name " + animName);
                    handle.AllowSwitch();
                    break;
                }

                // AllowSwitch is called once, on the first frame whose progress exceeds
                // allowSkipAfter, which uses the same progress value that drives normalized time.
                if (!handle.IsSwitchAllowed && (timer.progress > allowSkipAfter)) {
                    handle.AllowSwitch();
                }
                // Backward play mirrors progress, so a progress of 0.25 samples the clip at
                // normalized time 0.75.
                animation[animName].normalizedTime = (reverse ? 1 - timer.progress : timer.progress);
                animation.Sample();

                yield return null;
            }
        }
    }

    public static class FlowStateTransitionableUtils {
        /// <summary>
        /// The neighbouring state is passed through so that transitionables from prefabs both
        /// states use can be left out of the transition.
        /// </summary>
        public static ITransitionHandle ExecuteIntro(this Flow.FlowState flowState, CoroutineService coroutineService, Flow.FlowState previousState) {
            return ITransitionableUtils.ExecuteIntro(coroutineService, handle => flowState.GetIntroRoutine(handle, previousState), TransitionChannel.Normal);
        }

        public static ITransitionHandle ExecuteOutro(this Flow.FlowState flowState, CoroutineService coroutineService, Flow.FlowState nextState) {
            return ITransitionableUtils.ExecuteOutro(coroutineService, handle => flowState.GetOutroRoutine(handle, nextState), TransitionChannel.Normal);
        }
    }
}
