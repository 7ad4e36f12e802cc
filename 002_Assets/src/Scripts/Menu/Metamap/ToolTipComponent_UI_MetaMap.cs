/*
 * While the pointer is over this element, it shows the metamap tooltip with the element's
 * localized name; it closes the tooltip when the pointer leaves. The tooltip is placed 36 units
 * right and 25 units down from the element.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Level
{
    public class ToolTipComponent_UI_MetaMap : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField, LocalizationKey]
        string nameKey;

        public void OnPointerEnter(PointerEventData eventData)
        {
            ToolTip_MetaMap.Instance.SetToolTip(transform.position + Vector3.down * 25f + Vector3.right * 36f, LocalizationManager.Instance.GetString(nameKey));
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ToolTip_MetaMap.Instance.ClosedToolTip();
        }
    }
}
