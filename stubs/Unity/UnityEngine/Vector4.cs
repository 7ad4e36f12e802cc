// Stand-in for the Unity engine: a 4D vector.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Four floats, built implicitly from a Vector2 with z and w zero; Unity's Vector4 operators
    /// are absent here.
    /// </summary>
    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static implicit operator Vector4(Vector2 v)
        {
            return new Vector4(v.x, v.y, 0f, 0f);
        }
    }
}
