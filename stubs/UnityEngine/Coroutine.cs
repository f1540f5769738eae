// A stand-in for the Unity engine, not Unity: coroutines as Unity runs them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Something a coroutine can yield to wait on.
    /// </summary>
    public class YieldInstruction {
    }

    /// <summary>
    /// A running routine: yielding null waits a frame, a yielded IEnumerator runs nested and a
    /// yielded Coroutine is waited for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction {
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private Coroutine awaited;
        internal bool done;

        internal Coroutine(IEnumerator routine) {
            routines.Push(routine);
        }

        /// <summary>
        /// Runs until the routine waits for the next frame, ends, or is stopped from inside.
        /// </summary>
        internal void Step() {
            while (!done) {
                if (awaited != null) {
                    if (!awaited.done) {
                        return;
                    }
                    awaited = null;
                }
                var routine = routines.Peek();
                if (!routine.MoveNext()) {
                    routines.Pop();
                    if (routines.Count == 0) {
                        done = true;
                    }
                    continue;
                }
                if (routine.Current is IEnumerator) {
                    routines.Push((IEnumerator)routine.Current);
                }
                else if (routine.Current is Coroutine) {
                    awaited = (Coroutine)routine.Current;
                }
                else {
                    return;
                }
            }
        }
    }
}
