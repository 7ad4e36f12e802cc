/*
 * Applies a resource value to the level over and over while the WorkComponent on the same object
 * is working. Start subscribes to WorkComponentEvent through the scene EventManager and caches
 * that component. A WorkStart event for it starts a coroutine that applies resourceValue every
 * timeToResource seconds. WorkComplete stops the coroutine, and OnDestroy removes the listener.
 */
using System.Collections;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Utils.Singleton;
using Belmera.Game.Level;
using Belmera.Common.Events;
using Belmera.Game.Resources;
using UnityEngine;

public class ResourceToWork : MonoBehaviour
{
    [SerializeField]
    private ResourceValue resourceValue;
    
    [SerializeField] 
    private float timeToResource = 5f;

    private WorkComponent _workComponent;

    private Coroutine _checkTime;

    public ResourceValue ResourceValue => resourceValue;
    
    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(WorkTriggerEvent);
        _workComponent = GetComponent<WorkComponent>();
    }

    private void WorkTriggerEvent(WorkComponentEvent workerComponentEvent)
    {
        // Every WorkComponentEvent in the scene reaches this handler, so events aimed at other
        // components are filtered out here.
        if (workerComponentEvent.Target != _workComponent)
        {
            return;
        }
        if (workerComponentEvent.EventSubtype == WorkComponentEventType.WorkStart)
        {
            _checkTime = StartCoroutine(TimeCheckToResource());
        }

        if (workerComponentEvent.EventSubtype == WorkComponentEventType.WorkComplete)
        {
            StopCoroutine(_checkTime);
        }
    }

    private IEnumerator TimeCheckToResource()
    {
        while (true)
        {
            // The wait comes before each application, so with the default of 5 seconds the value
            // is applied at 5, 10, 15 seconds and so on, and never at the moment work starts.
            yield return new WaitForSeconds(timeToResource);
            SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceValue, false);
        }
    }

    private void OnDestroy()
    {
        // The null-conditional skips removal when no EventManager instance is left, for example
        // while the scene is being torn down.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(WorkTriggerEvent);
    }
}
