// Stand-in for the Unity engine: 2D queries over the enabled colliders of active objects, nearest to the camera first.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics2D
    {
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            List<float> fractions = new List<float>();
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            bool isPoint = length == 0f || distance <= 0f;
            float reach = Math.Min(distance, 1e6f);
            Vector2 end = isPoint ? origin : new Vector2(origin.x + direction.x / length * reach, origin.y + direction.y / length * reach);
            foreach (Collider2D collider in Colliders())
            {
                if (isPoint)
                {
                    if (collider.OverlapPoint(origin))
                    {
                        hits.Add(new RaycastHit2D(collider));
                        fractions.Add(0f);
                    }
                }
                else if (collider.Raycast(origin, end, out float fraction))
                {
                    hits.Add(new RaycastHit2D(collider));
                    fractions.Add(fraction);
                }
            }
            int[] order = new int[hits.Count];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            Array.Sort(order, (a, b) => fractions[a] != fractions[b] ? fractions[a].CompareTo(fractions[b]) : a.CompareTo(b));
            RaycastHit2D[] result = new RaycastHit2D[order.Length];
            for (int i = 0; i < order.Length; i++)
            {
                result[i] = hits[order[i]];
            }
            return result;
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
