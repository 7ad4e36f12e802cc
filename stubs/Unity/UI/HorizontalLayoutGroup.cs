// Stand-in for Unity UI: lays children out in a row (no layout is done here).
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
