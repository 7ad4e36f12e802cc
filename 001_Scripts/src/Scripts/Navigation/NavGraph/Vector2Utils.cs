/*
 * Vector helpers: InverseLerp gives the unclamped fraction of value's projection along a to b, for
 * example (3,5) on (0,0)-(10,0) gives 0.3; Rotate turns a copy counter-clockwise by the given
 * degrees.
 */
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    public static class Vector2Utils
    {
        public static float InverseLerp(Vector2 a, Vector2 b, Vector2 value)
        {
            var dist = b - a;

            return Vector2.Dot(value - a, dist) / Vector2.Dot(dist, dist);
        }
        
        public static Vector2 Rotate(this Vector2 v, float degrees)
        {
            var sin = Mathf.Sin(degrees* Mathf.Deg2Rad);
            var cos = Mathf.Cos(degrees* Mathf.Deg2Rad);
            
            var tx = v.x;
            var ty = v.y;
            v.x = (cos * tx) - (sin * ty);
            v.y = (sin * tx) + (cos * ty);
            return v;
        }
    }
}
