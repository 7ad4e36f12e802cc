/*
 * Sets the darkness flag on Impacts in range while the parent LevelObject is Idle, so their
 * ContextMenuObject ignores clicks. Leaving range or any non-Idle state clears the flag again.
 * Only Impacts listing TotemDarkness respond.
 */
using Belmera.Common.Events;
using Belmera.Common.Json;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Debug;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Totems
{
    public class TotemDarkness : BaseTotem
    {
        private LevelObject _levelObject;

        protected override void Start()
        {
            base.Start();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnCurrentLevelObject);
            _levelObject = GetComponentInParent<LevelObject>();
        }

        /// <summary>
        /// Reacts only to events for its own parent. Until the first event the scan runs, because
        /// BaseTotem starts unstopped.
        /// </summary>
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

        protected override void OnImpact(Impact impact)
        {
            impact.DarknessTotem(true);
        }

        /// <summary>
        /// Called for each Impact that leaves range, and for all tracked ones when StopImpact runs.
        /// </summary>
        protected override void OnInaction(Impact impact)
        {
            impact.DarknessTotem(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnCurrentLevelObject);
        }
    }
}
