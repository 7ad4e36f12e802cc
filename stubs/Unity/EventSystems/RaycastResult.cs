// Stand-in for the Unity engine: one UI object hit by a raycast.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        internal GameObject gameObject { get; set; }
    }
}
