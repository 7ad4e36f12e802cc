/*
 * Trigger asset that fires once some tagged level object could start a given task right now. Its
 * handler calls CheckTaskAvailability whenever resources, object states or the nav graph change.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Task available trigger")]
    public class TaskAvailableTrigger : BaseTrigger
    {
        [SerializeField]
        private TagCollection _targetLevelObjectTags;

        [SerializeField]
        private Task _task;

        [SerializeField]
        private string _baseTag;

        public override ITriggerHandler GetHandler()
        {
            return (new TaskAvailableTriggerHandler(this));
        }

        /// <summary>
        /// Fills the caller's list with the tagged objects, reusing it as a buffer. Returns false
        /// when no object carries the base tag. For each object the conditions run in order: its
        /// current state offers the task, its work component has a free waypoint reachable from the
        /// base point's edges, and then the cost check. Costs are therefore rebuilt only for
        /// objects that pass the first two.
        /// </summary>
        public bool CheckTaskAvailability(ref List<LevelObject.LevelObject> collection)
        {
            var currentLevel = Level.Level.Instance;
            currentLevel.GetLevelObjectsByTags(_targetLevelObjectTags, ref collection);

            var baseGameObject = GameObject.FindGameObjectWithTag(_baseTag);

            if (baseGameObject == null)
                return false;

            var baseGraphPoint = baseGameObject.GetComponent<NavGraphPoint>();

            foreach (LevelObject.LevelObject lo in collection)
            {
                if (lo.CurrentState.Tasks.Contains(_task) && 
                    lo.GetComponent<LevelObject.Components.Work.WorkComponent>().GetNearestFreeWaypointWithDistance(baseGraphPoint.AffectedEdges, false).Item1 != null &&
                    _task.IsTaskAvailable(lo))
                    return true;
            }

            return false;
        }
    }
}
