/*
 * Defines a task asset: its description key, configured resource costs, follow-up task and how its
 * target is chosen. GetCurrentCosts scales the configured costs by the active cost-reduction
 * bonuses and adds extra costs from the target object. IsTaskAvailable then checks those costs
 * against current resource stocks.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Localization;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [CreateAssetMenu(menuName = "Belmera/Task/New Task", fileName = "Task")]
    public class Task : ScriptableObject
    {
        [SerializeField]
        [LocalizationKey]
        private string _taskDescription;

        [SerializeField]
        private List<TaskCost> _taskCostsNew;
        
        [SerializeField]
        private Task _nextTask;

        [SerializeField]
        private TaskTargetType _targetType;

        /// <summary>
        /// These target fields are serialized but hidden from the default inspector; TaskManager
        /// reads TargetTags only for the LevelObjectWithTags type.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private TagCollection _targetTags;

        [SerializeField]
        [HideInInspector]
        private int _targetPrefabId;

        [SerializeField]
        [HideInInspector]
        private int _targetInstanceId;

        /// <summary>
        /// Reused result buffer. Each GetCurrentCosts call clears and refills it, so a sequence
        /// returned earlier changes on the next call.
        /// </summary>
        private List<TaskCost> _currentTaskCosts;

        public TaskTargetType TargetType => _targetType;

        public ITagCollection TargetTags => _targetTags;

        public int TargetInstanceId => _targetInstanceId;

        public int TargetPrefabId => _targetPrefabId;

        public string TaskDescription => _taskDescription;

        public Task NextTask => _nextTask;

        /// <summary>
        /// Returns the configured list itself, unscaled and without target extras.
        /// </summary>
        public List<TaskCost> CurrentTaskCosts => _taskCostsNew;

        public IEnumerable<TaskCost> GetCurrentCosts(LevelObject.LevelObject targetLevelObject)
        {
            if (_currentTaskCosts == null)
            {
                _currentTaskCosts = new List<TaskCost>();
            }

            // Product of the modifiers of every bonus that affects this task, starting at 1 so no
            // bonus means no change. Example: 0.8 and 0.5 give 0.4, and a cost of 10 becomes 4.
            float multipliedModifiers = Level.Level.Instance.GetBonuses<TaskCostReduceBonus>()
                .Where(costReduceBonus => costReduceBonus.IsTaskAffected(this))
                .Aggregate(1f, (current, costReduceBonus) => (current * costReduceBonus.CostModifier));

            _currentTaskCosts.Clear();

            foreach (TaskCost cost in _taskCostsNew)
            {
                _currentTaskCosts.Add(new TaskCost(cost, multipliedModifiers));
            }

            // Extra costs from the target object get the same bonus scaling; GetComponent yields
            // null when the object has none.
            TaskCostModifierComponent taskCostModifierComponent = targetLevelObject.GetComponent<TaskCostModifierComponent>();
            if (taskCostModifierComponent == null)
            {
                return (_currentTaskCosts);
            }

            foreach (TaskCost modifierTaskCost in taskCostModifierComponent.AdditionalTaskCosts)
            {
                _currentTaskCosts.Add(new TaskCost(modifierTaskCost, multipliedModifiers));
            }

            return (_currentTaskCosts);
        }

        public bool IsTaskAvailable(LevelObject.LevelObject targetLevelObject)
        {
            // A task with no costs counts as available.
            return GetCurrentCosts(targetLevelObject).All(cost => cost.IsAvailable());
        }

        public Resource[] GetResourceTask()
        {
            // Null rather than an empty array when no costs are set; otherwise one unscaled
            // resource per configured cost, in order.
            if (_taskCostsNew.Count == 0)
            {
                return null;
            }

            var tasksResource = new Resource[_taskCostsNew.Count];
            for (int i = 0; i < _taskCostsNew.Count; i++)
            {
                tasksResource[i] = _taskCostsNew[i].Resource;
            }

            return tasksResource;
        }
    }
}
