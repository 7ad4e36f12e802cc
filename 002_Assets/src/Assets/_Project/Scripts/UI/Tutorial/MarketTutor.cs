/*
 * Market tutorial highlight. Init hides its image and text, StartMerket shows or hides both
 * together, and a click reports tutorial step 2 once.
 */
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MarketTutor : SceneSingleton<MarketTutor>, IPointerClickHandler
{
    private Image _image;
    private TextMeshProUGUI _text;

    protected override void Init()
    {
        _text = GetComponentInChildren<TextMeshProUGUI>();
        _text.gameObject.SetActive(false);
        
        _image = GetComponent<Image>();
        _image.enabled = false;
    }

    public void StartMerket(bool isSelect)
    {
        _image.enabled = isSelect;
        _text.gameObject.SetActive(isSelect);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The click is reported whether or not the highlight is shown, and disabling the component
        // stops later clicks.
        EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Click, 2));
        enabled = false;
    }
}
