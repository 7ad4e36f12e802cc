// Stand-in for Unity UI: the base of layout groups; no layout is done.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
