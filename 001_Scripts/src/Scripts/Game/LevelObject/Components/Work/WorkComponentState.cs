/*
 * Serializable per-state work settings: a base work time scaled by a runtime percent, a
 * worker-count threshold, and one resource list for each worker slot. WorkComponent reads WorkTime
 * on every progress step. When work ends it asks for each worker's resources, scaled by a bonus
 * modifier.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work
{
    [Serializable]
    public class WorkComponentState : BaseComponentState<WorkStateType>
    {
        /// <summary>
        /// Not serialized, so it starts at 1 and keeps any runtime value set through Percent on
        /// this state object.
        /// </summary>
        private float _percent = 1;
        [SerializeField] private float _workTime;

        [SerializeField] private List<ResourcesForWorker> _resourceValuesForWorkers;

        [SerializeField] private int _workersCount;
        /// <summary>
        /// Filled on the first call to GetAllResourcesForWorkers and never rebuilt afterwards.
        /// </summary>
        private HashSet<ResourceValue> _allResourcesForWorkers;

        [Serializable]
        private class ResourcesForWorker
        {
            [SerializeField] private List<ResourceValue> _resourceValues;

            public List<ResourceValue> ResourceValues => _resourceValues;
        }

        public float Percent
        {
            set => _percent = value;
        }

        public float WorkTime => GetPercentWorkTime(_percent);
        public int WorkersCount => _workersCount;

        public bool HasResourcesForWorkers()
        {
            return _resourceValuesForWorkers != null && _resourceValuesForWorkers.Count > 0;
        }

        private float GetPercentWorkTime(float percent)
        {
            return _workTime * percent;
        }

        /// <summary>
        /// Returns null for an index past the end of the list. With a modifier of 1 it returns the
        /// stored list itself; otherwise it returns new ResourceValue copies with Amount scaled,
        /// for example Amount 4 × 1.5 gives 6.
        /// </summary>
        public IEnumerable<ResourceValue> GetResourcesForWorker(int workerIndex, float resourceCountModifier)
        {
            if (_resourceValuesForWorkers.Count <= workerIndex)
                return null;
            if (Math.Abs(resourceCountModifier - 1) < float.Epsilon)
                return _resourceValuesForWorkers[workerIndex].ResourceValues;
            var modifiedResources = new List<ResourceValue>();
            foreach (var resourceValue in _resourceValuesForWorkers[workerIndex].ResourceValues)
            {
                ResourceValue resourceValueCopy = new ResourceValue();
                resourceValueCopy.Resource = resourceValue.Resource;
                resourceValueCopy.Amount = resourceValue.Amount * resourceCountModifier;
                modifiedResources.Add(resourceValueCopy);
            }

            return modifiedResources;
        }

        /// <summary>
        /// Merges every slot's values into one HashSet, so equal ResourceValues appear once; later
        /// edits to the slot lists do not change the cached result.
        /// </summary>
        public IEnumerable<ResourceValue> GetAllResourcesForWorkers()
        {
            if (_allResourcesForWorkers != null)
                return _allResourcesForWorkers;
            _allResourcesForWorkers = new HashSet<ResourceValue>();
            foreach (var resourcesForWorker in _resourceValuesForWorkers)
            {
                _allResourcesForWorkers.UnionWith(resourcesForWorker.ResourceValues);
            }

            return _allResourcesForWorkers;
        }
    }
}
