/*
 * Empty marker attribute for string fields that hold a sorting layer name.
 */
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class SortingLayerSelection : PropertyAttribute
    {
    }
}
