/*
 * Trigger handler bound to one worker. Besides the event counting in its base class, on Start it
 * waits until the end of the frame and then asks its trigger to judge a null event. A worker
 * already in the watched state therefore counts once without a new event. The check coroutine runs
 * on the target level object and is stopped by Stop.
 */
using System.Collections;
using Belmera.Common.Triggers;
using Belmera.Common.Events;
using Belmera.Game.Level;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Worker
{
    public class WorkerComponentTriggerHandler : TriggerWithLevelObjectHandler<WorkerComponentEvent,
        WorkerComponentEventType,
        WorkerComponent>
    {
        private Coroutine _checkCoroutine;

        /// <summary>
        /// Set only by the level-object constructor; it stays null otherwise, and then the trigger
        /// rejects the null-event check.
        /// </summary>
        public WorkerComponent Target { get; }

        public WorkerComponentTriggerHandler(int neededCount, WorkerComponentEventType eventType,
            Trigger<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> trigger) : base(neededCount,
            eventType, trigger)
        {
        }

        public WorkerComponentTriggerHandler(int neededCount, WorkerComponentEventType eventType,
            Trigger<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> trigger,
            LevelObject targetLevelObject) : base(neededCount, eventType, trigger, targetLevelObject)
        {
            TargetLevelObject = targetLevelObject;
            // GetComponent gives null when the object has no WorkerComponent, which also makes the
            // null-event check fail.
            Target = targetLevelObject.GetComponent<WorkerComponent>();
        }

        public override void Start()
        {
            base.Start();
            // Without a level object there is nothing to run the coroutine on, so the state check
            // is skipped.
            if (TargetLevelObject != null)
            {
                _checkCoroutine = TargetLevelObject.StartCoroutine(DelayedCheck());
            }
        }

        public override void Stop()
        {
            base.Stop();
            if (_checkCoroutine != null && TargetLevelObject != null)
            {
                TargetLevelObject.StopCoroutine(_checkCoroutine);
            }
        }

        private IEnumerator DelayedCheck()
        {
            // The check runs at the end of the current frame rather than inside Start, and raises
            // the count at most once per Start.
            yield return new WaitForEndOfFrame();
            if (Trigger.EventFitsConditions(null, this))
            {
                IncreaseCount();
            }
        }
    }
}
