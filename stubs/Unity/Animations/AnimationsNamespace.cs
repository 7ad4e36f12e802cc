// Stand-in for the Unity engine: the UnityEngine.Animations namespace, only imported by the game.
namespace UnityEngine.Animations
{
    internal static class AnimationsNamespace
    {
    }
}
