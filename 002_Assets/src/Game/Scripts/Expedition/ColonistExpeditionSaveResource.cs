/*
 * Holds resource fly effects back until a run completes. Callers pass pairs of FlyResource and
 * Resource to AddFlyResource. When the handler created from triggerCompleteRun reports through a
 * TriggerHandlerEvent, each stored pair is spawned at this object's transform. The list is then
 * emptied and the handler restarted for the next run.
 */
using System.Collections.Generic;
using UnityEngine;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;


namespace Expedition
{
    public class ColonistExpeditionSaveResource : MonoBehaviour
    {
        [SerializeField]
        private BaseTrigger triggerCompleteRun;

        [SerializeField]
        private List<SaveFlyResource> listSaveFlyResource;

        private ITriggerHandler _handlerRunComplete;

        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);

            // The handler is kept so OnTriggerHandlerEvent can tell this trigger's events apart
            // from those of other triggers.
            _handlerRunComplete = triggerCompleteRun.GetHandler();
            _handlerRunComplete.Start();
        }

        public void AddFlyResource(FlyResource flyResource, Resource resource)
        {
            listSaveFlyResource.Add(new SaveFlyResource(flyResource, resource));
        }

        private void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (triggerHandlerEvent.Target == _handlerRunComplete)
            {
                for (int i = 0; i < listSaveFlyResource.Count; i++)
                {
                    listSaveFlyResource[i].CreateFlyResource(transform);
                }

                // Clearing before the restart means each added pair is spawned on one completion
                // only.
                listSaveFlyResource.Clear();
                _handlerRunComplete.Start();
            }
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
        }
    }

    /// <summary>
    /// Serializable so the pending list is stored with the component and shown in the inspector.
    /// </summary>
    [System.Serializable]
    public class SaveFlyResource
    {
        [SerializeField]
        private FlyResource flyResource;

        [SerializeField]
        private Resource resource;

        public SaveFlyResource(FlyResource flyResource, Resource resource)
        {
            this.flyResource = flyResource;
            this.resource = resource;
        }

        public void CreateFlyResource(Transform pointCreate)
        {
            flyResource.CreateCoinsResourceIndicator(resource, pointCreate);
        }
    }
}
