/*
 * Makes a level condition that can be undone after it completes. Completing starts a second,
 * cancel trigger. If the condition is still complete when that trigger reaches its needed count,
 * it goes back to incomplete, restarts its main trigger and dispatches CancelComplete. Trigger
 * update events are only forwarded as condition Update events.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Level
{
    [System.Serializable]
    public class CancelableLevelCondition : LevelCondition
    {
        #region Inspector Fields

        [SerializeField]
        private BaseTrigger _cancelTrigger;

        #endregion
        
        #region Fields

        private ITriggerHandler _cancelTriggerHandler;

        #endregion
        
        #region Properties

        /// <summary>
        /// Progress shows only the main trigger's count; the cancel trigger's count never appears
        /// here.
        /// </summary>
        public override int CurrentCount => _triggerHandler.CurrentCount;

        #endregion

        #region Interface implementation

        public override void StartListen()
        {
            base.StartListen();
            IsComplete = false;
            // The cancel handler is fetched once and kept across restarts. It only starts running
            // when CheckComplete completes the condition.
            if (_cancelTriggerHandler != null || _cancelTrigger==null) return;
            _cancelTriggerHandler = _cancelTrigger.GetHandler();
        }

        public override void StopListen()
        {
            base.StopListen();
            IsComplete = false;
            if (_cancelTriggerHandler == null) return;
            _cancelTriggerHandler.Stop();
            _cancelTriggerHandler = null;
        }

        #endregion

        #region Methods

        protected override void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            // Trigger events are broadcast, so events from handlers other than these two are
            // ignored.
            if (_triggerHandler != triggerHandlerEvent.Target && _cancelTriggerHandler != triggerHandlerEvent.Target)
                return;
            if (triggerHandlerEvent.EventSubtype == TriggerHandlerEventType.TriggerHandlerUpdate)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Update, this));
                return;
            }

            // A cancel-trigger event cancels only while the condition is complete and the cancel
            // count has reached its need. Otherwise the event falls through to CheckComplete.
            if (triggerHandlerEvent.Target == _cancelTriggerHandler &&
                IsComplete &&
                _cancelTriggerHandler.CurrentCount >= _cancelTriggerHandler.NeededCount)
            {
                IsComplete = false;
                _triggerHandler.Start();
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new LevelConditionEvent(LevelConditionEventType.CancelComplete, this));
            }
            else
            {
                CheckComplete();
            }

            // Whichever handler sent this non-update event is stopped, in both branches.
            triggerHandlerEvent.Target.Stop();
        }

        protected override void CheckComplete()
        {
            // For example, with NeededCount 3, reaching CurrentCount 3 completes the condition
            // once. A further event while complete dispatches nothing again.
            if (CurrentCount < NeededCount || IsComplete) return;
            IsComplete = true;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Complete, this));
            // Without a cancel trigger this is null, and the condition stays complete until
            // StopListen.
            _cancelTriggerHandler?.Start();
        }

        #endregion
    }
}
