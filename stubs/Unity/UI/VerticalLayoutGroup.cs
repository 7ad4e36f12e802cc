// Stand-in for Unity UI: lays children out in a column (no layout is done here).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
