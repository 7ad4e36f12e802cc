// Stand-in for the Unity engine: the look of a GUI style in one state.
namespace UnityEngine
{
    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }
}
