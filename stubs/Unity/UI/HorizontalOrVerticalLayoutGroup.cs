// Stand-in for Unity UI: the base of horizontal and vertical layout groups.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
}
