// Stand-in for the Unity engine: groups renderers for sorting; nothing is drawn.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
    }
}
