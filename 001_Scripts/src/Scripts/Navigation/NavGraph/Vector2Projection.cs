/*
 * Clamped projection onto a segment: points behind linePoint1 give linePoint1, and points past
 * linePoint2 give linePoint2. Example: segment (0,0)-(10,0) and point (12,3) give (10,0); a
 * zero-length segment gives linePoint1.
 */
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    public static class Vector2Projection
    {
        public static Vector2 ProjectOnLineSegment(this Vector2 point, Vector2 linePoint1,
            Vector2 linePoint2)
        {
            var vector = linePoint2 - linePoint1;

            var projectedPoint = linePoint1 + (vector.normalized * Vector2.Dot(point - linePoint1, vector.normalized));

            if (Vector2.Dot(point - linePoint1, vector) > 0)
            {
                return (projectedPoint - linePoint1).sqrMagnitude <= (linePoint2 - linePoint1).sqrMagnitude
                    ? projectedPoint
                    : linePoint2;
            }

            return linePoint1;
        }
    }
}
