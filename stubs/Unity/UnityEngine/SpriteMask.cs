// Stand-in for the Unity engine: a mask shaped by a sprite; nothing is masked.
namespace UnityEngine
{
    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
