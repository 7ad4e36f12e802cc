/*
 * Shows a resource as "current / countUnits" text and a fill bar. It listens to ResourceValueEvent
 * and ignores other resources. On each matching event it stops the running animation and starts a
 * new one towards the event's amount, cast to int.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SeaBattle
{
    public class Indicator : MonoBehaviour
    {
        [SerializeField] private Image filling;
        [SerializeField] private TextMeshProUGUI textResource;

        [SerializeField] protected int countUnits;
        [SerializeField] protected Resource resource;
        public Resource Resource => resource;

        protected Coroutine coroutineAddResource;
        /// <summary>
        /// Value the bar currently draws; the animation eases it towards the target.
        /// </summary>
        private float shownCountUnits;

        protected virtual void Start()
        {
            SceneSingleton<EventManager>.Instance
                .AddEventListener<ResourceValueEvent>(CurrentResource);
            
            // Replaces the serialized label with the first TextMeshProUGUI on this object or its
            // children.
            textResource = GetComponentInChildren<TextMeshProUGUI>();

            shownCountUnits = countUnits;
            
            UpdateTextResource(countUnits);
        }

        private void CurrentResource(ResourceValueEvent resourceValueEvent)
        {
            if(resourceValueEvent.Target.Resource !=  resource) return;

            if (coroutineAddResource != null)
            {
                StopCoroutine(coroutineAddResource);  
            }
            
            coroutineAddResource = StartCoroutine(CalculateIndicator((int)resourceValueEvent.Target.Amount));
        }

        protected IEnumerator CalculateIndicator(float countResource)
        {
            // Amounts above countUnits or below zero change neither the text nor the bar.
            if (countResource > countUnits || countResource < 0)
                yield break;

            yield return coroutineAddResource;

            // The text jumps to the new value at once; only the bar animates.
            UpdateTextResource(countResource);

            float time = 0;

            while (time < 1)
            {
                time += Time.deltaTime;
                
                // Each frame moves the shown value a growing fraction of the way, and once time
                // reaches 1 it equals the target. With countUnits 100 and target 40, the bar ends
                // at 0.4.
                shownCountUnits = Mathf.Lerp(shownCountUnits, countResource, time);
                filling.fillAmount = Mathf.Lerp(shownCountUnits, countResource, time) / countUnits;
                yield return null;
            }
        }

        private void UpdateTextResource(float countResource)
        {
            textResource.text = countResource.ToString("f0") + " / " + countUnits.ToString("f0");
        }
        
        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?
                .RemoveEventListener<ResourceValueEvent>(CurrentResource);
        }
    }
}
