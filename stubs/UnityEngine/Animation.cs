// A stand-in for the Unity engine, not Unity: legacy animation, with clips that hold no curves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum WrapMode {
        Default = 0,
        ClampForever = 8,
    }

    /// <summary>
    /// An animation clip; only its length is kept.
    /// </summary>
    public class AnimationClip : Object {
        public float length;
    }

    /// <summary>
    /// The playback state of one clip in an Animation.
    /// </summary>
    public sealed class AnimationState {
        internal AnimationClip clip;

        public float speed = 1f;
        public bool enabled;
        public float weight;
        public float normalizedTime;
        public WrapMode wrapMode;

        public float length { get { return clip.length; } }

        internal AnimationState Copy() {
            return (AnimationState)MemberwiseClone();
        }
    }

    /// <summary>
    /// Plays clips by name; enumerates its AnimationStates.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable {
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public void AddClip(AnimationClip clip, string newName) {
            var state = new AnimationState();
            state.clip = clip;
            states[newName] = state;
        }

        public AnimationClip GetClip(string name) {
            var state = this[name];
            return state != null ? state.clip : null;
        }

        public AnimationState this[string name] {
            get {
                AnimationState state;
                states.TryGetValue(name, out state);
                return state;
            }
        }

        /// <summary>
        /// Applies the enabled states at their time; the clips here hold no curves, so no property changes.
        /// </summary>
        public void Sample() {
        }

        public IEnumerator GetEnumerator() {
            return states.Values.GetEnumerator();
        }

        internal override Component Clone() {
            var copy = (Animation)base.Clone();
            copy.states = new Dictionary<string, AnimationState>();
            foreach (var pair in states) {
                copy.states.Add(pair.Key, pair.Value.Copy());
            }
            return copy;
        }
    }
}
