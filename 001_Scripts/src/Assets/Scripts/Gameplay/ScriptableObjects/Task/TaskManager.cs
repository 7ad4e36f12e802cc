/*
 * Queues tasks and assigns workers to them. AddTask checks for duplicates and affordability,
 * resolves the target, queues and announces the task, and deducts its plain resource costs; it can
 * also put supplied workers straight to work. At the end of each frame a coroutine fills open
 * worker slots with the nearest free matching worker. CancelTask refunds the costs, while
 * CompleteTask finishes the workers and adds the follow-up task at the next end of frame with the
 * same workers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Storage;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    public class TaskManager : SceneSingleton<TaskManager>
    {
        /// <summary>
        /// Registered workers; the pool that NearestWorker and HasFreeWorkers search.
        /// </summary>
        private List<WorkerComponent> _taskWorkers;

        private List<TaskInQueue> _tasksQueue;

        private Coroutine _taskCoroutine;

        /// <summary>
        /// Holds only the most recently started follow-up coroutine.
        /// </summary>
        private Coroutine _deferrendNextTaskCoroutine;

        public List<TaskInQueue> TasksQueue => _tasksQueue;

        protected override void Init()
        {
            _taskWorkers = new List<WorkerComponent>();
            _tasksQueue = new List<TaskInQueue>();
            _taskCoroutine = StartCoroutine(CheckTasksToStart());
        }

        private void OnDisable()
        {
            StopCoroutine(_taskCoroutine);
        }

        public void AddWorker(WorkerComponent newWorkerComponent)
        {
            if (!_taskWorkers.Contains(newWorkerComponent))
            {
                _taskWorkers.Add(newWorkerComponent);
            }
        }

        public void RemoveWorker(WorkerComponent workerComponent)
        {
            _taskWorkers.Remove(workerComponent);
        }

        public void AddTask(LevelObject.LevelObject taskInitiator, Task task, List<WorkerComponent> taskWorkers = null)
        {
            // A task already queued by the same initiator is ignored, so each initiator has at
            // most one entry per task.
            if (_tasksQueue.Any(existingTask => existingTask.Initiator == taskInitiator && existingTask.Task == task))
            {
                return;
            }

            // Affordability is judged against the initiator; nothing is spent when the check
            // fails.
            if (!task.IsTaskAvailable(taskInitiator))
            {
                return;
            }

            LevelObject.LevelObject taskTarget;
            switch (task.TargetType)
            {
                // Both types resolve to the initiator; a follow-up task is added with the previous
                // task's initiator.
                case TaskTargetType.TaskInitiator:
                case TaskTargetType.PreviousTaskTarget:
                    taskTarget = taskInitiator;
                    break;
                case TaskTargetType.LevelObjectWithTags:
                    taskTarget = Level.Level.Instance.GetLevelObjectByTags(task.TargetTags);
                    break;
                default:
                    taskTarget = null;
                    break;
            }

            // A null target drops the task before anything is queued or spent.
            if (taskTarget == null)
            {
                return;
            }

            var taskInQueue = new TaskInQueue(task, taskInitiator, taskTarget);
            TaskCost viableCost = null;

            _tasksQueue.Add(taskInQueue);
            EventManager.Instance.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskQueued, taskInQueue));
            // Only ResourceCosts are deducted; worker slots are filled by assigning workers, not
            // by spending.
            UpdateLevelResources(taskInQueue, -1);

            if (taskWorkers == null)
            {
                return;
            }

            // Each supplied worker takes the first slot it can act as, provided the target has a
            // free waypoint reachable by that worker. The break limits each worker to one slot and
            // stops the loop right after the removal. Supplied workers get no IsFree check, and
            // unmatched ones are left out; open slots are filled later by NearestWorker.
            foreach (WorkerComponent taskWorker in taskWorkers)
            {
                foreach (TaskCost cost in taskInQueue.WorkerCosts)
                {
                    if (((WorkerResource) taskWorker.WorkerResource).CanActAs((WorkerResource) cost.Resource))
                    {
                        Tuple<IReadOnlyDictionary<int, float[]>, float> waypoint = taskInQueue.Target.GetComponent<LevelObject.Components.Work.WorkComponent>()
                            .GetNearestFreeWaypointWithDistance(taskWorker.GetComponent<NavGraph.NavGraphAgent>(), false);
                        if (waypoint?.Item1 != null)
                        {
                            taskInQueue.Workers.Add(taskWorker);
                            taskWorker.StartTask(taskInQueue, waypoint.Item1);
                            viableCost = cost;
                            taskInQueue.WorkerCosts.Remove(cost);
                            break;
                        }
                    }
                }
            }
        }

        public void CancelTask(TaskInQueue taskInQueue)
        {
            if (!_tasksQueue.Contains(taskInQueue))
            {
                return;
            }

            // Assigned workers are cancelled first; then the target's work stops and its current
            // task is cleared.
            foreach (WorkerComponent workerComponent in taskInQueue.Workers)
            {
                workerComponent.CancelTask();
            }

            LevelObject.Components.Work.WorkComponent workComponent = taskInQueue.Target?.GetComponent<LevelObject.Components.Work.WorkComponent>();
            if (workComponent != null)
            {
                workComponent.StopWork();
                workComponent.CurrentTask = null;
            }

            _tasksQueue.Remove(taskInQueue);

            EventManager.Instance?.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskCancelled, taskInQueue));
            // The refund mirrors the deduction in AddTask, using the same ResourceCosts amounts.
            UpdateLevelResources(taskInQueue, 1);
        }

        public void CompleteTask(TaskInQueue taskInQueue)
        {
            // No queue membership check here, and no refund, since the costs were spent when the
            // task was queued.
            foreach (WorkerComponent workerComponent in taskInQueue.Workers)
            {
                workerComponent.CompleteTask();
            }

            EventManager.Instance?.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskComplete, taskInQueue));

            if (taskInQueue.Task.NextTask != null)
            {
                // The follow-up coroutine yields before doing anything, so AddTask runs only after
                // this entry leaves the queue. If the follow-up is not available at that moment,
                // it is silently dropped.
                _deferrendNextTaskCoroutine = StartCoroutine(AddDeferredNextTask(taskInQueue, taskInQueue.Workers));
            }

            _tasksQueue.Remove(taskInQueue);
        }

        private IEnumerator<WaitForEndOfFrame> AddDeferredNextTask(TaskInQueue taskInQueue, List<WorkerComponent> workers)
        {
            yield return new WaitForEndOfFrame();

            AddTask(taskInQueue.Initiator, taskInQueue.Task.NextTask, workers);
        }

        /// <summary>
        /// Adds modifier times each resource cost to the level stock: -1 spends and 1 refunds, so
        /// wood 10 with -1 removes 10. Does nothing without a level instance.
        /// </summary>
        private static void UpdateLevelResources(TaskInQueue taskInQueue, int modifier)
        {
            if (Level.Level.Instance == null)
            {
                return;
            }

            foreach (TaskCost resourceCost in taskInQueue.ResourceCosts)
            {
                Level.Level.Instance.ModifyResourceCount(resourceCost.Resource, resourceCost.ResourceCount * modifier, false);
            }
        }

        private IEnumerator<WaitForEndOfFrame> CheckTasksToStart()
        {
            var wait = new WaitForEndOfFrame();

            while (true)
            {
                // Yielding first makes the first pass run at the end of the first frame.
                yield return wait;
                
                NearestWorker();
            }
        }

        /// <summary>
        /// Matches the exact worker resource, not CanActAs, so a worker that could substitute does
        /// not count.
        /// </summary>
        public bool HasFreeWorkers(WorkerResource workerResource)
        {
            foreach (WorkerComponent worker in this._taskWorkers)
            {
                if (worker.WorkerResource == workerResource && worker.IsFree())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Assigns at most one worker per task per pass, so a task needing three workers takes at
        /// least three frames to staff this way.
        /// </summary>
        private void NearestWorker()
        {
            foreach (TaskInQueue taskInQueue in _tasksQueue)
            {
                if (taskInQueue.WorkerCosts.Count == 0)
                {
                    continue;
                }

                WorkerComponent viableWorker = null;
                TaskCost viableCost = null;
                Tuple<IReadOnlyDictionary<int, float[]>, float> nearestWaypoint = null;

                foreach (WorkerComponent workerComponent in _taskWorkers)
                {
                    if (!workerComponent.IsFree())
                        continue;

                    // For each free worker, only the first slot it can act as with a reachable
                    // free waypoint is tried. The waypoint query depends on the target and the
                    // worker, not on the slot.
                    foreach (TaskCost taskCost in taskInQueue.WorkerCosts)
                    {
                        if (((WorkerResource) workerComponent.WorkerResource).CanActAs((WorkerResource) taskCost.Resource))
                        {
                            if (taskInQueue.Target == null)
                            {
                                // A task without a target ends the whole pass, so later tasks in
                                // the queue wait for the next frame.
                                return;
                            }

                            Tuple<IReadOnlyDictionary<int, float[]>, float> waypoint = taskInQueue.Target.GetComponent<LevelObject.Components.Work.WorkComponent>()
                                .GetNearestFreeWaypointWithDistance(workerComponent.GetComponent<NavGraph.NavGraphAgent>(), false);

                            if (waypoint?.Item1 == null)
                            {
                                continue;
                            }

                            // A worker that is not strictly nearer than the current best is
                            // rejected, so ties keep the earlier worker. Example: workers at
                            // distances 5 and then 3 leave the second one chosen.
                            if (nearestWaypoint != null && !(waypoint.Item2 < nearestWaypoint.Item2))
                            {
                                break;
                            }

                            nearestWaypoint = waypoint;
                            viableWorker = workerComponent;
                            viableCost = taskCost;
                            break;
                        }
                    }
                }

                if (viableWorker == null)
                {
                    continue;
                }

                // The chosen worker fills the slot it matched and starts at the waypoint found for
                // it.
                taskInQueue.WorkerCosts.Remove(viableCost);
                taskInQueue.Workers.Add(viableWorker);
                viableWorker.StartTask(taskInQueue, nearestWaypoint.Item1);
            }
        }
    }
}
