/*
 * Runs a TaskAvailableTrigger as a one-shot handler. Start subscribes to resource, level object
 * and nav graph events and checks at once. Each relevant event repeats the check, and the first
 * success marks the handler complete and dispatches TriggerHandlerComplete; Stop removes the
 * listeners.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.SceneManagement;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    public class TaskAvailableTriggerHandler : ITriggerHandler
    {
        private TaskAvailableTrigger _taskAvailableTrigger;
        /// <summary>
        /// Scratch list handed to CheckTaskAvailability by ref so every check reuses it.
        /// </summary>
        private List<LevelObject.LevelObject> _levelObjects;

        public int NeededCount => 1;

        /// <summary>
        /// Progress stays at 0 of 1; completion shows only through IsComplete and the dispatched
        /// event.
        /// </summary>
        public int CurrentCount => 0;

        public bool IsComplete { get; private set; }

        public TaskAvailableTriggerHandler(TaskAvailableTrigger taskAvailableTrigger)
        {
            _taskAvailableTrigger = taskAvailableTrigger;
            _levelObjects = new List<LevelObject.LevelObject>();
        }

        public void Start()
        {
            // Resetting here lets a stopped handler start again and fire anew.
            IsComplete = false;
            EventManager.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance.AddEventListener<NavGraphEvent>(OnNavGraphEvent);
            CheckTrigger();
        }

        public void Stop()
        {
            // Null-conditional calls tolerate a missing event manager instance.
            EventManager.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance?.RemoveEventListener<NavGraphEvent>(OnNavGraphEvent);
        }

        private void OnResourceValueEvent(ResourceValueEvent resourceValueEvent)
        {
            CheckTrigger();
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Only state changes matter, since the trigger reads the tasks of each object's
            // current state.
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged)
            {
                return;
            }

            CheckTrigger();
        }

        private void OnNavGraphEvent(NavGraphEvent navGraphEvent)
        {
            CheckTrigger();
        }

        private void CheckTrigger()
        {
            // Skipped with no level, during a scene switch, before the level starts, or once
            // complete, so the event fires at most once per Start.
            if (Level.Level.Instance == null 
                || SceneSwitcher.IsSwitching 
                || !Level.Level.Instance.Started 
                || IsComplete)
            {
                return;
            }

            if (!_taskAvailableTrigger.CheckTaskAvailability(ref _levelObjects))
                return;

            IsComplete = true;

            EventManager.Instance.DispatchEvent(new TriggerHandlerEvent(TriggerHandlerEventType.TriggerHandlerComplete, this));
        }
    }
}
