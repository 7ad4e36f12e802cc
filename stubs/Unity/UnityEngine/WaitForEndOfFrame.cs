// Stand-in for the Unity engine: waits until the end of the frame, after OnGUI.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
