/*
 * Turns a click on its parent LevelObject into a task order or a cancel. On each level mouse event
 * it asks the ContextMenu singleton to check the click and the path. It then either cancels the
 * object's current order or queues its first available task with the TaskManager, recording the
 * object in the ContextMenu's ordered list. Clicks are ignored before the level starts and while
 * the totem flag is set.
 */
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Json;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.ResourceValueWorker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Debug;
using Belmera.Utils.Singleton;
using Totems;
using UnityEngine;

namespace ContextMenu
{
    public class ContextMenuObject : MonoBehaviour
    {   
        [SerializeField]
        private AudioData audioDataNoResources;
        [SerializeField]
        private AudioData audioDataCancelTask;

        /// <summary>
        /// When true, a missing path does not stop the order; the value is passed to
        /// ContextMenu.IsCheckPath.
        /// </summary>
        [SerializeField]
        private bool isBlocked;
        /// <summary>
        /// Orders are placed only when the current state has fewer tasks than this.
        /// </summary>
        [SerializeField]
        private int countTask;

        /// <summary>
        /// Set by Impact while a totem covers this object; while true, every click is ignored.
        /// </summary>
        private bool _isTotemDarkness;

        public bool IsTotemDarkness
        {
            set => _isTotemDarkness = value;
            get => _isTotemDarkness;
        }

        private LevelObject _levelObject;

        private void Start()
        {
            _levelObject = GetComponentInParent<LevelObject>();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
        }

        private void OnLevelMouseEventHandler(LevelMouseEvent levelMouseEvent)
        {
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started || _isTotemDarkness)
            {
                return;
            }

            var contextMenu = SceneSingleton<ContextMenu>.Instance;

            // This call also sets ContextMenu.BaseLevelObject, so the comparison below sees the
            // object just clicked. Every ContextMenuObject receives the same event, and only the
            // one whose parent was hit goes on.
            if (!contextMenu.IsDownToWorkers(levelMouseEvent))
            {
                return;
            }

            if (contextMenu.BaseLevelObject != _levelObject)
            {
                return;
            }

            // Goes on when a path exists, or when none exists while the no-path list is still
            // within its limit. IsCalculateTaskNotPath runs only when the path check fails, after
            // IsCheckPath may have added this object to the list.
            if (!contextMenu.IsCheckPath(isBlocked) && !contextMenu.IsCalculateTaskNotPath(_levelObject))
            {
                return;
            }

            var listLevelObject = contextMenu.GetListLevelObject();

            // A second click on an already ordered object cancels the base work component's
            // current task and removes the object from both ContextMenu lists.
            if (listLevelObject.Contains(_levelObject))
            {
                SceneSingleton<TaskManager>.Instance.CancelTask(contextMenu.BaseWorkComponent.CurrentTask);
                listLevelObject.Remove(_levelObject);
                SceneSingleton<ContextMenu>.Instance.GetListLevelObjectNotPath().Remove(_levelObject);

                if (audioDataCancelTask != null)
                {
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, audioDataCancelTask);
                }
            }
            else if (_levelObject.CurrentState.Tasks.Count < countTask)
            {
                // Queues the first available task and stops. If none is available, the last pass
                // plays the no-resources sound and shows a tooltip naming the last task; with no
                // tasks nothing happens. Example: with three unavailable tasks, i=0 and i=1
                // continue and i=2 gives the feedback.
                for (int i = 0; i < _levelObject.CurrentState.Tasks.Count; i++)
                {
                    if (_levelObject.CurrentState.Tasks[i].IsTaskAvailable(_levelObject))
                    {
                        SceneSingleton<TaskManager>.Instance.AddTask(_levelObject, _levelObject.CurrentState.Tasks[i]);
                        listLevelObject.Add(_levelObject);
                        return;
                    }

                    if (i < _levelObject.CurrentState.Tasks.Count - 1) continue;

                    if (audioDataNoResources != null)
                    {
                        SceneSingleton<AudioManager>.Instance.PlaySound(null, audioDataNoResources);
                    }

                    SceneSingleton<Level.Tooltip>.Instance.NotResourceToolTip(_levelObject, _levelObject.CurrentState.Tasks[i]);
                }
            }
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
        }
    }
}
