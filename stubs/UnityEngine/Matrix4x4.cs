// Stand-in for the engine's Matrix4x4 (UnityEngine); no engine here.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        // mRC: row R, column C; points are column vectors.
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

        public static Matrix4x4 TRS(Vector3 translation, Quaternion rotation, Vector3 scale)
        {
            float x = rotation.x, y = rotation.y, z = rotation.z, w = rotation.w;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (1f - 2f * (y * y + z * z)) * scale.x;
            m.m10 = 2f * (x * y + w * z) * scale.x;
            m.m20 = 2f * (x * z - w * y) * scale.x;
            m.m01 = 2f * (x * y - w * z) * scale.y;
            m.m11 = (1f - 2f * (x * x + z * z)) * scale.y;
            m.m21 = 2f * (y * z + w * x) * scale.y;
            m.m02 = 2f * (x * z + w * y) * scale.z;
            m.m12 = 2f * (y * z - w * x) * scale.z;
            m.m22 = (1f - 2f * (x * x + y * y)) * scale.z;
            m.m03 = translation.x;
            m.m13 = translation.y;
            m.m23 = translation.z;
            m.m33 = 1f;
            return m;
        }

        public Vector3 MultiplyPoint(Vector3 point)
        {
            float x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
            float y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
            float z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
            float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
            return new Vector3(x / w, y / w, z / w);
        }
    }
}
