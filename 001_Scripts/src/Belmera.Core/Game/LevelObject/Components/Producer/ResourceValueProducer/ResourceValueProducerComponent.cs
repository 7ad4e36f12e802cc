/*
 * On each completed cycle, hands a state-defined list of resource values to the level and
 * announces Start, Stop, Filling and Produced through EventManager. Its speed modifier is the
 * product of every ResourceValueProducerSpeedBonus in the level that affects this level object.
 * That product is recomputed on activation and whenever a BonusEvent for such a bonus arrives.
 * Other code can read the cycle time, scale it by a percent, pause and resume production, and look
 * up the resources of a named state.
 */
using System.Collections.Generic;
using Belmera.Common;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    [DisallowMultipleComponent]
    public class
        ResourceValueProducerComponent : BaseProducerComponent<ResourceValueProducerComponentState>
    {
        /// <summary>
        /// Null when there is no current state.
        /// </summary>
        public List<ResourceValue> ResourceValues => CurrentState?.ResourceValues;

        public float GetTimeProducer()
        {
            if (CurrentState == null) return 0;
            return CurrentState.Time;
        }

        public void SetPercentWorkSpeed(float percent)
        {
            if (CurrentState == null) return;
            // Only the current state's percent changes. Because Time is read on every coroutine
            // step, the new duration applies from the next step.
            CurrentState.Percent = percent;
        }

        /// <summary>
        /// This is declared without override, so it hides the base method: a call through a
        /// BaseProducerComponent reference runs only the base version and dispatches no Start
        /// event.
        /// </summary>
        public void StartToContinue()
        {
            base.StartToContinue();
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(ResourceValueProducerComponentEventType.Start, this));
        }

        /// <summary>
        /// Stops the coroutine but keeps the progress, so StartToContinue can resume the same
        /// cycle.
        /// </summary>
        public void StopProducer()
        {
            base.StopProducing();
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(
                ResourceValueProducerComponentEventType.Stop, this));
        }

        public List<ResourceValue> GetResourcesForState(string nameState)
        {
            // Returns the first state that reports being affected by the given state name, or null
            // if none does.
            foreach (var item in ComponentStates)
            {
                if (item.IsLevelObjectStateAffected(nameState))
                {
                    return item.ResourceValues;
                }
            }

            return null;
        }

        protected override void ActivateCurrentState()
        {
            // The base call may only defer production, but the bonus listener and speed refresh
            // are set up in either case.
            base.ActivateCurrentState();
            
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            RefreshResultSpeedBonus();
        }

        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();
            
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }
        
        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is ResourceValueProducerSpeedBonus)) return;
            var producerSpeedBonus = (ResourceValueProducerSpeedBonus) bonusEvent.Target;
            if (producerSpeedBonus == null || !producerSpeedBonus.IsLevelObjectAffected(LevelObject)) return;
            RefreshResultSpeedBonus();
        }

        protected override void RefreshResultSpeedBonus()
        {
            // Example: two affecting bonuses of 1.5 and 2 give 3; with no Level the modifier stays
            // 1.
            SpeedModifier = 1f;
            
            if (SceneSingleton<Level.Level>.Instance == null) return;

            foreach (var bonus in SceneSingleton<Level.Level>.Instance.GetBonuses<ResourceValueProducerSpeedBonus>())
            {
                if (!bonus.IsLevelObjectAffected(LevelObject)) continue;
                SpeedModifier *= bonus.SpeedModifier;
            }
            
            // The base method writes the resulting modifier to the animator speed parameter.
            base.RefreshResultSpeedBonus();
        }

        protected override void DispatchUpdateEvent()
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(
                ResourceValueProducerComponentEventType.Filling, this));
        }

        protected override void StartProducing()
        {
            base.StartProducing();
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(
                ResourceValueProducerComponentEventType.Start, this));
        }

        protected override void Produce()
        {
            // Each resource value of the current state goes to the level before the Produced event
            // is dispatched.
            foreach (var resource in CurrentState.ResourceValues)
            {
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(resource, false);
            }

            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(
                ResourceValueProducerComponentEventType.Produced, this));
        }
    }
}
