using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static Game.Tests.LevelScene;

namespace Game.Tests
{
    public partial class LevelCoreTests : GameTest
    {
        private readonly Resource _gold = Resource("Gold");
        private readonly Resource _wood = Resource("Wood");
        private readonly WorkerResource _colonist = Worker("Colonist");
        private PiratesLevel _level;

        private void CreateLevelWithGraph(float gold = 100)
        {
            _level = CreateLevel(Limited(_gold, gold, 1000), Limited(_wood, 0, 1000));
            CreateGraph(new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10) }, (0, 1), (1, 2));
        }

        private LevelObject CreateWorker(string name, Vector2 position, float speed = 5)
        {
            GameObject gameObject = Inactive(name, position);
            WorkerComponentTrigger received = Trigger<WorkerComponentTrigger>(WorkerComponentEventType.TaskRecieved, TriggerWithLevelObjectType.TriggerOwner);
            WorkerComponentTrigger complete = Trigger<WorkerComponentTrigger>(WorkerComponentEventType.TaskComplete, TriggerWithLevelObjectType.TriggerOwner);
            LevelObject levelObject = Object(gameObject, "Idle",
                State("Idle", Transition(received, To("Run"))),
                State("Run", Transition(complete, To("Idle"))));
            Add<RunnerComponent>(gameObject,
                ("_speedParameters", new List<RunnerComponentStateSpeedParameter> { Data<RunnerComponentStateSpeedParameter>(("_speed", speed)) }),
                ("_componentStates", new List<RunnerComponentState>
                {
                    ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Idle" }),
                    ComponentState<RunnerComponentState>(RunnerStateType.Task, new[] { "Run" })
                }));
            Add<WorkerComponent>(gameObject, ("_componentStates", new List<WorkerComponentState>
            {
                ComponentState<WorkerComponentState>(WorkerComponentStateType.Active, new[] { "Idle", "Run" }, ("_resource", _colonist))
            }));
            gameObject.SetActive(true);
            return levelObject;
        }

        private LevelObject CreateBuilding(string name, Vector2 position, Task task, WorkStateType workStateType, float workTime, params ResourceValue[] resourcesForWorker)
        {
            GameObject gameObject = Inactive(name, position);
            LevelObject levelObject = Object(gameObject, "Idle", State("Idle", new List<Task> { task }));
            System.Type resourcesForWorkerType = typeof(WorkComponentState).GetNestedType("ResourcesForWorker", System.Reflection.BindingFlags.NonPublic);
            object forWorker = UnityHost.New(resourcesForWorkerType);
            UnityHost.SetField(forWorker, "_resourceValues", resourcesForWorker.ToList());
            System.Collections.IList forWorkers = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(resourcesForWorkerType));
            forWorkers.Add(forWorker);
            Add<WorkComponent>(gameObject, ("_componentStates", new List<WorkComponentState>
            {
                ComponentState<WorkComponentState>(workStateType, new[] { "Idle" }, ("_workTime", workTime), ("_resourceValuesForWorkers", forWorkers))
            }));
            Point(gameObject, new Vector2(0, -2), 1);
            gameObject.SetActive(true);
            return levelObject;
        }

        [Fact]
        public void J09_AQueuedTaskIsPaidWalkedToWorkedCompletedAndItsNextTaskQueued()
        {
            CreateLevelWithGraph();
            Task nextTask = LevelScene.Task("Saw", Cost(_colonist, 1));
            Task task = LevelScene.Task("Chop", Cost(_gold, 10), Cost(_colonist, 1));
            UnityHost.SetField(task, "_nextTask", nextTask);
            LevelObject worker = CreateWorker("Worker", new Vector2(0, 0));
            LevelObject building = CreateBuilding("Sawmill", new Vector2(10, 10), task, WorkStateType.WorkStartsWithOneWorker, 1f, Value(_wood, 5));
            _level.Started = true;
            UnityHost.Frame();
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(e => events.Add($"{e.EventSubtype} {e.Target.Task.name}"));
            EventManager.Instance.AddEventListener<WorkComponentEvent>(e => events.Add(e.EventSubtype.ToString()));

            TaskManager.Instance.AddTask(building, task);

            Assert.Equal(90, _level.GetResourceCount(_gold));
            UnityHost.Frame();
            Assert.Equal("Run", worker.CurrentStateName);
            Assert.True(UnityHost.RunUntil(() => events.Contains("WorkStart"), 10f));
            Assert.Equal(new Vector2(10, 7), (Vector2)worker.transform.position);
            Assert.True(UnityHost.RunUntil(() => events.Contains("TaskComplete Chop"), 3f));
            Assert.Equal(5, _level.GetResourceCount(_wood));
            Assert.Equal(90, _level.GetResourceCount(_gold));
            UnityHost.Frame();
            Assert.Contains("TaskQueued Saw", events);
            Assert.Equal(new[] { "TaskQueued Chop", "TaskStarted Chop", "WorkStart" }, events.Take(3));
            Assert.Same(nextTask, worker.GetComponent<WorkerComponent>().CurrentTask.Task);
        }
        private float _workStartTime = -1;

        private LevelObject StartTwoWorkerTask(WorkStateType workStateType, int workersCount)
        {
            CreateLevelWithGraph();
            Task task = LevelScene.Task("Build", Cost(_colonist, 2));
            CreateWorker("Near", new Vector2(10, 0));
            CreateWorker("Far", new Vector2(0, 0), 2);
            LevelObject building = CreateBuilding("Fort", new Vector2(10, 10), task, workStateType, 1f);
            UnityHost.SetField(building.GetComponent<WorkComponent>(), "_componentStates", new List<WorkComponentState>
            {
                ComponentState<WorkComponentState>(workStateType, new[] { "Idle" }, ("_workTime", 1f), ("_workersCount", workersCount))
            });
            _level.Started = true;
            UnityHost.Frame();
            EventManager.Instance.AddEventListener<WorkComponentEvent>(e =>
            {
                if (e.EventSubtype == WorkComponentEventType.WorkStart && _workStartTime < 0)
                {
                    _workStartTime = Time.time;
                }
            });
            TaskManager.Instance.AddTask(building, task);
            return building;
        }

        [Fact]
        public void WorkWithAllWorkersStartsOnlyWhenTheLastWorkerArrives()
        {
            LevelObject building = StartTwoWorkerTask(WorkStateType.WorkStartsWithAllWorkers, 0);

            Assert.True(UnityHost.RunUntil(() => building.GetComponent<WorkComponent>().GetWorkers().Count == 1, 5f));
            UnityHost.RunFor(1f);
            Assert.Equal(-1, _workStartTime);
            Assert.True(UnityHost.RunUntil(() => _workStartTime >= 0, 15f));
            Assert.Equal(2, building.GetComponent<WorkComponent>().GetWorkers().Count);
        }

        [Fact]
        public void WorkWithASpecificWorkersCountStartsOnceThatManyHaveArrived()
        {
            LevelObject building = StartTwoWorkerTask(WorkStateType.WorkStartsWithSpecificWorkersCount, 1);

            Assert.True(UnityHost.RunUntil(() => _workStartTime >= 0, 5f));
            Assert.Single(building.GetComponent<WorkComponent>().GetWorkers());
        }

        [Fact]
        public void WorkWithoutWorkersRunsAsSoonAsItsStateIsActive()
        {
            CreateLevelWithGraph();
            LevelObject building = CreateBuilding("Well", new Vector2(10, 10), LevelScene.Task("Draw"), WorkStateType.WorkStartsWithoutWorkers, 0.5f);
            List<WorkComponentEventType> events = new List<WorkComponentEventType>();
            EventManager.Instance.AddEventListener<WorkComponentEvent>(e => events.Add(e.EventSubtype));

            Assert.True(UnityHost.RunUntil(() => events.Contains(WorkComponentEventType.WorkComplete), 1f));
            Assert.Contains(WorkComponentEventType.WorkProgress, events);
            Assert.True(building.GetComponent<WorkComponent>().WorkProgress >= 1f);
        }
    }
}
