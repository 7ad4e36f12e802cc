/*
 * Turns an animator toward the worker who finished a chosen task. When that task's completion
 * event arrives, the direction is fed into the animator's VelocityX and VelocityY parameters.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System.Linq;
using UnityEngine;

public class Magical_Orientation_Animation : MonoBehaviour
{
    [SerializeField] private Task task;
    
    private Animator _animator;
    
    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnCurrentTask);
        _animator = GetComponent<Animator>();
    }

    private void OnCurrentTask(TaskInQueueEvent taskInQueueEvent)
    {
        if(taskInQueueEvent.Target.Task != task) return;
        if (taskInQueueEvent.EventSubtype != TaskManagerEventType.TaskComplete) return;
        
        // Normalised so only direction matters: a worker 3 right and 4 up gives VelocityX 0.6 and
        // VelocityY 0.8.
        Vector3 direction = taskInQueueEvent.Target.Workers.First().transform.position - transform.position;
        direction.Normalize();
        
        _animator.SetFloat("VelocityX", direction.x);
        _animator.SetFloat("VelocityY", direction.y);
    }
    
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnCurrentTask);
    }
}
