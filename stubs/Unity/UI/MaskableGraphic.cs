// Stand-in for Unity UI: a graphic that a mask could clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
