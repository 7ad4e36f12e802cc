/*
 * Runs a timed job on a level object. A task queued for this object becomes CurrentTask. While a
 * state is active, TaskStarted events from that task's workers fill the started set, and the
 * state's StateType decides when enough have arrived. A coroutine then raises WorkProgress toward
 * 1 in steps about 0.1 s apart, feeds the animator and raises WorkComponentEvents. On completion
 * it gives each started worker its resources and completes the task. Deactivating the state
 * completes the task, cancels it, or only stops the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.AnimationBehaviours;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.StatedGameObjects;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using UnityEngine;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using WorkerComponent = Belmera.Game.LevelObject.Components.Worker.WorkerComponent;

namespace Belmera.Game.LevelObject.Components.Work
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(StatedGameObjectsComponent))]
    public class WorkComponent : BaseComponent<WorkComponentState, WorkStateType>
    {
        /// <summary>
        /// Animator float that receives WorkProgress; when empty, no progress is written.
        /// </summary>
        [SerializeField] [AnimatorParameterSelector]
        private string _animatorProgressParameter;

        /// <summary>
        /// Animator float that receives the combined work-speed bonus; when empty, it is skipped.
        /// </summary>
        [SerializeField] [AnimatorParameterSelector]
        private string _animatorSpeedBonusParameter;

        /// <summary>
        /// Optional explicit work points; when empty, the NavGraphPoints under this object are used
        /// instead.
        /// </summary>
        [SerializeField] private NavGraphPoint[] _workPoints;

        /// <summary>
        /// Set true by the coroutine when it begins; cleared by StopWork, by reactivation and by a
        /// newly queued task. CheckWorkCanBeStarted does nothing while it is true.
        /// </summary>
        private bool _workStarted;
        /// <summary>
        /// Workers that reported TaskStarted for the current task during this activation; the set's
        /// enumeration order decides which resource list each worker gets.
        /// </summary>
        private HashSet<WorkerComponent> _workersStarted;
        private Coroutine _workCoroutine;
        /// <summary>
        /// Product of the SpeedModifier of each WorkSpeedBonus that affects this object; it is 1
        /// when there are none or there is no Level.
        /// </summary>
        private float _resultSpeedBonus;
        private Animator _animator;
        /// <summary>
        /// Time.time of the previous step, so each step uses the time that really passed rather
        /// than the nominal 0.1 s wait.
        /// </summary>
        private float _lastStepTime;

        public bool WorkStarted => _workStarted;
        public float WorkProgress { get; private set; } = 0;
        public float WorkTime => CurrentState?.WorkTime ?? 0.0f;
        public TaskManagement.TaskInQueue CurrentTask { get; set; }

        /// <summary>
        /// Falls back to WorkStartsWithoutWorkers when no state is active.
        /// </summary>
        public WorkStateType CurrentStateType => CurrentState?.StateType ?? WorkStateType.WorkStartsWithoutWorkers;
        /// <summary>
        /// Task that was current when work last started; comparing it with CurrentTask tells
        /// whether the running or finished work belongs to the current task. StopWork nulls it.
        /// </summary>
        private TaskManagement.TaskInQueue _workStartedWithTask;

        /// <summary>
        /// Returns the first configured work point, or the first child point when none are
        /// configured; First throws when neither exists.
        /// </summary>
        public NavGraphPoint GetWorkpoint()
        {
            var points = _workPoints;
            if (points == null || points.Length == 0)
            {
                points = GetComponentsInChildren<NavGraphPoint>();
            }

            return points.First();
        }

        public HashSet<WorkerComponent> GetWorkers()
        {
            return _workersStarted;
        }

        /// <summary>
        /// Scales the active state's work time; for example, 0.5 with a 10 s work time gives 5 s.
        /// The running coroutine reads WorkTime on each step, so the change applies right away. It
        /// is ignored when no state is active.
        /// </summary>
        public void SetPercentWorkSpeed(float percent)
        {
            if (CurrentState == null)
            {
                return;
            }

            CurrentState.Percent = percent;
        }

        /// <summary>
        /// Asks the NavGraph for the path length from the given edges to each work point and
        /// returns the nearest point's edges with that length. If no point is nearer than
        /// float.MaxValue, it returns null edges and float.MaxValue.
        /// </summary>
        public Tuple<IReadOnlyDictionary<int, float[]>, float> GetNearestFreeWaypointWithDistance(
            IReadOnlyDictionary<int, float[]> fromEdges, bool allowBlocked = false)
        {
            var minimalDistance = float.MaxValue;
            NavGraphPoint minimalDistanceNavGraphPoint = null;
            var points = _workPoints;
            // Also falls back to the child points when the first configured entry is null.
            if (points == null || points.Length == 0 || points.First() == null)
            {
                points = GetComponentsInChildren<NavGraphPoint>();
            }

            foreach (var workPoint in points)
            {
                var distance =
                    SceneSingleton<Game.NavGraph.NavGraph>.Instance
                        .GetPath(fromEdges, workPoint.AffectedEdges, null, allowBlocked);
                // The strict comparison keeps the earlier point when distances tie.
                if (distance >= minimalDistance) continue;
                minimalDistance = distance;
                minimalDistanceNavGraphPoint = workPoint;
            }

            return new Tuple<IReadOnlyDictionary<int, float[]>, float>(minimalDistanceNavGraphPoint?.AffectedEdges,
                minimalDistance);
        }

        protected override void Awake()
        {
            base.Awake();
            _workersStarted = new HashSet<WorkerComponent>();
            // This listener is registered here and removed only in OnDestroy, so a task queued
            // while no state is active still becomes CurrentTask.
            SceneSingleton<EventManager>.Instance.AddEventListener<
                TaskManagement.TaskInQueueEvent>(OnTaskManagerEvent);
            // The animator is taken from the level object, not from this GameObject.
            _animator = LevelObject.GetComponent<Animator>();
        }

        /// <summary>
        /// Removes the task listener and cancels a task that is still assigned.
        /// </summary>
        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskManagement.TaskInQueueEvent>(
                OnTaskManagerEvent);
            if (CurrentTask != null)
            {
                SceneSingleton<TaskManagement.TaskManager>.Instance?.CancelTask(CurrentTask);
            }
        }

        /// <summary>
        /// Resets progress and the started workers, then may start work at once, as
        /// WorkStartsWithoutWorkers does. The worker and bonus listeners added here are removed in
        /// DeactivateCurrentState.
        /// </summary>
        protected override void ActivateCurrentState()
        {
            WorkProgress = 0;
            UpdateAnimatorProgressParameter();
            _workersStarted.Clear();
            _workStarted = false;
            // Starting work before RefreshResultSpeedBonus causes no harm: the coroutine's first
            // step runs at once with zero elapsed time, so the bonus value does not matter for
            // that step.
            CheckWorkCanBeStarted();
            RefreshResultSpeedBonus();
            SceneSingleton<EventManager>.Instance
                .AddEventListener<WorkerComponentEvent>(OnWorkerEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            // Work running for the current task is completed with the TaskManager and then
            // stopped. If the current task is the one work started with but the flag is down, the
            // task is cancelled instead. In every other case, including no task, work is only
            // stopped.
            if (CurrentTask != null && _workStartedWithTask == CurrentTask && _workStarted)
            {
                SceneSingleton<TaskManagement.TaskManager>.Instance?.CompleteTask(CurrentTask);
                StopWork();
                CurrentTask = null;
            }
            else if (CurrentTask != null && _workStartedWithTask == CurrentTask)
            {
                SceneSingleton<TaskManagement.TaskManager>.Instance?.CancelTask(CurrentTask);
                CurrentTask = null;
            }
            else
            {
                StopWork();
            }

            SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkerComponentEvent>(OnWorkerEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            // Only a WorkSpeedBonus that affects this level object triggers a recount, which
            // rebuilds the bonus from the Level's full list.
            if (!(bonusEvent.Target is WorkSpeedBonus bonus)) return;
            if (bonus == null || !bonus.IsLevelObjectAffected(LevelObject)) return;
            RefreshResultSpeedBonus();
        }

        private void RefreshResultSpeedBonus()
        {
            // Starts at 1 so modifiers multiply; for example, 1.5 and 0.8 give 1.2.
            _resultSpeedBonus = 1;
            // With no Level the bonus stays 1 and the animator parameter is not written.
            if (SceneSingleton<Game.Level.Level>.Instance == null) return;
            var workSpeedBonuses = SceneSingleton<Game.Level.Level>.Instance.GetBonuses<WorkSpeedBonus>();
            foreach (var speedBonus in workSpeedBonuses)
            {
                if (!speedBonus.IsLevelObjectAffected(LevelObject)) continue;
                _resultSpeedBonus *= speedBonus.SpeedModifier;
            }

            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter))
            {
                _animator.SetFloat(
                    AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter),
                    _resultSpeedBonus);
            }
        }

        /// <summary>
        /// Runs on activation and after each worker start. WithoutWorkers starts at once even with
        /// no task; the other modes wait until a task exists.
        /// </summary>
        private void CheckWorkCanBeStarted()
        {
            if (_workStarted) return;
            switch (CurrentState.StateType)
            {
                case WorkStateType.WorkStartsWithOneWorker:
                    if (CurrentTask == null)
                        return;
                    if (_workersStarted.Count > 0)
                        StartWork();

                    break;
                case WorkStateType.WorkStartsWithoutWorkers:
                    StartWork();
                    break;
                case WorkStateType.WorkStartsWithAllWorkers:
                    if (CurrentTask == null)
                        return;
                    // Needs exactly the sum of the task's WorkerCosts and Workers counts; for
                    // example, 1 + 2 needs 3 started workers.
                    if (_workersStarted.Count == CurrentTask.WorkerCosts.Count + CurrentTask.Workers.Count)
                        StartWork();
                    break;
                case WorkStateType.WorkStartsWithSpecificWorkersCount:
                    if (CurrentTask == null)
                        return;
                    // The >= makes the state's WorkersCount a minimum.
                    if (_workersStarted.Count >= CurrentState.WorkersCount)
                        StartWork();
                    break;
                default:
                    // Any other state type throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Speed factor for each step. In WithOneWorker mode it is the started workers'
        /// ResultSpeedBonus summed and divided by the task's expected worker count, so work speeds
        /// up as workers join: two of four workers with bonus 1 give 0.5. It is 0 with no task. The
        /// other modes run at 1.
        /// </summary>
        private float CurrentWorkSpeed()
        {
            switch (CurrentState.StateType)
            {
                case WorkStateType.WorkStartsWithOneWorker:
                    if (CurrentTask == null)
                        return 0;

                    float result = 0;
                    foreach (var workerStarted in _workersStarted)
                    {
                        result += workerStarted.ResultSpeedBonus;
                    }

                    return result / (CurrentTask.WorkerCosts.Count + CurrentTask.Workers.Count);
                case WorkStateType.WorkStartsWithoutWorkers:
                case WorkStateType.WorkStartsWithAllWorkers:
                case WorkStateType.WorkStartsWithSpecificWorkersCount:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The task is recorded before the coroutine starts. Unity runs the coroutine's first step
        /// inside StartCoroutine, so _workStarted is already true and the first WorkProgress event
        /// comes before WorkStart. TaskStarted and WorkStart are sent only when a task exists.
        /// </summary>
        private void StartWork()
        {
            _workStartedWithTask = CurrentTask;
            _workCoroutine = StartCoroutine(PerformWork());
            if (CurrentTask != null)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new TaskManagement.TaskInQueueEvent(TaskManagement.TaskManagerEventType.TaskStarted, CurrentTask));
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new WorkComponentEvent(WorkComponentEventType.WorkStart, this));
            }
        }

        /// <summary>
        /// Sets the animator progress to 0 and halts the coroutine; WorkProgress keeps its value
        /// until the next activation resets it.
        /// </summary>
        public void StopWork()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorProgressParameter))
            {
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter), 0);
            }

            if (_workCoroutine != null)
            {
                StopCoroutine(_workCoroutine);
            }

            _workStarted = false;
            _workStartedWithTask = null;
        }

        private System.Collections.IEnumerator PerformWork()
        {
            // One wait object serves all steps; the real elapsed time is measured separately.
            var wait = new WaitForSeconds(0.1f);
            _lastStepTime = Time.time;
            _workStarted = true;
            while (WorkProgress < 1f)
            {
                var deltaTime = Time.time - _lastStepTime;
                _lastStepTime = Time.time;
                // Each step adds elapsed × max(timeScale, 1) / WorkTime × speed × bonus. For
                // example, 0.1 s elapsed, timeScale 1, WorkTime 10, speed 1 and bonus 1.2 add
                // 0.012, so work finishes in about 8.3 s. Progress is not clamped and can pass 1.
                WorkProgress += deltaTime * (Time.timeScale > 1 ? Time.timeScale : 1) / CurrentState.WorkTime *
                                CurrentWorkSpeed() * _resultSpeedBonus;
                UpdateAnimatorProgressParameter();
                SceneSingleton<EventManager>.Instance
                    .DispatchEvent(new WorkComponentEvent(WorkComponentEventType.WorkProgress, this));
                yield return wait;
            }

            // Removing the worker listener once work ends means workers that start later are
            // neither counted nor given resources.
            SceneSingleton<EventManager>.Instance
                .RemoveEventListener<WorkerComponentEvent>(OnWorkerEvent);
            if (CurrentState.HasResourcesForWorkers())
            {
                // Resource modifier is the product of the ResourceCountModifier of each
                // WorkResourcesBonus that affects this object, starting at 1.
                var resourceBonusModifier = SceneSingleton<Game.Level.Level>.Instance.GetBonuses<WorkResourcesBonus>()
                    .Where(resourceBonus => resourceBonus.IsLevelObjectAffected(LevelObject))
                    .Aggregate(1f,
                        (current, resourceBonus) => current * resourceBonus.ResourceCountModifier);
                // The i-th worker in the set's enumeration order gets the state's i-th resource
                // list; workers past the end of the list get null.
                int index = 0;
                foreach (var workerComponent in _workersStarted)
                {
                    workerComponent.AddResourceValuesToBackpack(
                        CurrentState.GetResourcesForWorker(index, resourceBonusModifier));
                    index++;
                }
            }

            SceneSingleton<EventManager>.Instance.DispatchEvent(
                new WorkComponentEvent(WorkComponentEventType.WorkComplete, this));
            // The task is completed only if it is still the one work started with. CurrentTask is
            // cleared before CompleteTask, so nothing run during that call finds the task still
            // current.
            if (CurrentTask != null && _workStartedWithTask == CurrentTask)
            {
                var task = CurrentTask;
                CurrentTask = null;
                SceneSingleton<TaskManagement.TaskManager>.Instance.CompleteTask(task);
            }
        }

        /// <summary>
        /// Counts only TaskStarted events from a worker listed in the current task; the set makes
        /// repeated events from the same worker count once.
        /// </summary>
        private void OnWorkerEvent(WorkerComponentEvent baseEvent)
        {
            if (baseEvent.EventSubtype != WorkerComponentEventType.TaskStarted || CurrentTask == null ||
                !CurrentTask.Workers.Contains(baseEvent.Target)) return;

            _workersStarted.Add(baseEvent.Target);
            CheckWorkCanBeStarted();
        }

        /// <summary>
        /// A task queued for this level object becomes current and clears _workStarted, so
        /// CheckWorkCanBeStarted can start work again.
        /// </summary>
        private void OnTaskManagerEvent(TaskManagement.TaskInQueueEvent baseEvent)
        {
            if (baseEvent.EventSubtype == TaskManagement.TaskManagerEventType.TaskQueued &&
                baseEvent.Target.Target == LevelObject)
            {
                _workStarted = false;
                CurrentTask = baseEvent.Target;
            }
        }

        private void UpdateAnimatorProgressParameter()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorProgressParameter))
            {
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter), WorkProgress);
            }
        }

        /// <summary>
        /// Returns the merged worker resources of the inner state matched to the named level-object
        /// state, or null when no inner state is found.
        /// </summary>
        public IEnumerable<ResourceValue> GetResourcesForWorker(string levelObjectStateName)
        {
            var innerState = GetInnerStateForLevelObjectState(levelObjectStateName);
            return innerState?.GetAllResourcesForWorkers();
        }

        /// <summary>
        /// True when any of the component's states defines worker resources.
        /// </summary>
        public bool HasResorcesForWorker()
        {
            foreach (var workComponentState in ComponentStates)
            {
                if (workComponentState.HasResourcesForWorkers())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
