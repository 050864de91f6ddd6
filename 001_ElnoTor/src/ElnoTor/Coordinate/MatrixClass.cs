using UnityEngine;

namespace ElnoTor.Coordinate
{
    /// <summary>
    /// Matrix helpers of the coordinate systems; UserCoordinatematrix is the user frame in Unity
    /// world space (columns: right, up, forward, origin).
    /// </summary>
    public static class MatrixClass
    {
        public static Matrix4x4 UserCoordinatematrix = Matrix4x4.identity;

        public static Vector3 ExtractTranslationFromMatrix(Matrix4x4 matrix)
        {
            Vector4 c = matrix.GetColumn(3);
            return new Vector3(c.x, c.y, c.z);
        }

        public static Quaternion ExtractRotationFromMatrix(Matrix4x4 matrix)
        {
            Vector4 f = matrix.GetColumn(2);
            Vector4 u = matrix.GetColumn(1);
            return Quaternion.LookRotation(new Vector3(f.x, f.y, f.z), new Vector3(u.x, u.y, u.z));
        }

        /// <summary>
        /// Position of a seen from b.
        /// </summary>
        public static Vector3 GetARelativeBPosition(Vector3 a, Vector3 b)
        {
            return a - b;
        }

        /// <summary>
        /// World position of a point given relative to b.
        /// </summary>
        public static Vector3 GetRelativeBPosition(Vector3 relative, Vector3 b)
        {
            return relative + b;
        }

        public static void CreateCoordinateMatrix4X4(Vector3 right, Vector3 up, Vector3 forward, Vector3 position)
        {
            Matrix4x4 m = Matrix4x4.identity;
            m.SetColumn(0, new Vector4(right.x, right.y, right.z, 0));
            m.SetColumn(1, new Vector4(up.x, up.y, up.z, 0));
            m.SetColumn(2, new Vector4(forward.x, forward.y, forward.z, 0));
            m.SetColumn(3, new Vector4(position.x, position.y, position.z, 1));
            UserCoordinatematrix = m;
        }
    }
}
