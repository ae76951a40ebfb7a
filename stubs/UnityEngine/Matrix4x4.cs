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

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a.Get(row, k) * b.Get(k, col);
                    }
                    r.Set(row, col, sum);
                }
            }
            return r;
        }

        public Vector3 MultiplyPoint(Vector3 point)
        {
            float x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
            float y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
            float z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
            float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
            return new Vector3(x / w, y / w, z / w);
        }

        private float Get(int row, int col)
        {
            switch (row * 4 + col)
            {
                case 0: return m00;
                case 1: return m01;
                case 2: return m02;
                case 3: return m03;
                case 4: return m10;
                case 5: return m11;
                case 6: return m12;
                case 7: return m13;
                case 8: return m20;
                case 9: return m21;
                case 10: return m22;
                case 11: return m23;
                case 12: return m30;
                case 13: return m31;
                case 14: return m32;
                default: return m33;
            }
        }

        private void Set(int row, int col, float value)
        {
            switch (row * 4 + col)
            {
                case 0: m00 = value; break;
                case 1: m01 = value; break;
                case 2: m02 = value; break;
                case 3: m03 = value; break;
                case 4: m10 = value; break;
                case 5: m11 = value; break;
                case 6: m12 = value; break;
                case 7: m13 = value; break;
                case 8: m20 = value; break;
                case 9: m21 = value; break;
                case 10: m22 = value; break;
                case 11: m23 = value; break;
                case 12: m30 = value; break;
                case 13: m31 = value; break;
                case 14: m32 = value; break;
                default: m33 = value; break;
            }
        }
    }
}
