// Stand-in for the Unity engine: a layout option for GUILayout.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}
