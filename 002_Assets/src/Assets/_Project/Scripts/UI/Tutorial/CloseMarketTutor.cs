/*
 * Close button of the market tutorial. It stays non-interactable until OpenButtonClose(true) is
 * called, and its first allowed click reports tutorial steps 3 and 4.
 */
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CloseMarketTutor : SceneSingleton<CloseMarketTutor>, IPointerClickHandler
{
    private Button _buttonClose;

    protected override void Init()
    {
        _buttonClose = GetComponent<Button>();
        _buttonClose.interactable = false;
    }

    public void OpenButtonClose(bool isOpen)
    {
        _buttonClose.interactable = isOpen;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_buttonClose.interactable)
        {
            return;
        }

        EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Click, 3));
        EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Click, 4));

        // Disabling this component stops the event system from sending further clicks to it, so
        // the steps fire only once.
        enabled = false;
    }
}
