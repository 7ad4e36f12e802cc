/*
 * Start/stop toggle for a producer building. Each click flips the running flag, reports it through
 * onStartProducer and swaps the sprite; if a task is set, switching to running also queues it for
 * the parent LevelObject. Stopping saves the object's state name and sets it to Stop. The saved
 * name is put back when the TaskManager reports this task from this object as started.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class StartStopProducer : MonoBehaviour
{
    public System.Action<bool> onStartProducer;

    [SerializeField] private Task task;
    [SerializeField] private string saveNameState = string.Empty; 
    [SerializeField] private Sprite spriteStart;
    [SerializeField] private Sprite spriteStop;

    private bool _isStopStart;
    private Button _butStartStop;
    private Belmera.Game.LevelObject.LevelObject _levelObject;


    private void Awake()
    {
        SceneSingleton<EventManager>
            .Instance
            .AddEventListener<TaskInQueueEvent>(OntaskQueue);

        _levelObject = GetComponentInParent<Belmera.Game.LevelObject.LevelObject>();
        _butStartStop = GetComponent<Button>();
        // Listener order matters: the toggle runs before AddTask, so AddTask sees the new flag and
        // queues only on the click that starts the producer.
        _butStartStop.onClick.AddListener(OnStopStartProducer);
        if (task != null)
        {
            _butStartStop.onClick.AddListener(AddTask);
        }
    }

    private void OntaskQueue(TaskInQueueEvent taskInQueueEvent)
    {
        if (taskInQueueEvent.Target.Task != task || taskInQueueEvent.Target.Initiator != _levelObject)
        {
            return;
        }

        if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskStarted)
        {
            _levelObject.CurrentStateName = saveNameState;
        }
    }

    public void StartProducer()
    {
        // Sets the look and flag without firing onStartProducer, so callers can sync the button
        // from outside.
        _butStartStop.image.sprite = spriteStop;
        _isStopStart = true;
    }

    public void StopProducer()
    {
        _butStartStop.image.sprite = spriteStart;
        _isStopStart = false;

        saveNameState = _levelObject.CurrentStateName;
        _levelObject.CurrentStateName = "Stop";
    }
    private void AddTask()
    {
        if (_isStopStart) SceneSingleton<TaskManager>.Instance.AddTask(_levelObject, task);
    }

    private void OnStopStartProducer()
    {
        _isStopStart = !_isStopStart;
        onStartProducer?.Invoke(_isStopStart);

        if (!_isStopStart)
        {
            StopProducer();
        }
        else StartProducer();
    }

    private void OnDestroy()
    {
        // The null-conditional call skips removal when the EventManager instance is already gone.
        SceneSingleton<EventManager>
            .Instance
            ?.RemoveEventListener<TaskInQueueEvent>(OntaskQueue);
    }
}
