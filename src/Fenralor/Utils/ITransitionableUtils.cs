using System;
using System.Collections;
using System.Collections.Generic;

namespace Fenralor.Utils {
    /// <summary>
    /// Creates and starts the transition handles of transitionables, and bundles handles into one.
    /// </summary>
    public static class ITransitionableUtils {
        /// <summary>
        /// Creates a handle for the intro routine; a <see cref="TransitionChannel.Normal"/> one is started at once.
        /// </summary>
        public static ITransitionHandle ExecuteIntro(CoroutineService coroutineService, Func<ITransitionHandle, IEnumerator> routine, TransitionChannel channel) {
            return Execute(coroutineService, routine, channel);
        }

        /// <summary>
        /// Creates a handle for the outro routine; a <see cref="TransitionChannel.Normal"/> one is started at once.
        /// </summary>
        public static ITransitionHandle ExecuteOutro(CoroutineService coroutineService, Func<ITransitionHandle, IEnumerator> routine, TransitionChannel channel) {
            return Execute(coroutineService, routine, channel);
        }

        public static ITransitionHandle ExecuteIntro(this ITransitionable transitionable, CoroutineService coroutineService) {
            return ExecuteIntro(coroutineService, transitionable.GetIntroRoutine, transitionable.Channel);
        }

        public static ITransitionHandle ExecuteOutro(this ITransitionable transitionable, CoroutineService coroutineService) {
            return ExecuteOutro(coroutineService, transitionable.GetOutroRoutine, transitionable.Channel);
        }

        private static ITransitionHandle Execute(CoroutineService coroutineService, Func<ITransitionHandle, IEnumerator> routine, TransitionChannel channel) {
            var handle = new TransitionHandle(coroutineService, routine, channel);
            if (channel == TransitionChannel.Normal) {
                handle.Start();
            }
            return handle;
        }

        /// <summary>
        /// Runs until every transition has ended: starts the <see cref="TransitionChannel.Late"/> ones once
        /// the <see cref="TransitionChannel.Normal"/> ones have ended, allows the handle to switch once all
        /// allow it, and skips them all when the handle is skipped.
        /// </summary>
        public static IEnumerator TransitionBundleRoutine(ITransitionHandle handle, List<ITransitionHandle> transitions) {
            var skipped = false;
            while (true) {
                if (handle.IsSkipped && !skipped) {
                    skipped = true;
                    transitions.ForEach(t => t.Skip());
                }
                if (transitions.TrueForAll(t => t.Channel != TransitionChannel.Normal || t.IsEnded)) {
                    transitions.FindAll(t => t.Channel == TransitionChannel.Late && !t.IsStarted).ForEach(t => t.Start());
                }
                if (!handle.IsSwitchAllowed && transitions.TrueForAll(t => t.IsSwitchAllowed)) {
                    handle.AllowSwitch();
                }
                if (transitions.TrueForAll(t => t.IsEnded)) {
                    yield break;
                }
                yield return null;
            }
        }
    }
}
