/*
 * A resource and an amount, set in the inspector or copied from another cost, optionally scaled by
 * a modifier.
 */
using System;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [Serializable]
    public class TaskCost
    {
        [SerializeField]
        private Resource _resource;

        [SerializeField]
        private int _resourceCount;

        public Resource Resource => _resource;

        public int ResourceCount => _resourceCount;

        public TaskCost(TaskCost taskCost)
        {
            _resource = taskCost._resource;
            _resourceCount = taskCost._resourceCount;
        }

        public TaskCost(TaskCost taskCost, float costModifier)
        {
            _resource = taskCost._resource;
            // Mathf.RoundToInt sends halves to the even integer: 5 × 0.5 gives 2, while 7 × 0.5
            // gives 4.
            _resourceCount = Mathf.RoundToInt(taskCost._resourceCount * costModifier);
        }

        public bool IsAvailable()
        {
            // Affordable when the level holds at least this many.
            return _resourceCount <= Level.Level.Instance.GetResourceCount(_resource);
        }
    }
}
