/*
 * Mirrors the production progress of the parent object producer component in a fill image, driven
 * by object producer events.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class ObjectProducerProgresBar : MonoBehaviour
{
    [SerializeField]
    private Image filling;

    private Image _backGround;
    private ObjectProducerComponent _objectProducerComponent;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(CurrentObjectProducerEvent);
        _backGround = GetComponent<Image>();
        _objectProducerComponent = GetComponentInParent<ObjectProducerComponent>();
    }

    private void CurrentObjectProducerEvent(ObjectProducerEvent objectProducerEvent)
    {
        // Events from other producers are ignored, as are all events when no producer was found
        // among the parents.
        if (objectProducerEvent.Target != _objectProducerComponent ||
            _objectProducerComponent == null)
        {
            return;
        }
        // Progress goes straight to fillAmount, which Unity clamps to the 0 to 1 range.
        filling.fillAmount = objectProducerEvent.Target.Progress;
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(CurrentObjectProducerEvent);
    }
}
