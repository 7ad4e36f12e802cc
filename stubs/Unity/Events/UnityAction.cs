// Stand-in for the Unity engine: a callback with no arguments.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
