// A stand-in for the Unity engine, not Unity. Engine is the host's side, not one of Unity's classes:
// it runs the frames that Unity would run and holds the assets that a game's build would hold.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static List<Vector3> drawing = new List<Vector3>();
        private static List<Vector3> drawn = new List<Vector3>();

        /// <summary>
        /// The vertices GL drew during the last frame, after the model-view matrix.
        /// </summary>
        public static IList<Vector3> DrawnVertices { get { return drawn; } }

        /// <summary>
        /// Puts an asset where Resources.Load finds it; a GameObject leaves the scene, as a prefab.
        /// </summary>
        public static void AddAsset(string path, Object asset) {
            assets[path] = asset;
            scene.Remove(asset as GameObject);
        }

        /// <summary>
        /// Advances Time, calls Start on new MonoBehaviours, steps the coroutines, calls OnPostRender on
        /// the behaviours of each camera's GameObject by ascending depth, then destroys what Destroy marked.
        /// </summary>
        public static void Frame(float deltaTime) {
            Time.Advance(deltaTime);
            StartNew();
            foreach (var coroutine in Behaviours().SelectMany(b => b.coroutines).ToList()) {
                coroutine.Step();
            }
            StartNew();

            drawing = new List<Vector3>();
            var cameras = scene.SelectMany(o => o.GetComponentsInChildren<Camera>()).OrderBy(c => c.depth).ToList();
            foreach (var camera in cameras) {
                foreach (var behaviour in camera.gameObject.GetComponentsInChildren<MonoBehaviour>()) {
                    behaviour.Send("OnPostRender");
                }
            }
            drawn = drawing;

            foreach (var obj in doomed.ToList()) {
                obj.DestroyNow();
            }
            doomed.Clear();
            foreach (var behaviour in Behaviours()) {
                behaviour.coroutines.RemoveAll(c => c.done);
            }
        }

        private static List<MonoBehaviour> Behaviours() {
            return scene.SelectMany(o => o.GetComponentsInChildren<MonoBehaviour>()).ToList();
        }

        private static void StartNew() {
            foreach (var behaviour in Behaviours().Where(b => !b.started)) {
                behaviour.started = true;
                behaviour.Send("Start");
            }
        }
    }
}
