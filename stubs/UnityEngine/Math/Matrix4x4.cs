// Stand-in for UnityEngine.Matrix4x4 (engine math): the members the game's scripts call.
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        // Element mRC sits in row R, column C.
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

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

        public Vector4 GetColumn(int index)
        {
            switch (index)
            {
                case 0:
                    return new Vector4(m00, m10, m20, m30);
                case 1:
                    return new Vector4(m01, m11, m21, m31);
                case 2:
                    return new Vector4(m02, m12, m22, m32);
                case 3:
                    return new Vector4(m03, m13, m23, m33);
                default:
                    throw new IndexOutOfRangeException("Invalid column index!");
            }
        }

        public void SetColumn(int index, Vector4 column)
        {
            switch (index)
            {
                case 0:
                    m00 = column.x; m10 = column.y; m20 = column.z; m30 = column.w;
                    break;
                case 1:
                    m01 = column.x; m11 = column.y; m21 = column.z; m31 = column.w;
                    break;
                case 2:
                    m02 = column.x; m12 = column.y; m22 = column.z; m32 = column.w;
                    break;
                case 3:
                    m03 = column.x; m13 = column.y; m23 = column.z; m33 = column.w;
                    break;
                default:
                    throw new IndexOutOfRangeException("Invalid column index!");
            }
        }

        public static Vector4 operator *(Matrix4x4 m, Vector4 v)
        {
            return new Vector4(
                m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
                m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
                m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
        }
    }
}
