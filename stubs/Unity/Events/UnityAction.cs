// Stand-in for the Unity engine: a callback with no arguments or with one.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
