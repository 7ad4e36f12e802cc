/*
 * Cancels a worker's running tasks when its level object enters a chosen state. Task events that
 * involve this object's worker build a list of tasks it has started, and any later event of
 * another subtype for the same task drops it again. When a state event for this object reports
 * nameState, every listed task is cancelled and an optional particle effect is switched on and
 * played.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class CheckColonistHex : MonoBehaviour
{
    /// <summary>
    /// Picked in the inspector and compared by exact string with the object's current state name.
    /// </summary>
    [SerializeField]
    [Belmera.Game.LevelObject.StatesListSelector]
    private string nameState;
    [SerializeField] private ParticleSystem particleSystem;

    private WorkerComponent _workerComponent;
    /// <summary>
    /// Tasks that include this worker, added on TaskStarted and removed by any later event for
    /// them.
    /// </summary>
    private List<TaskInQueue> _listTaskInQueue;
    private LevelObject _levelObject;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskQueue);
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnCurrenState);
        _levelObject = GetComponent<LevelObject>();
        _workerComponent = GetComponent<WorkerComponent>();
        _listTaskInQueue = new List<TaskInQueue>();
    }

    private void OnCurrenState(LevelObjectEvent levelObjectEvent)
    {
        // Events for every level object arrive here; only this object's own are handled.
        if (levelObjectEvent.Target != _levelObject)
        {
            return;
        }

        if (levelObjectEvent.Target.CurrentStateName == nameState)
        {
            for (int i = 0; i < _listTaskInQueue.Count; i++)
            {
                // The list is not cleared here; entries leave it only through OnTaskQueue.
                SceneSingleton<TaskManager>.Instance.CancelTask(_listTaskInQueue[i]);
            }

            if (particleSystem != null)
            {
                particleSystem.gameObject.SetActive(true);
                particleSystem.Play();
            }
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskQueue);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnCurrenState);
    }

    private void OnTaskQueue(TaskInQueueEvent taskInQueueEvent)
    {
        // Only tasks whose worker set includes this object's worker are tracked.
        if (taskInQueueEvent.Target.Workers.Contains(_workerComponent))
        {
            if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskStarted)
            {
                _listTaskInQueue.Add(taskInQueueEvent.Target);
                return;
            }

            // Any subtype other than TaskStarted removes the task; removing one that was never
            // added has no effect.
            _listTaskInQueue.Remove(taskInQueueEvent.Target);
        }
    }
}
