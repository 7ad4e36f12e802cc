/*
 * While the parent LevelObject is Idle, applies slowing values to the movement, work and producer
 * speeds of Impacts in range that list TotemDeceleration. It sets all three back to 1 when an
 * Impact leaves or the totem stops.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Debug;
using Belmera.Utils.Singleton;

namespace Totems
{
    public class TotemDeceleration : BaseTotem
    {
        private LevelObject _levelObject;

        protected override void Start()
        {
            base.Start();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnCurrentLevelObject);
            _levelObject = GetComponentInParent<LevelObject>();
        }

        private void OnCurrentLevelObject(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target != _levelObject)
            {
                return;
            }

            if (levelObjectEvent.Target.CurrentStateName != "Idle")
            {
                StopImpact();
                return;
            }

            StartImpact();
        }

        /// <summary>
        /// Runs on every scan, so the same values are set again every quarter second. Movement gets
        /// 0.1 and work and production get 4, passed unchanged to the components.
        /// </summary>
        protected override void OnImpact(Impact impact)
        {
            impact.MovementSpeed(0.1f);
            impact.WorkSpeed(4f);
            impact.ProducerValueSpeed(4f);
        }

        /// <summary>
        /// Passing 1 to all three setters is the value used to end the effect.
        /// </summary>
        protected override void OnInaction(Impact impact)
        {
            impact.MovementSpeed(1f);
            impact.WorkSpeed(1f);
            impact.ProducerValueSpeed(1f);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnCurrentLevelObject);
        }
    }
}
