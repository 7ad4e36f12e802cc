/*
 * Property attribute that stores a Local flag and a Size, which default to false and 0.1.
 */
using UnityEngine;

namespace Belmera.Utils
{
    public class DraggablePointAttribute : PropertyAttribute
    {
        public bool Local { get; }

        public float Size { get; }

        public DraggablePointAttribute(bool local = false, float size = 0.1f)
        {
            Local = local;
            Size = size;
        }
    }
}
