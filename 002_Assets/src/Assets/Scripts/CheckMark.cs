/*
 * Shows a check mark on the parent level object while a listed task started by that object sits in
 * the task queue. The mark turns grey whenever the context menu reports no path for the parent's
 * work component. Start subscribes to task queue events and caches the parent level object and
 * work component, which OnCurrentTask and the CheckColor coroutine then read. A completed listed
 * task also raises a persistent profile counter, capped at countToAchieves.
 */
using System;
using System.Collections;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Profile;
using UnityEngine;
using UnityEngine.UI;

public class CheckMark : MonoBehaviour
{
    [SerializeField]
    private AudioData audioDataAddTask;
    [SerializeField]
    private Image checkMark;
    [SerializeField]
    private Task[] tasksToCheckMark;
    [Header("Achieves Complete Building"), SerializeField]
    private int countToAchieves;
    [SerializeField]
    private Resource resourceAchieves;

    private Belmera.Game.LevelObject.LevelObject _levelObject;
    private WorkComponent _workComponent;
    /// <summary>
    /// Evaluated on each access, so it reads whichever profile is active at that moment.
    /// </summary>
    private PiratesPlayerProfile _profile => SceneSingleton<Belmera.Common.Profiles.ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnCurrentTask);
        _levelObject = GetComponentInParent<Belmera.Game.LevelObject.LevelObject>();
        _workComponent = GetComponentInParent<WorkComponent>();
        StartCoroutine(CheckColor());

    }

    private bool IsDoNeedTask(Task task)
    {
        return tasksToCheckMark.Contains(task);
    }

    private void EnableToDisable(bool isEnableToDisable)
    {
        checkMark.enabled = isEnableToDisable;
    }

    /// <summary>
    /// Runs for the object's lifetime once the level has started. It waits while the mark is hidden
    /// and recomputes the colour every frame while it is shown. Resetting to white first lets a
    /// restored path clear the grey.
    /// </summary>
    private IEnumerator CheckColor()
    {
        if(SceneSingleton<Belmera.Game.Level.Level>.Instance == null)
        {
            yield break;
        }

        yield return new WaitUntil(() => SceneSingleton<Belmera.Game.Level.Level>.Instance.Started);

        while (true)
        {
            yield return new WaitUntil(() => checkMark.enabled);
            checkMark.color = Color.white;
            if(!SceneSingleton<ContextMenu.ContextMenu>.Instance.IsCheckPath(false, _workComponent))
            {
                checkMark.color = Color.gray;
            }
            yield return null;
        }
    }

    private void OnCurrentTask(TaskInQueueEvent taskInQueueEvent)
    {
        // Only events for a listed task whose initiator is this object's parent level object are
        // handled.
        if (!IsDoNeedTask(taskInQueueEvent.Target.Task) || 
            taskInQueueEvent.Target.Initiator != _levelObject)
        {
            return;
        }

        if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskQueued)
        {
            if(audioDataAddTask != null)
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, audioDataAddTask);
            }

            EnableToDisable(true);
        }

        else
        {
            // Any subtype other than TaskQueued hides the mark.
            EnableToDisable(false);

            if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskComplete)
            {
                if(resourceAchieves == null)
                {
                    return;
                }

                // With countToAchieves 3, a stored 2 becomes 3 and a stored 3 stays 3.
                float achievesCount = _profile.GetPersistentResourceCount(resourceAchieves.name);

                if(achievesCount >= countToAchieves)
                {
                    return;
                }

                _profile.SavePersistentResourceCount(resourceAchieves.name, achievesCount + 1f);
            }
        }
    }

    private void OnDestroy()
    {
        // The null-conditional call tolerates the event manager being gone by the time this object
        // is destroyed.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnCurrentTask);
    }
}
