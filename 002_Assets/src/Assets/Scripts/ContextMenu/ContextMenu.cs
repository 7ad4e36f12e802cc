/*
 * Keeps the shared state for click-driven task orders: the base navigation point found by tag, the
 * last clicked object with its work component, the list of objects that have an order, and the
 * list of objects found without a path. A clicked ContextMenuObject calls IsDownToWorkers first,
 * which fills the base fields, and then IsCheckPath and IsCalculateTaskNotPath read those fields,
 * so the calls must run in that order. When the task manager reports a completed task, its
 * initiator is dropped from both lists.
 */
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Json;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Debug;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace ContextMenu
{
    public class ContextMenu : SceneSingleton<ContextMenu>
    {
        [SerializeField]
        private AudioData audioDataNotPath;
        [SerializeField]
        private string baseTag = string.Empty;
        /// <summary>
        /// Limit for the no-path list; IsCalculateTaskNotPath refuses once the list holds more than
        /// this many objects.
        /// </summary>
        [SerializeField]
        private int countTaskNotPath = 5;

        [SerializeField]
        private List<LevelObject> listLevelObject;
        [SerializeField]
        private List<LevelObject> listLevelObjectNotPath;

        private NavGraphPoint _basePoint;
        private LevelObject baseLevelObject;
        private WorkComponent baseWorkComponent;

        public NavGraphPoint BasePoint => _basePoint;
        public LevelObject BaseLevelObject => baseLevelObject;
        public WorkComponent BaseWorkComponent => baseWorkComponent;

        /// <summary>
        /// Looks up the base point by baseTag, so a GameObject with that tag and a NavGraphPoint
        /// must exist when this runs. The level's Paused setter runs twice, and the level ends
        /// unpaused.
        /// </summary>
        protected override void Init()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskQueue);

            _basePoint = GameObject.FindGameObjectWithTag(baseTag).GetComponent<NavGraphPoint>();

            var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;

            if (level != null)
            {
                level.Paused = true;
                level.Paused = false;
            }
        }

        public List<LevelObject> GetListLevelObject()
        {
            return listLevelObject;
        }

        public List<LevelObject> GetListLevelObjectNotPath()
        {
            return listLevelObjectNotPath;
        }

        /// <summary>
        /// Passes only a mouse-down on a LevelObject that has a WorkComponent with no work started.
        /// On success baseLevelObject and baseWorkComponent hold that object for the later checks;
        /// on failure the fields may already have been overwritten.
        /// </summary>
        public bool IsDownToWorkers(LevelMouseEvent levelMouseEvent = null)
        {
            if (levelMouseEvent.EventSubtype != LevelMouseEventType.MouseDown)
            {
                return false;
            }

            baseLevelObject = levelMouseEvent.Target as LevelObject;

            if (baseLevelObject == null)
            {
                return false;
            }

            baseWorkComponent = baseLevelObject.GetComponent<WorkComponent>();

            if (baseWorkComponent == null || baseWorkComponent.WorkStarted)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the fields set by IsDownToWorkers, and an object already in the no-path list fails
        /// at once. When no free waypoint is reachable over the base point's edges, an unblocked
        /// object is added to the no-path list and fails, while a blocked one passes.
        /// </summary>
        public bool IsCheckPath(bool isBlocked = false)
        {
            if (listLevelObjectNotPath.Contains(baseLevelObject))
            {
                return false;
            }

            if (baseWorkComponent.GetNearestFreeWaypointWithDistance(_basePoint.AffectedEdges).Item1 == null)
            {
                if (!isBlocked)
                {
                    listLevelObjectNotPath.Add(baseLevelObject);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the same waypoint test for a given work component, with no list update, and returns
        /// false for a null component.
        /// </summary>
        public bool IsCheckPath(bool isBlocked = false, WorkComponent workComponent = null)
        {
            if (workComponent == null)
            {
                return false;
            }

            if (workComponent.GetNearestFreeWaypointWithDistance(_basePoint.AffectedEdges).Item1 == null)
            {
                if (!isBlocked)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Example with countTaskNotPath 5: while the no-path list holds up to 5 entries it returns
        /// true. With 6 it shows the blocked path from the base point, drops the given object from
        /// the list, shows the no-path tooltip, plays the sound if one is set and returns false.
        /// </summary>
        public bool IsCalculateTaskNotPath(LevelObject levelObject)
        {
            if (listLevelObjectNotPath.Count > countTaskNotPath)
            {
                SceneSingleton<Level.BlockedPathDrawer>.Instance.Show(baseWorkComponent, _basePoint);
                listLevelObjectNotPath.Remove(levelObject);
                SceneSingleton<Level.Tooltip>.Instance.NotPathToolTip(levelObject);

                if (audioDataNotPath != null)
                {
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, audioDataNotPath);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles only completed tasks whose initiator is in the ordered list. That object is
        /// removed from both lists, so the next click on it places a new order instead of
        /// cancelling.
        /// </summary>
        private void OnTaskQueue(TaskInQueueEvent taskInQueueEvent)
        {
            if (taskInQueueEvent.EventSubtype != TaskManagerEventType.TaskComplete)
            {
                return;
            }

            if (!listLevelObject.Contains(taskInQueueEvent.Target.Initiator))
            {
                return;
            }

            listLevelObject.Remove(taskInQueueEvent.Target.Initiator);
            listLevelObjectNotPath.Remove(taskInQueueEvent.Target.Initiator);
        }

        /// <summary>
        /// Skips the removal when no EventManager instance is returned.
        /// </summary>
        protected void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskQueue);
        }
    }
}
