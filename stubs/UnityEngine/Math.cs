// A stand-in for the Unity engine, not Unity: the vector and matrix math the project calls.
namespace UnityEngine {
    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }
    }

    /// <summary>
    /// A default Matrix4x4 here has no values array, so multiplying it or MultiplyPoint throws
    /// NullReferenceException; in Unity it is the zero matrix.
    /// </summary>
    public struct Matrix4x4 {
        // Row-major: values[row * 4 + column].
        private readonly float[] values;

        private Matrix4x4(float[] values) {
            this.values = values;
        }

        public static Matrix4x4 identity { get { return new Matrix4x4(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }); } }

        /// <summary>
        /// Translation, rotation and scale: scales first, then rotates, then moves.
        /// </summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            return new Matrix4x4(new float[] {
                (1 - 2 * (y * y + z * z)) * s.x, 2 * (x * y - z * w) * s.y, 2 * (x * z + y * w) * s.z, pos.x,
                2 * (x * y + z * w) * s.x, (1 - 2 * (x * x + z * z)) * s.y, 2 * (y * z - x * w) * s.z, pos.y,
                2 * (x * z - y * w) * s.x, 2 * (y * z + x * w) * s.y, (1 - 2 * (x * x + y * y)) * s.z, pos.z,
                0, 0, 0, 1 });
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
            var product = new float[16];
            for (int row = 0; row < 4; row++) {
                for (int column = 0; column < 4; column++) {
                    for (int k = 0; k < 4; k++) {
                        product[row * 4 + column] += a.values[row * 4 + k] * b.values[k * 4 + column];
                    }
                }
            }
            return new Matrix4x4(product);
        }

        public Vector3 MultiplyPoint(Vector3 p) {
            var v = new float[4];
            for (int row = 0; row < 4; row++) {
                v[row] = values[row * 4] * p.x + values[row * 4 + 1] * p.y + values[row * 4 + 2] * p.z + values[row * 4 + 3];
            }
            return new Vector3(v[0] / v[3], v[1] / v[3], v[2] / v[3]);
        }
    }
}
