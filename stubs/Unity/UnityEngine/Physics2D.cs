// Stand-in for the Unity engine: 2D queries over the enabled colliders of active objects, nearest to the camera first.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics2D
    {
        // Its callers ask at a point (no direction, no distance): the colliders there.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            // Only colliders containing origin are returned, and direction and distance are never
            // read, whereas Unity casts along direction up to distance.
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Colliders())
            {
                if (collider.OverlapPoint(origin))
                {
                    hits.Add(new RaycastHit2D(collider));
                }
            }
            return hits.ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D collider in Colliders())
            {
                if (collider.OverlapCircle(point, radius))
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }

        internal static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (Collider2D collider in Colliders())
            {
                if (collider.OverlapPoint(point))
                {
                    return collider;
                }
            }
            return null;
        }

        private static List<Collider2D> Colliders()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Component component in Engine.s_Components)
            {
                if (component is Collider2D collider && collider.isActiveAndEnabled)
                {
                    colliders.Add(collider);
                }
            }
            colliders.Reverse();
            List<Collider2D> sorted = new List<Collider2D>(colliders.Count);
            foreach (Collider2D collider in colliders)
            {
                float z = collider.transform.position.z;
                int index = sorted.FindIndex(other => other.transform.position.z > z);
                sorted.Insert(index < 0 ? sorted.Count : index, collider);
            }
            return sorted;
        }
    }
}
