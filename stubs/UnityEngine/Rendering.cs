// A stand-in for the Unity engine, not Unity: materials, resources, the screen and immediate-mode
// drawing, which keeps the drawn vertices for the host instead of rasterising them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public class Material : Object {
        internal Material(string name) {
            this.name = name;
        }

        public Material(Material source) {
            if (source == null) {
                throw new ArgumentNullException("source");
            }
            name = source.name;
        }

        /// <summary>
        /// Activates the pass for the next GL drawing; there is no shader here to set up.
        /// </summary>
        public bool SetPass(int pass) {
            return true;
        }
    }

    public static class Resources {
        /// <summary>
        /// The asset at the path in the host's asset table, or a material from a .mat file under
        /// Resources/ beside the program; null when neither is there.
        /// </summary>
        public static T Load<T>(string path) where T : Object {
            Object asset;
            Engine.assets.TryGetValue(path, out asset);
            if (asset == null && typeof(T) == typeof(Material) && File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat"))) {
                asset = new Material(Path.GetFileName(path));
            }
            return asset as T;
        }
    }

    public static class Screen {
        public static int width { get { return 1920; } }

        public static int height { get { return 1080; } }
    }

    /// <summary>
    /// Immediate-mode drawing: each vertex is kept, after the model-view matrix, in
    /// Engine.DrawnVertices.
    /// </summary>
    public static class GL {
        public const int QUADS = 7;

        private static readonly Stack<Matrix4x4> matrices = new Stack<Matrix4x4>();
        private static Matrix4x4 modelView = Matrix4x4.identity;

        public static void PushMatrix() {
            matrices.Push(modelView);
        }

        public static void PopMatrix() {
            modelView = matrices.Pop();
        }

        /// <summary>
        /// Sets up the projection from (0, 0) to (1, 1) on the viewport, with an identity model-view.
        /// </summary>
        public static void LoadOrtho() {
            modelView = Matrix4x4.identity;
        }

        public static void MultMatrix(Matrix4x4 matrix) {
            modelView = modelView * matrix;
        }

        public static void Begin(int mode) {
        }

        public static void TexCoord(Vector3 v) {
        }

        public static void Vertex(Vector3 v) {
            Engine.drawing.Add(modelView.MultiplyPoint(v));
        }

        public static void End() {
        }
    }
}
