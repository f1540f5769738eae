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
            List<Coroutine> coroutines;
            if (!contexts.TryGetValue(context, out coroutines)) {
                coroutines = new List<Coroutine>();
                contexts.Add(context, coroutines);
            }
            var coroutine = runner.StartCoroutine(routine);
            coroutines.Add(coroutine);
            return coroutine;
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
