/*
 * Drives a camp's progress bar and colonist labels from global events. Awake subscribes to
 * resource and producer events and finds the ObjectProducerComponent in a parent. Each handler
 * ignores events for other resources or producers. ColonialManager sets the pending-spawn label
 * directly through UpdateTextCountColonist, and OnDestroy removes both handlers.
 */
using Belmera.Common.Events;

namespace Colonial
{
    using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
    using Belmera.Game.Resources;
    using Belmera.Utils.Singleton;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class ColonialCamp_ObjectProducer_UI : MonoBehaviour
    {
        [SerializeField] private Resource resourceColonist;
        [SerializeField] private Image filling;
        [SerializeField] private TextMeshProUGUI textCountColonist;
        [SerializeField] private TextMeshProUGUI textCountColonist_Plus;

        /// <summary>
        /// Image on this same object, hidden or shown together with the bar.
        /// </summary>
        private Image _backGround;
        private ObjectProducerComponent _objectProducerComponent;

        private void Awake()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnCurrentResourceValue);
            SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnCurrentObjectProducer);
            _objectProducerComponent = GetComponentInParent<ObjectProducerComponent>();
            _backGround = GetComponent<Image>();
        }

        private void OnDestroy()
        {
            // The null-conditional skips removal when Instance returns null.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnCurrentObjectProducer);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnCurrentResourceValue);
        }
        
        private void OnCurrentResourceValue(ResourceValueEvent resourceValueEvent)
        {
            if (resourceValueEvent.Target.Resource != resourceColonist) return;
            // The event only selects the resource. The shown value is read again from the level
            // and formatted with no decimal places.
            textCountColonist.text = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(resourceColonist).ToString("f0");
        }

        /// <summary>
        /// Zero hides the "+" label, and any other value shows it, e.g. 3 gives "+3".
        /// ColonialManager already clamps the value to 0..9.
        /// </summary>
        public void UpdateTextCountColonist(int countColonist)
        {
            if (countColonist == 0) textCountColonist_Plus.gameObject.SetActive(false);
            else
            {
                textCountColonist_Plus.gameObject.SetActive(true);
                textCountColonist_Plus.text = "+" + countColonist.ToString("f0");
            }
        }
        
        private void OnCurrentObjectProducer(ObjectProducerEvent objectProducerEvent)
        {
            if (objectProducerEvent.Target != _objectProducerComponent) return;
            // Other subtypes are ignored. StartProgress resets and shows the bar, and
            // CurrentProgress copies the producer's Progress into fillAmount, which Unity keeps
            // within 0..1.
            switch (objectProducerEvent.EventSubtype)
            {
                case ObjectProducerEventType.StartProgress: StartToStopProducer(true); break;
                case ObjectProducerEventType.CurrentProgress: filling.fillAmount = objectProducerEvent.Target.Progress; break;
            }
        }
        
        
        /// <summary>
        /// The fill is reset first so each run starts from an empty bar.
        /// </summary>
        private void StartToStopProducer(bool isStart)
        {
            filling.fillAmount = 0;
            _backGround.enabled = isStart;
            filling.enabled = isStart;
        }
        
    }
}
