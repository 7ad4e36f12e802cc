/*
 * Sits on a level object and applies totem effects to its own components. Totems call its methods,
 * and each method acts only if the needed component was found on Start and totemsImpact lists the
 * matching totem kind; otherwise it returns without change. The slowing methods pass their value
 * straight to the runner, work and producer setters, and the ban and darkness methods both set the
 * same flag on the child ContextMenuObject.
 */
using System.Collections.Generic;
using Belmera.Common.Json;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Debug;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Totems
{
    public class Impact : MonoBehaviour
    {
        /// <summary>
        /// Kinds of totem that may affect this object; an empty list makes every method do nothing.
        /// </summary>
        [SerializeField]
        private List<Totems> totemsImpact;

        private LevelObject _levelObject;
        private RunnerComponent _runnerComponent;
        private WorkComponent _workComponent;
        private ResourceValueProducerComponent _resourceValueProducerComponent;
        private ContextMenu.ContextMenuObject _contextMenuObject; 
        private WorkerComponent _workerComponent;

        /// <summary>
        /// Components are looked up once; any that are missing stay null, and the matching method
        /// then does nothing.
        /// </summary>
        private void Start()
        {
            _levelObject = GetComponent<LevelObject>();
            _runnerComponent = GetComponent<RunnerComponent>();
            _workComponent = GetComponent<WorkComponent>();
            _resourceValueProducerComponent = GetComponent<ResourceValueProducerComponent>();
            _contextMenuObject = GetComponentInChildren<ContextMenu.ContextMenuObject>();
            _workerComponent = GetComponent<WorkerComponent>();
        }

        /// <summary>
        /// Gated on TotemDeceleration, like WorkSpeed and ProducerValueSpeed below.
        /// </summary>
        public void MovementSpeed(float reduce)
        {
            if (_runnerComponent == null)
            {
                return;
            }

            if (!totemsImpact.Contains(Totems.TotemDeceleration))
            {
                return;
            }

            _runnerComponent.SetSpeed(reduce);
        }

        public void WorkSpeed(float reduce)
        {
            if (_workComponent == null)
            {
                return;
            }

            if (!totemsImpact.Contains(Totems.TotemDeceleration))
            {
                return;
            }

            _workComponent.SetPercentWorkSpeed(reduce);
        }

        public void ProducerValueSpeed(float reduce)
        {
            if (_resourceValueProducerComponent == null)
            {
                return;
            }

            if (!totemsImpact.Contains(Totems.TotemDeceleration))
            {
                return;
            }

            _resourceValueProducerComponent.SetPercentWorkSpeed(reduce);
        }

        /// <summary>
        /// Sets IsTotemDarkness, the same flag that DarknessTotem sets, so the ContextMenuObject
        /// ignores clicks while the flag is true. Whichever of the two calls runs last decides the
        /// value.
        /// </summary>
        public void BanTask(bool isBan)
        {
            if (_contextMenuObject == null)
            {
                return;
            }

            if (!totemsImpact.Contains(Totems.TotemBan))
            {
                return;
            }

            _contextMenuObject.IsTotemDarkness = isBan;
        }

        public void DarknessTotem(bool isBanTask)
        {
            if (_contextMenuObject == null)
            {
                return;
            }

            if (!totemsImpact.Contains(Totems.TotemDarkness))
            {
                return;
            }

            _contextMenuObject.IsTotemDarkness = isBanTask;
        }

        /// <summary>
        /// Only an object in Run_To_Task or Run_To_Building is switched to Run_To_Base_Fear and has
        /// its worker's task cancelled. Once switched, later scans no longer match and leave it
        /// alone.
        /// </summary>
        public void CancelTaskColonist()
        {
            if (_levelObject == null || !totemsImpact.Contains(Totems.TotemFear))
            {
                return;
            }

            if (_levelObject.CurrentStateName == "Run_To_Task" || _levelObject.CurrentStateName == "Run_To_Building")
            {
                _levelObject.CurrentStateName = "Run_To_Base_Fear";

                if (_workerComponent != null && _workerComponent.CurrentTask != null)
                {
                    SceneSingleton<TaskManager>.Instance.CancelTask(_workerComponent.CurrentTask);
                }
            }
        }
    }
}
