/*
 * Wraps a routine factory that receives the handle itself, so the routine can call AllowSwitch
 * early or check IsSkipped. Start runs the routine once on the CoroutineService with the handle as
 * context. When the routine returns, the switch is allowed and the handle ends. Every flag only
 * goes from false to true, and each event fires at most once.
 */
using System;
using System.Collections;

namespace Fenralor.Utils {
    /// <summary>
    /// Runs a transition routine on the coroutine service, with the handle as its context.
    /// </summary>
    public class TransitionHandle : ITransitionHandle {
        private readonly CoroutineService coroutineService;
        private readonly Func<ITransitionHandle, IEnumerator> routine;
        private readonly TransitionChannel channel;
        private bool isStarted;
        private bool isEnded;
        private bool isSkipped;
        private bool isSwitchAllowed;

        public event Action Ended;
        public event Action Skipped;
        public event Action AllowedToSwitch;

        public TransitionHandle(CoroutineService coroutineService, Func<ITransitionHandle, IEnumerator> routine, TransitionChannel channel) {
            this.coroutineService = coroutineService;
            this.routine = routine;
            this.channel = channel;
        }

        public TransitionChannel Channel { get { return channel; } }

        public bool IsStarted { get { return isStarted; } }

        public bool IsEnded { get { return isEnded; } }

        public bool IsSkipped { get { return isSkipped; } }

        public bool IsSwitchAllowed { get { return isSwitchAllowed; } }

        /// <summary>
        /// Starts the routine once; when it returns, the switch is allowed and the handle ends.
        /// </summary>
        public void Start() {
            if (isStarted) {
                return;
            }
            isStarted = true;
            // Using the handle as context means StopContext on it stops only this routine.
            coroutineService.StartCoroutine(Run(), this, "TransitionHandle");
        }

        private IEnumerator Run() {
            yield return routine(this);
            // AllowSwitch does nothing if the routine already allowed the switch, so
            // AllowedToSwitch fires once and always before Ended.
            AllowSwitch();
            isEnded = true;
            if (Ended != null) {
                Ended();
            }
        }

        public void AllowSwitch() {
            if (isSwitchAllowed) {
                return;
            }
            isSwitchAllowed = true;
            if (AllowedToSwitch != null) {
                AllowedToSwitch();
            }
        }

        /// <summary>
        /// Skipping only sets the flag and raises Skipped; the routine ends early only if it reacts
        /// to that.
        /// </summary>
        public void Skip() {
            if (isSkipped) {
                return;
            }
            isSkipped = true;
            if (Skipped != null) {
                Skipped();
            }
        }
    }
}
