/*
 * One queued task: its task, initiator and target, the workers assigned so far, and its costs
 * split into worker slots and plain resource costs.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;

namespace Belmera.Game.TaskManagement
{
    [Serializable]
    public class TaskInQueue
    {
        public LevelObject.LevelObject Initiator { get; }

        public LevelObject.LevelObject Target { get; }

        public Task Task { get; }

        public List<WorkerComponent> Workers { get; }

        public List<TaskCost> WorkerCosts { get; }

        public List<TaskCost> ResourceCosts { get; }

        public TaskInQueue(Task task, LevelObject.LevelObject initiator, LevelObject.LevelObject target)
        {
            Task = task;
            Initiator = initiator;
            Target = target;

            WorkerCosts = new List<TaskCost>();
            ResourceCosts = new List<TaskCost>();
            Workers = new List<WorkerComponent>();

            // Costs are computed for the initiator and copied out of the task's reused buffer into
            // these lists. A worker cost of 3 adds three references to the same cost, one slot per
            // worker still needed.
            foreach (TaskCost cost in task.GetCurrentCosts(initiator))
            {
                if (cost.Resource is WorkerResource)
                {
                    for (int i = 0; i < cost.ResourceCount; i++)
                    {
                        WorkerCosts.Add(cost);
                    }
                }
                else
                {
                    ResourceCosts.Add(cost);
                }
            }
        }
    }
}
