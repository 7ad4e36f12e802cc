// Stand-in for the Unity engine: a GUI style that keeps its normal state.
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
}
