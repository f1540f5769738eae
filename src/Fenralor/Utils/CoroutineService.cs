using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fenralor.Utils {
    /// <summary>
    /// Runs coroutines for objects that are not MonoBehaviours, on a hidden runner, grouped by context.
    /// </summary>
    public class CoroutineService : Services.IService {
        private readonly Runner runner = new GameObject("CoroutineService").AddComponent<Runner>();
        private readonly Dictionary<object, List<Coroutine>> contexts = new Dictionary<object, List<Coroutine>>();

        /// <summary>
        /// Starts the routine under the given context; the name only describes it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine, object context, string name) {
            var ended = false;
            Coroutine coroutine = null;
            coroutine = runner.StartCoroutine(Track(routine, () => {
                ended = true;
                Forget(context, coroutine);
            }));
            if (!ended) {
                List<Coroutine> coroutines;
                if (!contexts.TryGetValue(context, out coroutines)) {
                    coroutines = new List<Coroutine>();
                    contexts.Add(context, coroutines);
                }
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        private static IEnumerator Track(IEnumerator routine, System.Action onEnded) {
            yield return routine;
            onEnded();
        }

        /// <summary>
        /// Drops a coroutine that has ended from its context, and the context once it runs none.
        /// </summary>
        private void Forget(object context, Coroutine coroutine) {
            List<Coroutine> coroutines;
            if (contexts.TryGetValue(context, out coroutines) && coroutines.Remove(coroutine) && coroutines.Count == 0) {
                contexts.Remove(context);
            }
        }

        /// <summary>
        /// Stops every coroutine started under the context.
        /// </summary>
        public void StopContext(object context) {
            List<Coroutine> coroutines;
            if (contexts.TryGetValue(context, out coroutines)) {
                contexts.Remove(context);
                foreach (var coroutine in coroutines) {
                    runner.StopCoroutine(coroutine);
                }
            }
        }

        private class Runner : MonoBehaviour {
        }
    }
}
