/*
 * Shows the walkthrough tooltip above this button while hovered and hides it on exit, passing the
 * stored key unchanged as the text; KeyLocalization can only set the key.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonWalkthrough : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private string localizationKey;

    public string KeyLocalization
    {
        set => localizationKey = value;
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        WalkthroughToolTip.Instance.SelectToolTip(true, localizationKey, transform);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        WalkthroughToolTip.Instance.SelectToolTip(false, localizationKey, transform);
    }
}
