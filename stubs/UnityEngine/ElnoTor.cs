// Stand-in for the Unity engine members that the ElnoTor framework calls besides the others: matrix
// inverse, Vector2.SqrMagnitude, Quaternion.SetLookRotation and SystemInfo.processorType.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public partial struct Matrix4x4
    {

        /// <summary>Gauss-Jordan inverse; a singular matrix gives the zero matrix, as Unity does.</summary>
        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            float[,] a = new float[4, 8];
            for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = m[r, c]; a[r, 4 + r] = 1; }
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (Math.Abs(a[p, c]) < 1e-12f) return new Matrix4x4();
                for (int k = 0; k < 8; k++) { float t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
                float d = a[c, c];
                for (int k = 0; k < 8; k++) a[c, k] /= d;
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    float f = a[r, c];
                    for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
                }
            }
            Matrix4x4 res = new Matrix4x4();
            for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) res[r, c] = a[r, 4 + c];
            return res;
        }
    }

    public partial struct Vector2
    {
        public static float SqrMagnitude(Vector2 v) { return v.x * v.x + v.y * v.y; }
        public float SqrMagnitude() { return x * x + y * y; }
    }

    public partial struct Quaternion
    {
        public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }
    }

    public static partial class SystemInfo
    {
        /// <summary>
        /// Gives the name of the process's architecture (such as X64), unlike Unity, where
        /// processorType is the processor's own name.
        /// </summary>
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
    }
}
