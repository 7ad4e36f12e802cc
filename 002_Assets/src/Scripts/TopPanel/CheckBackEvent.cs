/*
 * Switches the background sprite between the parent resource manager's Idle, Low and High sprites
 * as two level conditions fire. SetEvents supplies the conditions and starts them listening; until
 * then every event is ignored.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class CheckBackEvent : MonoBehaviour
{
    private Image _backImage;
    private TopPanel.ResourceManager _resourceManager;
    private LevelCondition _startEvent;
    private LevelCondition _stopEvent;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnTriggerEvent);
        _backImage = GetComponent<Image>();
        _resourceManager = GetComponentInParent<TopPanel.ResourceManager>();
        // Starts from Idle until a condition fires.
        _backImage.sprite = _resourceManager.Idle;
    }

    public void SetEvents(LevelCondition start, LevelCondition stop)
    {
        _startEvent = start;
        _stopEvent = stop;
        _startEvent.StartListen();
        _stopEvent.StartListen();
    }

    private void OnTriggerEvent(LevelConditionEvent levelConditionEvent)
    {
        if(_startEvent != null && levelConditionEvent.Target == _startEvent)
        {
            _backImage.sprite = _resourceManager.Low;
            _startEvent.StopListen();
            // Stopping and restarting listening re-arms the condition so it can fire again.
            _startEvent.StartListen();
        }
        // Checked independently, so a condition passed as both start and stop ends on High.
        if (_stopEvent != null && levelConditionEvent.Target == _stopEvent)
        {
            _backImage.sprite = _resourceManager.High;
            _stopEvent.StopListen();
            _stopEvent.StartListen();
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnTriggerEvent);
    }
}
