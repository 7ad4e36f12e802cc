/*
 * Builds small levels from code, with resources, a navigation graph, workers, buildings,
 * producers, bonuses and triggers, and checks the game's core rules by running frames and
 * listening to EventManager events. Most tests first create a level and a graph, then add objects
 * inactive, attach components whose private fields are set by name, and only then activate them,
 * because the objects read their setup when they are enabled. Tasks go through TaskManager:
 * AddTask pays the costs and queues the task, a free worker walks the graph to the target's work
 * point, and the WorkComponent's state type decides when work begins. Times are real host seconds,
 * so the asserted ranges allow for frame steps, and events are recorded in the order they arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.LevelObject.Components.Visibility;
using Belmera.Game.LevelObject.Components.VisibilityArea;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.Sorting;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Tags;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Scenes;
using static Example.LevelScene;
using LevelScene = Example.LevelScene;

namespace Game.Tests
{
    public class LevelCoreTests : GameTest
    {
        /// <summary>
        /// Resource assets are made by name and shared by every helper in this class. The level
        /// only counts them once CreateLevel lists them as on-level resources.
        /// </summary>
        private readonly Resource _gold = Resource("Gold");
        private readonly Resource _wood = Resource("Wood");
        private readonly WorkerResource _colonist = Worker("Colonist");
        private PiratesLevel _level;

        /// <summary>
        /// Straight graph edges run from (0,0) to (10,0) and from (10,0) to (10,10). A building at
        /// (10,10) with its work point 2 below is reached up the right-hand edge.
        /// </summary>
        private void CreateLevelWithGraph(float gold = 100)
        {
            _level = CreateLevel(Limited(_gold, gold, 1000), Limited(_wood, 0, 1000));
            CreateGraph(new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10) }, (0, 1), (1, 2));
        }

        /// <summary>
        /// The worker switches from Idle to Run when it receives a task, and back to Idle when the
        /// task completes or is cancelled. If possibleTasks is given, the TaskRecieved trigger
        /// fires only for those tasks. The runner walks in Run state at the given speed, and the
        /// WorkerComponent makes the object count as the given worker resource (a colonist by
        /// default) in both states.
        /// </summary>
        private LevelObject CreateWorker(string name, Vector2 position, float speed = 5, WorkerResource resource = null, params Task[] possibleTasks)
        {
            GameObject gameObject = Inactive(name, position);
            WorkerComponentTrigger received = Trigger<WorkerComponentTrigger>(WorkerComponentEventType.TaskRecieved, TriggerWithLevelObjectType.TriggerOwner,
                ("_possibleTasks", possibleTasks.ToList()));
            WorkerComponentTrigger complete = Trigger<WorkerComponentTrigger>(WorkerComponentEventType.TaskComplete, TriggerWithLevelObjectType.TriggerOwner);
            WorkerComponentTrigger cancelled = Trigger<WorkerComponentTrigger>(WorkerComponentEventType.TaskCancelled, TriggerWithLevelObjectType.TriggerOwner);
            LevelObject levelObject = Object(gameObject, "Idle",
                State("Idle", Transition(received, To("Run"))),
                State("Run", Transition(complete, To("Idle")), Transition(cancelled, To("Idle"))));
            Add<RunnerComponent>(gameObject, RunSpeed(speed), ("_componentStates", new List<RunnerComponentState>
            {
                ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Idle" }),
                ComponentState<RunnerComponentState>(RunnerStateType.Task, new[] { "Run" })
            }));
            Add<WorkerComponent>(gameObject, ("_componentStates", new List<WorkerComponentState>
            {
                ComponentState<WorkerComponentState>(WorkerComponentStateType.Active, new[] { "Idle", "Run" }, ("_resource", resource ?? _colonist))
            }));
            gameObject.SetActive(true);
            return levelObject;
        }

        /// <summary>
        /// The work point sits 2 units below the building with radius 1. For a building at (10,10)
        /// a worker coming up from (10,0) stops at (10,7). Each resource value given is added to
        /// the level when the work completes.
        /// </summary>
        private LevelObject CreateBuilding(string name, Vector2 position, Task task, WorkStateType workStateType, float workTime, params ResourceValue[] resourcesForWorker)
        {
            GameObject gameObject = Inactive(name, position);
            LevelObject levelObject = Object(gameObject, "Idle", State("Idle", new List<Task> { task }));
            Add<WorkComponent>(gameObject, ("_componentStates", new List<WorkComponentState>
            {
                ComponentState<WorkComponentState>(workStateType, new[] { "Idle" }, ("_workTime", workTime), ("_resourceValuesForWorkers", ForWorkers(resourcesForWorker)))
            }));
            Point(gameObject, new Vector2(0, -2), 1);
            gameObject.SetActive(true);
            return levelObject;
        }

        [Fact]
        public void J09_AQueuedTaskIsPaidWalkedToWorkedCompletedAndItsNextTaskQueued()
        {
            CreateLevelWithGraph();
            // Chop costs 10 gold and 1 colonist. The chained Saw costs 2 colonists, and _nextTask
            // makes TaskManager queue Saw once Chop completes.
            Task nextTask = LevelScene.Task("Saw", Cost(_colonist, 2));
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

            // AddTask takes the gold at once: 100 - 10 = 90.
            Assert.Equal(90, _level.GetResourceCount(_gold));
            UnityHost.Frame();
            Assert.Equal("Run", worker.CurrentStateName);
            Assert.True(UnityHost.RunUntil(() => events.Contains("WorkStart"), 10f));
            // The worker walks (0,0) to (10,0) and then up to (10,7), the edge of the radius-1
            // point at (10,8). That is 17 units at speed 5, about 3.4 s.
            Assert.Equal(new Vector2(10, 7), (Vector2)worker.transform.position);
            // A second worker created during the work is free for the next task.
            LevelObject helper = CreateWorker("Helper", new Vector2(0, 0));
            Assert.True(UnityHost.RunUntil(() => events.Contains("TaskComplete Chop"), 3f));
            Assert.Equal(5, _level.GetResourceCount(_wood));
            // Completing Chop adds its 5 wood and gives no gold back, so gold stays at 90.
            Assert.Equal(90, _level.GetResourceCount(_gold));
            UnityHost.Frame();
            Assert.Contains("TaskQueued Saw", events);
            // TaskQueued comes first. The building's WorkProgress event arrives before TaskStarted
            // and WorkStart.
            Assert.Equal(new[] { "TaskQueued Chop", "WorkProgress", "TaskStarted Chop", "WorkStart" }, events.Take(4));
            // Saw needs 2 colonists. The worker that did Chop keeps it, and the helper joins one
            // frame later.
            Assert.Same(nextTask, worker.GetComponent<WorkerComponent>().CurrentTask.Task);
            UnityHost.Frame();
            Assert.Same(nextTask, helper.GetComponent<WorkerComponent>().CurrentTask.Task);
        }
        /// <summary>
        /// Time of the first WorkStart. -1 means it has not happened yet, and the listener only
        /// writes it while it is still negative.
        /// </summary>
        private float _workStartTime = -1;

        /// <summary>
        /// Near stands at (10,0), 7 units from the stop at (10,7), and arrives in about 1.4 s at
        /// speed 5. Far stands at (0,0), 17 units away at speed 2, and needs about 8.5 s. The gap
        /// between the two arrivals shows when each work state type starts. The component states
        /// are replaced after creation so that _workersCount can be set.
        /// </summary>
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

            // Near arrives first. A further second without WorkStart shows the work waits for Far,
            // and WorkStart fires only once both are present.
            Assert.True(UnityHost.RunUntil(() => building.GetComponent<WorkComponent>().GetWorkers().Count == 1, 5f));
            UnityHost.RunFor(1f);
            Assert.Equal(-1, _workStartTime);
            Assert.True(UnityHost.RunUntil(() => _workStartTime >= 0, 15f));
            Assert.Equal(2, building.GetComponent<WorkComponent>().GetWorkers().Count);
        }

        [Fact]
        public void WorkWithASpecificWorkersCountStartsOnceThatManyHaveArrived()
        {
            // With a required count of 1, work starts when Near arrives, long before Far could.
            LevelObject building = StartTwoWorkerTask(WorkStateType.WorkStartsWithSpecificWorkersCount, 1);

            Assert.True(UnityHost.RunUntil(() => _workStartTime >= 0, 5f));
            Assert.Single(building.GetComponent<WorkComponent>().GetWorkers());
        }

        [Fact]
        public void AChainedTaskKeepsEachOfItsWorkersOnceForOneWorkerCostEach()
        {
            LevelObject building = StartTwoWorkerTask(WorkStateType.WorkStartsWithAllWorkers, 0);
            Task task = TaskManager.Instance.TasksQueue.Single().Task;
            // Arm is attached to the queued Build task as its next task, again for 2 colonists.
            UnityHost.SetField(task, "_nextTask", LevelScene.Task("Arm", Cost(_colonist, 2)));

            Assert.True(UnityHost.RunUntil(() => TaskManager.Instance.TasksQueue.Any(queued => queued.Task.name == "Arm"), 20f));

            TaskInQueue next = TaskManager.Instance.TasksQueue.Single();
            // Arm reuses Build's two workers, each once, so none of its worker costs remain to be
            // filled.
            Assert.Equal(2, next.Workers.Distinct().Count());
            Assert.Equal(2, next.Workers.Count);
            Assert.Empty(next.WorkerCosts);
        }

        [Fact]
        public void WorkWithoutWorkersRunsAsSoonAsItsStateIsActive()
        {
            CreateLevelWithGraph();
            // The level is never started here. A WorkStartsWithoutWorkers state with a 0.5 s work
            // time still reports progress and completes within a second, and WorkProgress ends at
            // or above 1.
            LevelObject building = CreateBuilding("Well", new Vector2(10, 10), LevelScene.Task("Draw"), WorkStateType.WorkStartsWithoutWorkers, 0.5f);
            List<WorkComponentEventType> events = new List<WorkComponentEventType>();
            EventManager.Instance.AddEventListener<WorkComponentEvent>(e => events.Add(e.EventSubtype));

            Assert.True(UnityHost.RunUntil(() => events.Contains(WorkComponentEventType.WorkComplete), 1f));
            Assert.Contains(WorkComponentEventType.WorkProgress, events);
            Assert.True(building.GetComponent<WorkComponent>().WorkProgress >= 1f);
        }

        /// <summary>
        /// The listener is added before the action under test, and the returned list fills as
        /// events arrive, in arrival order.
        /// </summary>
        private static List<string> RecordEvents<TEvent>(Func<TEvent, string> describe)
        {
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<TEvent>(e => events.Add(describe(e)));
            return events;
        }

        /// <summary>
        /// An AnimationEnd trigger. With LevelObjectWithTags it matches any object that has one of
        /// the given tags, as the trigger test below shows.
        /// </summary>
        private static LevelObjectTrigger AnimationEndTrigger(TriggerWithLevelObjectType targetType, params string[] tags) =>
            Trigger<LevelObjectTrigger>(LevelObjectEventType.AnimationEnd, targetType, ("_targetTags", Tags(tags)));

        /// <summary>
        /// The owner moves to targetState when its own animation ends. The offset and the prefab
        /// are handed to To, so the move can reposition the object or replace it.
        /// </summary>
        private static TriggeredStateTransition OnOwnAnimationEnd(string targetState, Vector3 offset = default, GameObject prefab = null) =>
            Transition(AnimationEndTrigger(TriggerWithLevelObjectType.TriggerOwner), To(targetState, offset, prefab));

        /// <summary>
        /// The tags are set before activation, because the level registers objects and reads their
        /// tags after they are enabled.
        /// </summary>
        private static LevelObject CreateStatedObject(string name, Vector2 position, string[] tags, string currentState, params LevelObjectState[] states)
        {
            GameObject gameObject = Inactive(name, position);
            LevelObject levelObject = Object(gameObject, currentState, states);
            UnityHost.SetField(levelObject, "_tagCollection", Tags(tags));
            gameObject.SetActive(true);
            return levelObject;
        }

        /// <summary>
        /// A bonus target: the object (or prefab) plus the states in which the bonus applies to it.
        /// </summary>
        private static AffectedLevelObject Affected(LevelObject levelObject, params string[] states) =>
            Data<AffectedLevelObject>(("_targetGameObject", levelObject.gameObject), ("_levelObjectStatesList", StatesList(states)));

        [Fact]
        public void J05_ATriggeredTransitionMovesTheObjectToItsNextStateAndPlaysItsAnimatorState()
        {
            // The hut starts at (2,3). The Built transition carries an offset of (1,0,0), so it
            // ends at (3,3).
            GameObject gameObject = Inactive("Hut", new Vector2(2, 3));
            GameObject view = new GameObject("View");
            view.transform.SetParent(gameObject.transform, false);
            // The view child's Animator is given its known state names, and the test reads back
            // which one was played.
            Animator animator = Add<Animator>(view, ("_states", new List<string> { "Idle", "Built" }));
            LevelObject hut = Object(gameObject, "Idle", State("Idle", OnOwnAnimationEnd("Built", new Vector3(1, 0, 0))), State("Built"));
            List<string> events = RecordEvents<LevelObjectEvent>(e => $"{e.EventSubtype} {e.Target.CurrentStateName}");
            gameObject.SetActive(true);
            UnityHost.Frame();

            hut.AnimationEnd();

            Assert.Equal("Built", hut.CurrentStateName);
            Assert.Equal(new Vector2(3, 3), (Vector2)hut.transform.position);
            Assert.Equal("Built", UnityHost.GetField<string>(animator, "_stateName"));
            // Activation sends StateChanged and then Enabled for Idle. AnimationEnd is reported
            // while the object is still in Idle, followed by StateChanged for Built.
            Assert.Equal(new[] { "StateChanged Idle", "Enabled Idle", "AnimationEnd Idle", "StateChanged Built" }, events);
        }

        [Fact]
        public void ATransitionToAPrefabReplacesTheObjectAndAnEmptyTargetStateDestroysIt()
        {
            // Parenting the prefab under an inactive object keeps the template itself inactive, so
            // only its copies run.
            GameObject prefab = new GameObject("Ship");
            prefab.transform.SetParent(Inactive("Prefabs", Vector2.zero).transform, false);
            Object(prefab, "Small", State("Small"), State("Big", OnOwnAnimationEnd("")));
            GameObject harbour = new GameObject("Harbour");
            // Boat's Wreck state moves to Big with an offset of (0,2) and the Ship prefab. The
            // boat at (4,1) is replaced by a Ship copy at (4,3), placed under the same parent,
            // Harbour.
            LevelObject boat = CreateStatedObject("Boat", new Vector2(4, 1), new string[0], "Wreck", State("Wreck", OnOwnAnimationEnd("Big", new Vector3(0, 2, 0), prefab)));
            boat.transform.SetParent(harbour.transform, true);
            UnityHost.Frame();
            List<string> events = RecordEvents<LevelObjectEvent>(e => $"{e.EventSubtype} {e.Target.name}");

            boat.AnimationEnd();
            UnityHost.Frame();

            // Unity's overloaded == reports the destroyed boat as null, and a plain reference
            // check would not.
            Assert.True(boat == null);
            LevelObject ship = harbour.GetComponentInChildren<LevelObject>();
            Assert.Equal("Big", ship.CurrentStateName);
            Assert.Equal(new Vector2(4, 3), (Vector2)ship.transform.position);
            // Big's transition has an empty target state, so the copy destroys itself and Harbour
            // is left with no children. Both objects send Disabled on the way out.
            ship.AnimationEnd();
            UnityHost.Frame();
            Assert.True(ship == null);
            Assert.Equal(0, harbour.transform.childCount);
            Assert.Equal(new[] { "Disabled Boat", "Disabled Ship(Clone)" }, events.Where(e => e.StartsWith("Disabled")));
        }

        [Fact]
        public void TriggersTargetTheirOwnerAnyObjectOrAnObjectWithOneOfTheirTags()
        {
            LevelObject owner = CreateStatedObject("Owner", Vector2.zero, new string[0], "Wait", State("Wait", OnOwnAnimationEnd("Done")), State("Done"));
            LevelObject any = CreateStatedObject("Any", Vector2.zero, new string[0], "Wait",
                State("Wait", Transition(AnimationEndTrigger(TriggerWithLevelObjectType.Any), To("Done"))), State("Done"));
            LevelObject tagged = CreateStatedObject("Tagged", Vector2.zero, new string[0], "Wait",
                State("Wait", Transition(AnimationEndTrigger(TriggerWithLevelObjectType.LevelObjectWithTags, "House", "Farm"), To("Done"))), State("Done"));
            LevelObject rock = CreateStatedObject("Rock", Vector2.zero, new[] { "Rock" }, "Idle", State("Idle"));
            LevelObject house = CreateStatedObject("House", Vector2.zero, new[] { "House", "Old" }, "Idle", State("Idle"));
            UnityHost.Frame();

            // Rock's animation end moves only the object whose trigger matches any object. Tagged
            // waits for an object tagged House or Farm, and Owner waits for its own.
            rock.AnimationEnd();
            Assert.Equal(new[] { "Wait", "Done", "Wait" }, new[] { owner, any, tagged }.Select(o => o.CurrentStateName));
            house.AnimationEnd();
            // House has the tags House and Old. One shared tag is enough to match the trigger's
            // list.
            Assert.Equal(new[] { "Wait", "Done", "Done" }, new[] { owner, any, tagged }.Select(o => o.CurrentStateName));
            owner.AnimationEnd();
            Assert.Equal("Done", owner.CurrentStateName);
        }

        [Fact]
        public void AnOnExitStateTriggerFiresWhenATaggedObjectLeavesThoseStates()
        {
            // The trigger fires on a StateChanged event from an object tagged House when that
            // object leaves Burning, not when it enters it.
            LevelObjectStateTrigger trigger = Trigger<LevelObjectStateTrigger>(LevelObjectEventType.StateChanged, TriggerWithLevelObjectType.LevelObjectWithTags,
                ("_targetTags", Tags("House")), ("_targetLevelObjectState", StatesList("Burning")), ("_onExitFromThatStates", true));
            LevelObject watcher = CreateStatedObject("Watcher", Vector2.zero, new string[0], "Worried", State("Worried", Transition(trigger, To("Relieved"))), State("Relieved"));
            LevelObject shed = CreateStatedObject("Shed", Vector2.zero, new[] { "Shed" }, "Idle",
                State("Idle", OnOwnAnimationEnd("Burning")), State("Burning", OnOwnAnimationEnd("Ashes")), State("Ashes"));
            LevelObject house = CreateStatedObject("House", Vector2.zero, new[] { "House" }, "Idle",
                State("Idle", OnOwnAnimationEnd("Burning")), State("Burning", OnOwnAnimationEnd("Ashes")), State("Ashes"));
            UnityHost.Frame();

            // The shed is not tagged House, so its passage from Idle through Burning to Ashes does
            // nothing. The house entering Burning also leaves the watcher Worried.
            shed.AnimationEnd();
            shed.AnimationEnd();
            house.AnimationEnd();
            Assert.Equal("Worried", watcher.CurrentStateName);
            house.AnimationEnd();

            Assert.Equal("Ashes", house.CurrentStateName);
            Assert.Equal("Relieved", watcher.CurrentStateName);
        }

        /// <summary>
        /// A clickable object with a default 1 by 1 box collider. At x = 0 it spans -0.5 to 0.5,
        /// and at 0.3 it spans -0.2 to 0.8. countPriority decides which of two overlapping objects
        /// the mouse reaches.
        /// </summary>
        private static LevelObject ClickableObject(string name, Vector2 position, int priority)
        {
            GameObject gameObject = Inactive(name, position);
            gameObject.AddComponent<BoxCollider2D>();
            LevelObject levelObject = Object(gameObject, "Idle", State("Idle"));
            UnityHost.SetField(levelObject, "countPriority", priority);
            gameObject.SetActive(true);
            return levelObject;
        }

        private static void PointAt(float x, float y) => UnityHost.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));

        [Fact]
        public void J13_TheMouseReachesTheLevelObjectOfHighestPriorityUnlessUiIsUnderThePointer()
        {
            _level = CreateLevel();
            ClickableObject("House", new Vector2(0, 0), 1);
            ClickableObject("Worker", new Vector2(0.3f, 0), 2);
            List<string> events = RecordEvents<LevelMouseEvent>(e => $"{e.EventSubtype} {((LevelObject)e.Target).name}");

            // At x = 0.2 both colliders overlap, and the Worker with priority 2 gets MouseOver,
            // MouseDown and MouseUp. At x = -0.4 only the House is under the mouse, so the Worker
            // gets MouseOut and the House gets MouseOver.
            PointAt(0.2f, 0);
            UnityHost.Frame();
            UnityHost.PressMouseButton(0);
            UnityHost.Frame();
            UnityHost.ReleaseMouseButton(0);
            UnityHost.Frame();
            PointAt(-0.4f, 0);
            UnityHost.Frame();
            // With UI under the pointer, moving back to 0.2 and pressing sends nothing more.
            UnityHost.SetUiUnderPointer(new GameObject("Button"));
            PointAt(0.2f, 0);
            UnityHost.PressMouseButton(0);
            UnityHost.Frame();

            Assert.Equal(new[] { "MouseOver Worker", "MouseDown Worker", "MouseUp Worker", "MouseOut Worker", "MouseOver House" }, events);
        }

        [Fact]
        public void TheLevelRegistersEnabledObjectsAndFindsThemByAllTheGivenTags()
        {
            _level = CreateLevel();
            LevelObject mill = CreateStatedObject("Mill", Vector2.zero, new[] { "Building", "Mill" }, "Idle", State("Idle"));
            LevelObject hut = CreateStatedObject("Hut", Vector2.zero, new[] { "Building" }, "Idle", State("Idle"));
            LevelObject worker = CreateStatedObject("Worker", Vector2.zero, new[] { "Worker" }, "Idle", State("Idle"));
            // Enabled objects join LevelObjects only after a frame has run, and disabling an
            // object removes it at once.
            Assert.Empty(_level.LevelObjects);
            UnityHost.Frame();

            Assert.Equal(new HashSet<LevelObject> { mill, hut, worker }, _level.LevelObjects);
            Assert.Equal(2, _level.GetLevelObjectsCountByTags(new[] { "Building" }));
            // Lookup by tags needs every given tag to match. Mill has Building and Mill, so it
            // matches. No object has both Worker and Building, so the result is null.
            Assert.Same(mill, _level.GetLevelObjectByTags(new[] { "Mill", "Building" }));
            Assert.Null(_level.GetLevelObjectByTags(new[] { "Worker", "Building" }));
            List<LevelObject> found = new List<LevelObject> { worker };
            // The ref list is refilled with the matches, and the worker that was already in it is
            // dropped.
            _level.GetLevelObjectsByTags(new[] { "Building" }, ref found);
            Assert.Equal(new HashSet<LevelObject> { mill, hut }, found.ToHashSet());
            mill.gameObject.SetActive(false);
            Assert.Equal(new HashSet<LevelObject> { hut, worker }, _level.LevelObjects);
            Assert.Equal(1, _level.GetLevelObjectsCountByTags(new[] { "Building" }));
        }

        [Fact]
        public void J14_ABonusStaysOnTheLevelForItsDurationAndALevelTimeBonusTurnsTheClockBack()
        {
            _level = CreateLevel();
            _level.Started = true;
            WorkSpeedBonus haste = Asset<WorkSpeedBonus>("Haste", ("_duration", 2f), ("_speedModifier", 2f));
            List<string> events = RecordEvents<BonusEvent>(e => $"{e.EventSubtype} {e.Target.name}");
            // Level time reaches 5 s before the bonus starts, so the bonus is timed from its
            // activation and not from the start of the level.
            UnityHost.RunFor(5f);

            haste.Activate();
            Assert.Equal(new Bonus[] { haste }, _level.GetBonuses<Bonus>());
            UnityHost.RunFor(1.9f);
            Assert.Equal(new[] { haste }, _level.GetBonuses<WorkSpeedBonus>());
            // Haste lasts 2 s. It is still listed at 1.9 s and gone by 2.1 s, with one Activate
            // and one Deactivate event.
            UnityHost.RunFor(0.2f);
            Assert.Empty(_level.GetBonuses<Bonus>());
            Assert.Equal(new[] { "Activate Haste", "Deactivate Haste" }, events);

            float levelTime = _level.CurrentLevelTime;
            // A level-time bonus winds the clock back by its time and is never kept in the bonus
            // list. A 100 s bonus stops the clock at 0 instead of going below it.
            Asset<LevelTimeBonus>("Hourglass", ("_bonusTime", 3f)).Activate();
            Assert.Equal(levelTime - 3f, _level.CurrentLevelTime, 3);
            Assert.Empty(_level.GetBonuses<Bonus>());
            Asset<LevelTimeBonus>("BigHourglass", ("_bonusTime", 100f)).Activate();
            Assert.Equal(0f, _level.CurrentLevelTime);
        }

        [Fact]
        public void SpeedAndResourceBonusesSpeedUpTheWalkAndTheWorkAndMultiplyTheYield()
        {
            CreateLevelWithGraph();
            Task task = LevelScene.Task("Chop", Cost(_colonist, 1));
            LevelObject worker = CreateWorker("Worker", new Vector2(0, 0));
            LevelObject building = CreateBuilding("Sawmill", new Vector2(10, 10), task, WorkStateType.WorkStartsWithOneWorker, 2f, Value(_wood, 5));
            _level.Started = true;
            UnityHost.Frame();
            // Walk: the 17 units at speed 5 × 2 take about 1.7 s. Work: a 2 s work time with
            // worker ×1.5 and work ×2 takes 2 / 3 ≈ 0.67 s. Yield: 5 wood × 3 = 15.
            Asset<RunnerSpeedBonus>("Run", ("_duration", 100f), ("_speedModifier", 2f), ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(worker, "Run") })).Activate();
            Asset<WorkerSpeedBonus>("Strong", ("_duration", 100f), ("_speedModifier", 1.5f), ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(worker, "Idle", "Run") })).Activate();
            Asset<WorkSpeedBonus>("Saws", ("_duration", 100f), ("_speedModifier", 2f), ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(building, "Idle") })).Activate();
            Asset<WorkResourcesBonus>("Harvest", ("_duration", 100f), ("_resourceCountModifier", 3f), ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(building, "Idle") })).Activate();
            Dictionary<WorkComponentEventType, float> times = new Dictionary<WorkComponentEventType, float>();
            EventManager.Instance.AddEventListener<WorkComponentEvent>(e => times.TryAdd(e.EventSubtype, Time.time));
            // Times are measured from the moment of queueing, since the worker starts walking in a
            // later frame.
            float queued = Time.time;

            TaskManager.Instance.AddTask(building, task);

            Assert.True(UnityHost.RunUntil(() => times.ContainsKey(WorkComponentEventType.WorkComplete), 5f));
            Assert.InRange(times[WorkComponentEventType.WorkStart] - queued, 1.6f, 1.9f);
            Assert.InRange(times[WorkComponentEventType.WorkComplete] - times[WorkComponentEventType.WorkStart], 0.6f, 0.85f);
            Assert.Equal(15, _level.GetResourceCount(_wood));
        }

        /// <summary>
        /// A continuous producer that adds 1 of the resource per 1 s cycle in its Work state. A
        /// prefab is created inactive, so that copies made from it can be activated separately.
        /// </summary>
        private LevelObject CreateProducer(string name, Resource resource, bool active = true)
        {
            GameObject gameObject = Inactive(name, Vector2.zero);
            LevelObject levelObject = Object(gameObject, "Work", State("Work"));
            UnityHost.SetField(levelObject, "_tagCollection", Tags(name));
            Add<ResourceValueProducerComponent>(gameObject, ("_componentStates", new List<ResourceValueProducerComponentState>
            {
                ComponentState<ResourceValueProducerComponentState>(BaseProducerComponentStateType.Continuous, new[] { "Work" },
                    ("_time", 1f), ("_resourceValues", new List<ResourceValue> { Value(resource, 1) }))
            }));
            gameObject.SetActive(active);
            return levelObject;
        }

        [Fact]
        public void J14_ALevelObjectBonusAimedAtAPrefabAffectsItsCopiesInOneOfItsStatesAndNoObjectWithOtherTags()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000), Limited(_wood, 0, 1000));
            _level.Started = true;
            LevelObject minePrefab = CreateProducer("Mine", _gold, false);
            // Only the copy of the mine produces. The bonus aims at the inactive template and
            // still reaches the copy.
            UnityEngine.Object.Instantiate(minePrefab.gameObject).SetActive(true);
            LevelObject sawmill = CreateProducer("Sawmill", _wood);
            UnityHost.Frame();
            ResourceValueProducerSpeedBonus rush = Asset<ResourceValueProducerSpeedBonus>("Rush", ("_duration", 1.2f), ("_speedModifier", 4f),
                ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(minePrefab, "Work"), Affected(sawmill, "Rest") }));

            rush.Activate();
            UnityHost.RunFor(1.2f);

            // At speed ×4 the mine cycles every 0.25 s, which gives about 4 gold in the 1.2 s the
            // bonus lasts (3 to 5 allowing for frames). The sawmill makes 1 wood. Afterwards, 0.9
            // s at normal speed adds at most 1 more gold.
            Assert.InRange(_level.GetResourceCount(_gold), 3, 5);
            Assert.Equal(1, _level.GetResourceCount(_wood));
            float gold = _level.GetResourceCount(_gold);
            UnityHost.RunFor(0.9f);
            Assert.InRange(_level.GetResourceCount(_gold) - gold, 0, 1);
        }

        [Fact]
        public void J16_AStatePlaysItsSoundsAndLeavingItStopsTheLoopingAndInterruptableOnes()
        {
            // Three clips: looping, interruptable, and plain. Each gets its own AudioSource with
            // its own volume when the Work state is entered.
            AudioData saw = Asset<AudioData>("Saw", ("_loop", true), ("_volume", 0.2f));
            AudioData shout = Asset<AudioData>("Shout", ("_interruptable", true), ("_volume", 0.4f));
            AudioData bell = Asset<AudioData>("Bell", ("_volume", 0.6f));
            GameObject gameObject = Inactive("Sawmill", Vector2.zero);
            LevelObject sawmill = Object(gameObject, "Work", State("Work", OnOwnAnimationEnd("Idle")), State("Idle"));
            Add<AudioComponent>(gameObject, ("_componentStates", new List<AudioComponentState>
            {
                ComponentState<AudioComponentState>(default(AudioComponentStateType), new[] { "Work" }, ("_audioDataList", new List<AudioData> { saw, shout, bell }))
            }));
            gameObject.SetActive(true);
            UnityHost.RunFor(0.1f);
            Assert.Equal(new[] { 0.2f, 0.4f, 0.6f }, sawmill.GetComponents<AudioSource>().Select(source => source.volume));
            Assert.True(sawmill.GetComponent<AudioSource>().loop);

            sawmill.AnimationEnd();
            UnityHost.Frame();

            // On leaving Work the looping and the interruptable sources go, and only the plain
            // bell (0.6) remains.
            Assert.Equal(new[] { 0.6f }, sawmill.GetComponents<AudioSource>().Select(source => source.volume));
        }

        private static HashSet<VisibilityAreaComponent> AreasOn(VisibilityComponent visibility) =>
            UnityHost.GetField<HashSet<VisibilityAreaComponent>>(visibility, "_areas");

        [Fact]
        public void J17_AVisibilityAreaAddsItselfToTheVisibilityComponentsInsideItsAreasWhileItsStateLasts()
        {
            // Near at (1,1) and Far at (6,0) only receive areas while they are enabled.
            VisibilityComponent near = Add<VisibilityComponent>(Inactive("Near", new Vector2(1, 1)));
            VisibilityComponent far = Add<VisibilityComponent>(Inactive("Far", new Vector2(6, 0)));
            near.gameObject.SetActive(true);
            far.gameObject.SetActive(true);
            GameObject gameObject = Inactive("Lighthouse", Vector2.zero);
            LevelObject lighthouse = Object(gameObject, "Lit", State("Lit", OnOwnAnimationEnd("Dark")), State("Dark"));
            VisibilityAreaComponent area = Add<VisibilityAreaComponent>(gameObject, ("_componentStates", new List<VisibilityAreaComponentState>
            {
                ComponentState<VisibilityAreaComponentState>(default(AreaComponentStateType), new[] { "Lit" },
                    ("_areas", new List<Area> { Data<Area>(("_center", new Vector2(0, 1)), ("_radius", 2f)) }))
            }));
            List<string> events = RecordEvents<VisibilityAreaComponentEvent>(e => e.EventSubtype.ToString());
            gameObject.SetActive(true);
            UnityHost.RunFor(0.1f);
            Assert.Equal(new[] { area }, AreasOn(near));
            Assert.Empty(AreasOn(far));

            gameObject.transform.position = new Vector3(5, 0, 0);
            UnityHost.Frame();
            Assert.Empty(AreasOn(near));
            Assert.Equal(new[] { area }, AreasOn(far));
            // Leaving Lit withdraws the area from every component it was on, giving the Activate
            // and Diactivate pair, spelt as the event type has it.
            lighthouse.AnimationEnd();

            Assert.Empty(AreasOn(far));
            Assert.Equal(new[] { "Activate", "Diactivate" }, events);
        }

        // A U-shaped road: (0,0) up to (0,10), across to (10,10), down to (10,0).
        private void CreateLevelWithRoad(float gold = 100)
        {
            // Wood starts at 20 here, so wood costs can be paid.
            _level = CreateLevel(Limited(_gold, gold, 1000), Limited(_wood, 20, 1000));
            CreateGraph(new[] { new Vector2(0, 0), new Vector2(0, 10), new Vector2(10, 10), new Vector2(10, 0) }, (0, 1), (1, 2), (2, 3));
        }

        /// <summary>
        /// The runner takes a list of speed parameters, and a single entry sets the walking speed.
        /// </summary>
        private static (string, object) RunSpeed(float speed) =>
            ("_speedParameters", new List<RunnerComponentStateSpeedParameter> { Data<RunnerComponentStateSpeedParameter>(("_speed", speed)) });

        private static NavGraphPoint Spot(string name, Vector2 position, bool obstacle = false, string tag = "Untagged")
        {
            GameObject gameObject = Inactive(name, position);
            // The GameObject tag is written through its private field. Waypoint runners look for
            // points by this tag.
            UnityHost.SetField(gameObject, "m_Tag", tag);
            // A point of radius 1 covers a stretch of the edges near it. An obstacle point blocks
            // the graph there.
            NavGraphPoint point = Add<NavGraphPoint>(gameObject, ("_radius", 1f), ("_obstacle", obstacle));
            gameObject.SetActive(true);
            return point;
        }

        // A level object with a work point of radius 1 at its position; it starts in its first state.
        private static LevelObject CreateWorkplace(string name, Vector2 position, string[] tags, params LevelObjectState[] states)
        {
            GameObject gameObject = Inactive(name, position);
            LevelObject levelObject = Object(gameObject, states[0].Name, states);
            UnityHost.SetField(levelObject, "_tagCollection", Tags(tags));
            Add<WorkComponent>(gameObject);
            // The work point sits at the object itself. A mill at (10,2) is reached down the
            // road's right side at (10,3).
            Point(gameObject, Vector2.zero, 1);
            gameObject.SetActive(true);
            return levelObject;
        }

        private static WorkerComponent WorkerOf(LevelObject levelObject) => levelObject.GetComponent<WorkerComponent>();

        [Fact]
        public void J06_AddTaskPaysItsCostsAndCancelTaskRefundsThemAndReleasesTheWorker()
        {
            CreateLevelWithRoad();
            // Chop costs 30 gold, 5 wood and 1 colonist. Gold goes 100 → 70 and wood 20 → 15 when
            // the task is queued, while the colonist count stays at the single worker.
            Task chop = LevelScene.Task("Chop", Cost(_gold, 30), Cost(_wood, 5), Cost(_colonist, 1));
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], State("Idle", new List<Task> { chop }));
            LevelObject worker = CreateWorker("Worker", new Vector2(0, 2));
            UnityHost.Frame();
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(e => events.Add($"{e.EventSubtype} {e.Target.Task.name}"));
            EventManager.Instance.AddEventListener<WorkerComponentEvent>(e => events.Add($"{e.EventSubtype} {e.Target.name}"));

            TaskManager.Instance.AddTask(mill, chop);

            TaskInQueue queued = Assert.Single(TaskManager.Instance.TasksQueue);
            Assert.Same(mill, queued.Target);
            Assert.Equal(70, _level.GetResourceCount(_gold));
            Assert.Equal(15, _level.GetResourceCount(_wood));
            Assert.Equal(1, _level.GetResourceCount(_colonist));
            UnityHost.RunFor(0.5f);
            Assert.Equal("Run", worker.CurrentStateName);

            // Cancelling refunds the gold and the wood, empties the queue, and sends TaskCancelled
            // to the worker before the task's own TaskCancelled. The worker goes back to Idle and
            // is free.
            TaskManager.Instance.CancelTask(queued);

            Assert.Empty(TaskManager.Instance.TasksQueue);
            Assert.Equal(100, _level.GetResourceCount(_gold));
            Assert.Equal(20, _level.GetResourceCount(_wood));
            Assert.Equal(new[] { "TaskQueued Chop", "TaskRecieved Worker", "TaskCancelled Worker", "TaskCancelled Chop" }, events);
            Assert.Equal("Idle", worker.CurrentStateName);
            Assert.True(WorkerOf(worker).IsFree());
        }

        [Fact]
        public void TasksCompletedInOneFrameEachQueueTheirNextTask()
        {
            CreateLevelWithRoad();
            Task chop = LevelScene.Task("Chop");
            UnityHost.SetField(chop, "_nextTask", LevelScene.Task("Saw"));
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], State("Idle", new List<Task> { chop }));
            LevelObject barn = CreateWorkplace("Barn", new Vector2(0, 8), new string[0], State("Idle", new List<Task> { chop }));
            TaskManager.Instance.AddTask(mill, chop);
            TaskManager.Instance.AddTask(barn, chop);

            // The two tasks are completed in reverse queue order within one frame. Each queues its
            // own Saw, in completion order: Barn and then Mill.
            TaskManager.Instance.CompleteTask(TaskManager.Instance.TasksQueue[1]);
            TaskManager.Instance.CompleteTask(TaskManager.Instance.TasksQueue[0]);
            UnityHost.Frame();

            Assert.Equal(new[] { "Saw Barn", "Saw Mill" }, TaskManager.Instance.TasksQueue.Select(t => $"{t.Task.name} {t.Initiator.name}"));
        }

        [Fact]
        public void TaskCostsAreMultipliedByTheLevelsCostBonusesForTheirTasksAndExtendedByTheInitiatorsModifier()
        {
            CreateLevelWithRoad();
            // Wood is raised from 20 to 100 so the figures below are easy to follow.
            _level.ModifyResourceCount(_wood, 80);
            Task chop = LevelScene.Task("Chop", Cost(_gold, 20));
            Task saw = LevelScene.Task("Saw", Cost(_gold, 20));
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], State("Idle", new List<Task> { chop, saw }));
            Add<TaskCostModifierComponent>(mill.gameObject, ("_additionalTaskCosts", new List<TaskCost> { Cost(_wood, 12) }));
            // Both discounts apply to Chop and multiply: 20 gold × 0.5 × 0.7 = 7, so gold goes 100
            // → 93. The mill's extra 12 wood is reduced by the same 0.35 to 4.2, and 4 is taken
            // (100 → 96).
            _level.AddBonus(Asset<TaskCostReduceBonus>("Discount", ("_costModifier", 0.5f), ("_tasks", new List<Task> { chop })));
            _level.AddBonus(Asset<TaskCostReduceBonus>("Guild", ("_costModifier", 0.7f), ("_tasks", new List<Task> { chop })));

            TaskManager.Instance.AddTask(mill, chop);

            Assert.Equal(93, _level.GetResourceCount(_gold));
            Assert.Equal(96, _level.GetResourceCount(_wood));

            // Saw is not on either bonus list, so it costs the full 20 gold and 12 wood: 93 → 73
            // and 96 → 84.
            TaskManager.Instance.AddTask(mill, saw);

            Assert.Equal(73, _level.GetResourceCount(_gold));
            Assert.Equal(84, _level.GetResourceCount(_wood));

            // Cancelling Chop refunds what was actually paid, 7 gold and 4 wood: 73 → 80 and 84 →
            // 88.
            TaskManager.Instance.CancelTask(TaskManager.Instance.TasksQueue[0]);

            Assert.Equal(80, _level.GetResourceCount(_gold));
            Assert.Equal(88, _level.GetResourceCount(_wood));
        }

        [Fact]
        public void AddTaskRefusesAnUnaffordableTaskAndTheSameTaskTwiceFromOneInitiator()
        {
            CreateLevelWithRoad(gold: 25);
            Task chop = LevelScene.Task("Chop", Cost(_gold, 10));
            Task build = LevelScene.Task("Build", Cost(_gold, 30));
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], State("Idle", new List<Task> { chop, build }));
            LevelObject barn = CreateWorkplace("Barn", new Vector2(0, 8), new string[0], State("Idle", new List<Task> { chop }));
            int queuedEvents = 0;
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(e => queuedEvents++);

            // With 25 gold, the 30-gold Build is not available, and AddTask queues nothing and
            // takes nothing for it.
            Assert.False(build.IsTaskAvailable(mill));
            TaskManager.Instance.AddTask(mill, build);
            TaskManager.Instance.AddTask(mill, chop);
            // A second Chop from the same mill is refused, so only one TaskQueued event is sent
            // and gold is 25 - 10 = 15.
            TaskManager.Instance.AddTask(mill, chop);

            Assert.Equal(1, queuedEvents);
            Assert.Equal(15, _level.GetResourceCount(_gold));

            // The same task from a different initiator is accepted. It is queued after the mill's
            // and costs another 10 gold (15 → 5).
            TaskManager.Instance.AddTask(barn, chop);

            Assert.Equal(new[] { mill, barn }, TaskManager.Instance.TasksQueue.Select(t => t.Initiator));
            Assert.Equal(5, _level.GetResourceCount(_gold));
        }

        [Fact]
        public void ATaskForALevelObjectWithTagsIsQueuedOnTheTaggedObjectAndItsWorkerWalksThere()
        {
            CreateLevelWithRoad();
            Task fetch = LevelScene.Task("Fetch", Cost(_gold, 10), Cost(_colonist, 1));
            UnityHost.SetField(fetch, "_targetType", TaskTargetType.LevelObjectWithTags);
            UnityHost.SetField(fetch, "_targetTags", Tags("Well"));
            LevelObject house = CreateWorkplace("House", new Vector2(0, 8), new[] { "House" }, State("Idle", new List<Task> { fetch }));
            LevelObject worker = CreateWorker("Worker", new Vector2(0, 2));
            UnityHost.Frame();

            // While no object carries the Well tag, the task is neither queued nor paid for.
            TaskManager.Instance.AddTask(house, fetch);

            Assert.Empty(TaskManager.Instance.TasksQueue);
            Assert.Equal(100, _level.GetResourceCount(_gold));

            LevelObject well = CreateWorkplace("Well", new Vector2(10, 2), new[] { "Water", "Well" }, State("Idle"));
            UnityHost.Frame();
            TaskManager.Instance.AddTask(house, fetch);

            TaskInQueue queued = Assert.Single(TaskManager.Instance.TasksQueue);
            Assert.Same(house, queued.Initiator);
            // The initiator stays the house, but the target is the tagged well. The worker walks
            // to the well's point and stops at (10,3).
            Assert.Same(well, queued.Target);
            Assert.Equal(90, _level.GetResourceCount(_gold));
            bool started = false;
            EventManager.Instance.AddEventListener<WorkerComponentEvent>(e => started |= e.EventSubtype == WorkerComponentEventType.TaskStarted);
            Assert.True(UnityHost.RunUntil(() => started, 10f));
            Assert.Equal(new Vector2(10, 3), (Vector2)worker.transform.position, Near);
        }

        [Fact]
        public void TaskTriggerFiresOnTheEventOfItsOwnersTaskWhenTheTaskIsOneOfItsPossibleTasks()
        {
            CreateLevelWithRoad();
            Task chop = LevelScene.Task("Chop", Cost(_gold, 10));
            Task saw = LevelScene.Task("Saw", Cost(_gold, 10));
            // Each call builds new states, so the two workplaces do not share state objects. Idle
            // moves to Busy only when Chop is queued by the owner, and Busy moves back to Idle
            // when the owner's task is cancelled.
            LevelObjectState[] States() => new[]
            {
                State("Idle", new List<Task> { chop, saw },
                    Transition(Trigger<TaskTrigger>(TaskManagerEventType.TaskQueued, TriggerWithLevelObjectType.TriggerOwner, ("_possibleTasks", new List<Task> { chop })), To("Busy"))),
                State("Busy", Transition(Trigger<TaskTrigger>(TaskManagerEventType.TaskCancelled, TriggerWithLevelObjectType.TriggerOwner), To("Idle")))
            };
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], States());
            LevelObject barn = CreateWorkplace("Barn", new Vector2(0, 8), new string[0], States());
            UnityHost.Frame();

            TaskManager.Instance.AddTask(barn, chop);
            // Barn queues Chop and becomes Busy. Mill's Saw is not a possible task for the
            // trigger, so Mill stays Idle until it also queues Chop.
            TaskManager.Instance.AddTask(mill, saw);

            Assert.Equal("Busy", barn.CurrentStateName);
            Assert.Equal("Idle", mill.CurrentStateName);

            TaskManager.Instance.AddTask(mill, chop);

            Assert.Equal("Busy", mill.CurrentStateName);

            // Cancelling Mill's Chop, the last in the queue, returns only Mill to Idle.
            TaskManager.Instance.CancelTask(TaskManager.Instance.TasksQueue.Last());

            Assert.Equal("Idle", mill.CurrentStateName);
            Assert.Equal("Busy", barn.CurrentStateName);
        }

        [Fact]
        public void J07_TheWorkerNearestByPathGetsTheTaskAndWalksTheGraphToIt()
        {
            CreateLevelWithRoad();
            Task chop = LevelScene.Task("Chop", Cost(_colonist, 1));
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], State("Idle", new List<Task> { chop }));
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<WorkerComponentEvent>(e => events.Add($"{e.EventSubtype} {e.Target.name}"));
            EventManager.Instance.AddEventListener<RunnerComponentEvent>(e => events.Add($"{e.EventSubtype} {e.Target.name}"));
            LevelObject far = CreateWorker("Far", new Vector2(0, 2));
            // By straight line Far at (0,2) is nearer the mill at (10,2), 10 units against about
            // 10.6. By road Far needs 8 + 10 + 7 = 25 units and Near at (3,10) only 7 + 7 = 14, so
            // Near gets the task.
            LevelObject near = CreateWorker("Near", new Vector2(3, 10));
            UnityHost.RunFor(0.1f);
            events.Clear();

            TaskManager.Instance.AddTask(mill, chop);

            Assert.True(UnityHost.RunUntil(() => events.Contains("TaskStarted Near"), 10f));
            // Events after the task is queued: the worker receives it, starts running, completes
            // the run and then starts the task.
            Assert.Equal(new[] { "TaskRecieved Near", "StartRunning Near", "CompleteRunning Near", "TaskStarted Near" }, events);
            Assert.Equal(new Vector2(10, 3), (Vector2)near.transform.position, Near);
            Assert.Equal(new Vector2(0, 2), (Vector2)far.transform.position, Near);
            Assert.Same(TaskManager.Instance.TasksQueue[0], WorkerOf(near).CurrentTask);
        }

        [Fact]
        public void AWorkerOfAnotherKindThatCanActAsTheCostsKindTakesItAndABusyWorkerIsSkipped()
        {
            CreateLevelWithRoad();
            Task chop = LevelScene.Task("Chop", Cost(_colonist, 1));
            Task saw = LevelScene.Task("Saw", Cost(_colonist, 1));
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], State("Idle", new List<Task> { chop, saw }));
            // Pirate counts as a colonist, while Cook is a worker kind of its own.
            LevelObject pirate = CreateWorker("Pirate", new Vector2(0, 5), 5, Worker("Pirate", _colonist));
            LevelObject cook = CreateWorker("Cook", new Vector2(10, 6), 5, Worker("Cook"));
            LevelObject colonist = CreateWorker("Colonist", new Vector2(10, 8));
            UnityHost.Frame();

            TaskManager.Instance.AddTask(mill, chop);
            TaskManager.Instance.AddTask(mill, saw);
            UnityHost.Frame();

            // Chop goes to the colonist, 5 units away. For Saw the colonist is busy and the nearer
            // cook is the wrong kind, so the pirate takes it, 5 + 10 + 7 = 22 units away, and the
            // colonist cost is settled by the pirate.
            Assert.Equal(new[] { WorkerOf(colonist) }, TaskManager.Instance.TasksQueue[0].Workers);
            Assert.Equal(new[] { WorkerOf(pirate) }, TaskManager.Instance.TasksQueue[1].Workers);
            Assert.Empty(TaskManager.Instance.TasksQueue[1].WorkerCosts);
            Assert.True(WorkerOf(cook).IsFree());
        }

        [Fact]
        public void AWorkerTriggerFiresOnItsOwnersEventForItsPossibleTasksOnly()
        {
            CreateLevelWithRoad();
            Task chop = LevelScene.Task("Chop", Cost(_colonist, 1));
            Task saw = LevelScene.Task("Saw", Cost(_colonist, 1));
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], State("Idle", new List<Task> { chop, saw }));
            // Both workers react to receiving a task only when it is Chop.
            LevelObject sawyer = CreateWorker("Sawyer", new Vector2(10, 8), 5, _colonist, chop);
            LevelObject woodcutter = CreateWorker("Woodcutter", new Vector2(0, 2), 5, _colonist, chop);
            UnityHost.Frame();

            TaskManager.Instance.AddTask(mill, saw);
            UnityHost.Frame();

            // Saw is still assigned to the nearest worker, the sawyer, whose TaskRecieved trigger
            // does not fire, so it stays Idle. The next Chop then goes to the woodcutter, which
            // does run.
            Assert.Same(TaskManager.Instance.TasksQueue[0], WorkerOf(sawyer).CurrentTask);
            Assert.Equal("Idle", sawyer.CurrentStateName);

            TaskManager.Instance.AddTask(mill, chop);
            UnityHost.Frame();

            Assert.Equal("Run", woodcutter.CurrentStateName);
            Assert.Equal("Idle", sawyer.CurrentStateName);
        }

        [Fact]
        public void ARunnerWalksToATaggedReachableWaypointReportsAnUnreachableOneAndIdles()
        {
            CreateLevelWithRoad();
            Spot("Port", new Vector2(10, 2), tag: "Port");
            Spot("Wreck", new Vector2(0, 8), tag: "Wreck");
            // The reef on the top edge at (5,10) cuts the road, so the wreck at (0,8) cannot be
            // reached from (10,8).
            Spot("Reef", new Vector2(5, 10), obstacle: true);
            GameObject sailor = Inactive("Sailor", new Vector2(10, 8));
            LevelObject levelObject = Object(sailor, "Flee", State("Flee"), State("Wander"), State("Rest"));
            Add<RunnerComponent>(sailor, RunSpeed(5), ("_componentStates", new List<RunnerComponentState>
            {
                ComponentState<RunnerComponentState>(RunnerStateType.TaggedWaypoint, new[] { "Flee" }, ("_targetWaypointTag", "Port")),
                ComponentState<RunnerComponentState>(RunnerStateType.TaggedWaypoint, new[] { "Wander" }, ("_targetWaypointTag", "Wreck")),
                ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Rest" })
            }));
            List<RunnerComponentEventType> events = new List<RunnerComponentEventType>();
            EventManager.Instance.AddEventListener<RunnerComponentEvent>(e => events.Add(e.EventSubtype));

            sailor.SetActive(true);

            Assert.True(UnityHost.RunUntil(() => events.Contains(RunnerComponentEventType.CompleteRunning), 10f));
            Assert.Equal(new Vector2(10, 3), (Vector2)sailor.transform.position, Near);
            levelObject.CurrentStateName = "Wander";
            UnityHost.RunFor(1f);
            levelObject.CurrentStateName = "Rest";
            UnityHost.Frame();
            // Flee reaches the port at (10,3). Wander reports TargetWaypointNotFound and the
            // sailor stays at (10,3). Rest sends Idle.
            Assert.Equal(new[] { RunnerComponentEventType.StartRunning, RunnerComponentEventType.CompleteRunning,
                RunnerComponentEventType.TargetWaypointNotFound, RunnerComponentEventType.Idle }, events);
            Assert.Equal(new Vector2(10, 3), (Vector2)sailor.transform.position, Near);
        }

        [Fact]
        public void J08_PointsAndAgentsAttachToTheGraphAndGetPathGivesTheDistanceAndThePoints()
        {
            CreateGraph(new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10) }, (0, 1), (1, 2));
            NavGraphPoint gate = Spot("Gate", new Vector2(2, 0));
            NavGraphPoint shed = Spot("Shed", new Vector2(7, 0));
            NavGraphPoint mill = Spot("Mill", new Vector2(10, 6));
            Stack<Vector2> path = new Stack<Vector2>();

            // AffectedEdges holds, per edge, the covered stretch as fractions of the edge's
            // length. The gate at (2,0) with radius 1 covers 1 to 3 of the 10-unit first edge,
            // giving 0.1 to 0.3, and the mill at (10,6) covers 0.5 to 0.7 of the second.
            Assert.Equal(new[] { 0.1f, 0.3f }, gate.AffectedEdges[0], Near);
            Assert.Equal(new[] { 0.5f, 0.7f }, mill.AffectedEdges[1], Near);
            // From the gate's far end (3,0) to the corner is 7, plus 5 up to (10,5), which is 12.
            // The path holds the corner and the end point.
            Assert.Equal(12f, NavGraph.Instance.GetPath(gate.AffectedEdges, mill.AffectedEdges, path), 3);
            Assert.Equal(new[] { new Vector2(10, 0), new Vector2(10, 5) }, path, Near);
            // Gate to shed stays on one edge: from 3 to 6 is 3, and the path is just (6,0). A null
            // path only returns the distance.
            Assert.Equal(3f, NavGraph.Instance.GetPath(gate.AffectedEdges, shed.AffectedEdges, path), 3);
            Assert.Equal(new[] { new Vector2(6, 0) }, path, Near);
            // A point at the graph's start (0,0) reaches as far as 1, and one at the corner (10,0)
            // from 9, so the distance is 8.
            Assert.Equal(8f, NavGraph.Instance.GetPath(Spot("Dock", new Vector2(0, 0)).AffectedEdges, Spot("Corner", new Vector2(10, 0)).AffectedEdges, null), 3);

            Vector2[] placed = { new Vector2(4, 3), new Vector2(-3, -2), new Vector2(12, 15), new Vector2(6, -9) };
            // An agent jumps to the nearest point of the graph when enabled: (4,3) → (4,0),
            // (-3,-2) → the start (0,0), (12,15) → the end (10,10), and (6,-9) → (6,0).
            Vector2[] snapped = placed.Select(position =>
            {
                GameObject agent = Inactive("Agent", position);
                agent.AddComponent<NavGraphAgent>();
                agent.SetActive(true);
                return (Vector2)agent.transform.position;
            }).ToArray();
            Assert.Equal(new[] { new Vector2(4, 0), new Vector2(0, 0), new Vector2(10, 10), new Vector2(6, 0) }, snapped, Near);
        }

        [Fact]
        public void AnObstaclePointBlocksThePathAndSendsBlockersUpdatedWhenAddedAndRemoved()
        {
            CreateGraph(new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10) }, (0, 1), (1, 2));
            NavGraphPoint gate = Spot("Gate", new Vector2(2, 0));
            NavGraphPoint mill = Spot("Mill", new Vector2(10, 6));
            int blockersUpdated = 0;
            EventManager.Instance.AddEventListener<NavGraphEvent>(e => blockersUpdated += e.EventSubtype == NavGraphEventType.BlockersUpdated ? 1 : 0);

            // Enabling the rock on the second edge sends BlockersUpdated once and cuts the only
            // route, so GetPath returns float.MaxValue. Disabling it sends a second update and
            // restores 12.
            NavGraphPoint rock = Spot("Rock", new Vector2(10, 3), obstacle: true);

            Assert.Equal(1, blockersUpdated);
            Assert.Equal(float.MaxValue, NavGraph.Instance.GetPath(gate.AffectedEdges, mill.AffectedEdges, null));

            rock.gameObject.SetActive(false);

            Assert.Equal(2, blockersUpdated);
            Assert.Equal(12f, NavGraph.Instance.GetPath(gate.AffectedEdges, mill.AffectedEdges, null), 3);
        }

        [Fact]
        public void AWorkerWhoseWalkWasCancelledWalksAgainWhenItsTaskIsQueuedAgain()
        {
            CreateLevelWithRoad();
            Task chop = LevelScene.Task("Chop", Cost(_colonist, 1));
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new string[0], State("Idle", new List<Task> { chop }));
            LevelObject worker = CreateWorker("Worker", new Vector2(0, 2));
            UnityHost.Frame();
            TaskManager.Instance.AddTask(mill, chop);
            // After 1 s the worker has left (0,2). Cancelling stops it partway, and queueing again
            // makes it walk on from there to (10,3).
            UnityHost.RunFor(1f);
            TaskManager.Instance.CancelTask(TaskManager.Instance.TasksQueue[0]);
            UnityHost.Frame();
            Vector2 stoppedAt = worker.transform.position;
            bool started = false;
            EventManager.Instance.AddEventListener<WorkerComponentEvent>(e => started |= e.EventSubtype == WorkerComponentEventType.TaskStarted);

            TaskManager.Instance.AddTask(mill, chop);

            Assert.True(UnityHost.RunUntil(() => started, 10f));
            Assert.NotEqual(new Vector2(0, 2), stoppedAt);
            Assert.Equal(new Vector2(10, 3), (Vector2)worker.transform.position, Near);
        }

        // The hint waits for the mill (tagged "Mill") to offer an affordable chop reachable from the base; the barn is not tagged.
        private (LevelObject hint, LevelObject mill, NavGraphPoint rock) CreateTaskAvailableScene()
        {
            // Gold 60 against a 50-gold Chop. The rock, off at first, can be switched on to cut
            // the road between the base and the mill.
            CreateLevelWithRoad(gold: 60);
            Task chop = LevelScene.Task("Chop", Cost(_gold, 50));
            Spot("Base", new Vector2(0, 2), tag: "Base");
            NavGraphPoint rock = Spot("Rock", new Vector2(5, 10), obstacle: true);
            rock.gameObject.SetActive(false);
            LevelObject mill = CreateWorkplace("Mill", new Vector2(10, 2), new[] { "Mill" }, State("Idle", new List<Task> { chop }), State("Ruin"));
            CreateWorkplace("Barn", new Vector2(0, 8), new string[0], State("Idle", new List<Task> { chop }));
            // The trigger needs an object tagged Mill that offers Chop, enough resources to pay,
            // and a path from the point tagged Base. The barn offers Chop too, but is not tagged
            // Mill.
            TaskAvailableTrigger trigger = Asset<TaskAvailableTrigger>("MillReady", ("_targetLevelObjectTags", Tags("Mill")), ("_task", chop), ("_baseTag", "Base"));
            GameObject hint = Inactive("Hint", Vector2.zero);
            LevelObject hintObject = Object(hint, "Wait", State("Wait", Transition(trigger, To("Shown"))), State("Shown"));
            hint.SetActive(true);
            UnityHost.Frame();
            return (hintObject, mill, rock);
        }

        [Fact]
        public void J15_TaskAvailableTriggerCompletesOnceATaggedObjectOffersAnAffordableTaskReachableFromTheBase()
        {
            (LevelObject hint, LevelObject mill, NavGraphPoint rock) = CreateTaskAvailableScene();
            int completions = 0;
            EventManager.Instance.AddEventListener<TriggerHandlerEvent>(e =>
                completions += e.Target is TaskAvailableTriggerHandler && e.EventSubtype == TriggerHandlerEventType.TriggerHandlerComplete ? 1 : 0);

            // Before the level starts, a resource change leaves the hint waiting.
            _level.ModifyResourceCount(_wood, 1);
            Assert.Equal("Wait", hint.CurrentStateName);

            _level.Started = true;
            // Started, but the rock blocks the road from the base at (0,2) to the mill.
            rock.gameObject.SetActive(true);
            Assert.Equal("Wait", hint.CurrentStateName);

            // 60 - 40 = 20 gold cannot pay 50, so the hint still waits even with the road open
            // again.
            _level.ModifyResourceCount(_gold, -40);
            rock.gameObject.SetActive(false);
            Assert.Equal("Wait", hint.CurrentStateName);

            // In Ruin the mill offers no task. Restoring the gold alone is not enough.
            mill.CurrentStateName = "Ruin";
            _level.ModifyResourceCount(_gold, 40);
            Assert.Equal("Wait", hint.CurrentStateName);

            mill.CurrentStateName = "Idle";

            // Going back to Idle satisfies every condition at once, so the trigger completes
            // exactly once.
            Assert.Equal("Shown", hint.CurrentStateName);
            Assert.Equal(1, completions);
        }

        [Fact]
        public void TaskAvailableTriggerDoesNotCheckWhileTheSceneSwitches()
        {
            (LevelObject hint, LevelObject mill, NavGraphPoint _) = CreateTaskAvailableScene();
            _level.Started = true;
            mill.CurrentStateName = "Ruin";
            UnityHost.SetBuildScenes("Map");

            // While the switch runs, putting the mill back into Idle, which is the last missing
            // condition, does not show the hint.
            SceneSwitcher.Instance.SwitchScene("Map");
            mill.CurrentStateName = "Idle";
            string hintStateWhileSwitching = hint.CurrentStateName;

            Assert.True(UnityHost.RunUntil(() => !SceneSwitcher.IsSwitching, 5f));
            Assert.Equal("Wait", hintStateWhileSwitching);
        }

        private static readonly NearComparer Near = new NearComparer();

        private class NearComparer : IEqualityComparer<float>, IEqualityComparer<Vector2>
        {
            /// <summary>
            /// Floats count as equal within 1e-4 and vectors within 1e-3. GetHashCode always
            /// returns 0, which makes hash-based comparisons fall back to Equals.
            /// </summary>
            public bool Equals(float x, float y) => Mathf.Abs(x - y) < 1e-4f;

            public bool Equals(Vector2 x, Vector2 y) => Vector2.Distance(x, y) < 1e-3f;

            public int GetHashCode(float value) => 0;

            public int GetHashCode(Vector2 value) => 0;
        }

        private LevelObject CreateProducer(BaseProducerComponentStateType type, float time, params ResourceValue[] values)
        {
            GameObject gameObject = Inactive("Mine", Vector2.zero);
            // The transition to Full fires after two Produced events, not one.
            ResourceValueProducerComponentTrigger produced = Trigger<ResourceValueProducerComponentTrigger>(
                ResourceValueProducerComponentEventType.Produced, TriggerWithLevelObjectType.TriggerOwner, ("_neededCount", 2));
            LevelObject levelObject = Object(gameObject, "Work", State("Work", Transition(produced, To("Full"))), State("Full"));
            Add<ResourceValueProducerComponent>(gameObject, ("_componentStates", new List<ResourceValueProducerComponentState>
            {
                ComponentState<ResourceValueProducerComponentState>(type, new[] { "Work" }, ("_time", time), ("_resourceValues", values.ToList()))
            }));
            // Values may be negative. The producer then spends one resource to make another.
            gameObject.SetActive(true);
            return levelObject;
        }

        private static List<string> RecordProducerEvents()
        {
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<ResourceValueProducerComponentEvent>(e => events.Add(e.EventSubtype.ToString()));
            return events;
        }

        private static ResourceValueTrigger ResourceTrigger(Resource resource, string comparison, float value)
        {
            // The comparison enum is nested and private, so it is looked up by name and set from
            // the given string.
            ValueComparer comparer = Data<ValueComparer>(("_value", value));
            Type comparisonType = typeof(ValueComparer).GetNestedType("ComparisonType", System.Reflection.BindingFlags.NonPublic);
            UnityHost.SetField(comparer, "_comparison", Enum.Parse(comparisonType, comparison));
            return Asset<ResourceValueTrigger>("ResourceValueTrigger", ("_eventType", ResourceValueEventType.ResourceValueChanged),
                ("_resource", resource), ("_resourceCount", comparer));
        }

        /// <summary>
        /// A win condition; the cancel trigger can take back a goal that was already reached.
        /// </summary>
        private static global::Level.LevelGoal Goal(BaseTrigger trigger, BaseTrigger cancelTrigger = null) =>
            Data<global::Level.LevelGoal>(("_trigger", trigger), ("_cancelTrigger", cancelTrigger));

        [Fact]
        public void J10_AProducerAddsItsResourcesEachCycleUntilItsStateChanges()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000), Limited(_wood, 10, 1000));
            _level.Started = true;
            List<string> events = RecordProducerEvents();
            // Each 1 s cycle gives 5 gold and takes 1 wood. After two cycles (2.5 s) the mine is
            // Full with gold 0 → 10 and wood 10 → 8, and nothing more is produced.
            LevelObject mine = CreateProducer(BaseProducerComponentStateType.Continuous, 1f, Value(_gold, 5), Value(_wood, -1));

            UnityHost.RunFor(2.5f);

            Assert.Equal("Full", mine.CurrentStateName);
            Assert.Equal(10, _level.GetResourceCount(_gold));
            Assert.Equal(8, _level.GetResourceCount(_wood));
            Assert.Equal(new[] { "Start", "Filling", "Produced" }, events.Distinct());
            Assert.Equal(2, events.Count(e => e == "Produced"));
            // Each Produced event comes right after a Filling event.
            Assert.Equal("Filling", events[events.IndexOf("Produced") - 1]);
            UnityHost.RunFor(2f);
            Assert.Equal(10, _level.GetResourceCount(_gold));
        }

        [Fact]
        public void AProducerActivatedBeforeTheLevelStartsWaitsForLevelStartedAndStopsOnStopProducer()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000));
            List<string> events = RecordProducerEvents();
            LevelObject mine = CreateProducer(BaseProducerComponentStateType.Continuous, 1f, Value(_gold, 5));

            UnityHost.RunFor(2f);
            // Active before the level starts, the producer sends nothing and produces nothing, and
            // Start fires when Started is set.
            Assert.Empty(events);
            Assert.Equal(0, _level.GetResourceCount(_gold));

            _level.Started = true;
            Assert.Equal("Start", events.Single());
            UnityHost.RunFor(1.2f);
            Assert.Equal(5, _level.GetResourceCount(_gold));

            // StopProducer halts the cycle without changing state. It stops at 1.2 s, 0.2 s into
            // the next cycle.
            mine.GetComponent<ResourceValueProducerComponent>().StopProducer();
            Assert.Equal("Stop", events.Last());
            UnityHost.RunFor(2f);
            Assert.Equal(5, _level.GetResourceCount(_gold));
            Assert.Equal("Work", mine.CurrentStateName);
            // The 0.2 s already done plus 0.9 s passes the 1 s cycle, so the progress is kept
            // across the stop.
            mine.GetComponent<ResourceValueProducerComponent>().StartToContinue();
            UnityHost.RunFor(0.9f);
            Assert.Equal(10, _level.GetResourceCount(_gold));
        }

        [Fact]
        public void AOneTimeProducerSpedUpByItsBonusProducesOnceSooner()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000));
            _level.Started = true;
            List<string> events = RecordProducerEvents();
            LevelObject mine = CreateProducer(BaseProducerComponentStateType.OneTimeProducing, 1f, Value(_gold, 5));
            UnityHost.Frame();
            AffectedLevelObject affected = Data<AffectedLevelObject>(("_targetGameObject", mine.gameObject), ("_levelObjectStatesList", StatesList("Work")));
            Asset<ResourceValueProducerSpeedBonus>("Faster mines", ("_speedModifier", 4f), ("_duration", 100f),
                ("_affectedLevelObjects", new List<AffectedLevelObject> { affected })).Activate();

            // At speed ×4 the 1 s one-time cycle ends within 0.5 s. It produces once only, and a
            // single Produced is below the trigger's needed count of 2, so the mine stays in Work.
            Assert.True(UnityHost.RunUntil(() => events.Contains("Produced"), 0.5f));
            UnityHost.RunFor(3f);

            Assert.Equal(5, _level.GetResourceCount(_gold));
            Assert.Equal(1, events.Count(e => e == "Produced"));
            Assert.Equal("Work", mine.CurrentStateName);
        }

        [Fact]
        public void J11_TheLevelBankKeepsCountsWithinZeroAndTheLimitSendsEventsAndCountsWorkersAsTheirAliases()
        {
            // The config is built here so that its Amount can be checked afterwards.
            PiratesLevelConfig config = Asset<PiratesLevelConfig>("LevelConfig", ("_onLevelResources", new List<LimitedResourceValue> { Limited(_gold, 10, 1000) }));
            _level = CreateLevel(config);
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<ResourceValueEvent>(e => events.Add($"{e.EventSubtype} {e.Target.Resource.name} {e.Target.Amount}"));

            Assert.Equal(10, _level.GetResourceCount(_gold));
            // The starting limit reads int.MaxValue, not the config's 1000.
            Assert.Equal(int.MaxValue, _level.GetResourceLimit(_gold));
            // Trace: -30 clamps at 0. Adding 25 as a work resource sends ResourceToWork and makes
            // 25. +5 to the limit leaves it at int.MaxValue. Adding 40 - int.MaxValue makes the
            // limit 40. +100 clamps at 40. -10 to the limit makes 30 and cuts the count to 30. The
            // limit events carry the count at that moment, not the limit.
            _level.ModifyResourceCount(_gold, -30);
            _level.ModifyResourceCount(Value(_gold, 25), true);
            _level.ModifyResourceLimit(_gold, 5);
            _level.ModifyResourceLimit(_gold, 40 - int.MaxValue);
            _level.ModifyResourceCount(_gold, 100);
            _level.ModifyResourceLimit(_gold, -10);

            Assert.Equal(30, _level.GetResourceCount(_gold));
            Assert.Equal(30, _level.GetResourceLimit(_gold));
            // The level's changes never write back into the config asset.
            Assert.Equal(10, config.OnLevelResources[0].Amount);
            Assert.Equal(new[]
            {
                "ResourceValueChanged Gold 0", "ResourceToWork Gold 25", "ResourceValueChanged Gold 25", "ResourceLimitChanged Gold 25", "ResourceLimitChanged Gold 25",
                "ResourceValueChanged Gold 40", "ResourceLimitChanged Gold 40", "ResourceValueChanged Gold 30"
            }, events);

            // A pirate is a colonist alias: 2 pirates plus 1 colonist read as 2 pirates and 3
            // colonists.
            WorkerResource pirate = Worker("Pirate", _colonist);
            _level.ModifyResourceCount(pirate, 2);
            _level.ModifyResourceCount(_colonist, 1);
            Assert.Equal(2, _level.GetResourceCount(pirate));
            Assert.Equal(3, _level.GetResourceCount(_colonist));
        }

        [Fact]
        public void PersistentResourcesAreCountedInTheActiveProfile()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000));
            // A persistent resource is counted in the active profile rather than in the level. It
            // clamps at 0 there too: 8 - 20 → 0.
            Resource pearls = Resource("Pearls", true);
            PiratesPlayerProfile profile = Profile;
            profile.SavePersistentResourceCount("Pearls", 5);

            Assert.Equal(5, _level.GetResourceCount(pearls));
            _level.ModifyResourceCount(pearls, 3);
            Assert.Equal(8, profile.GetPersistentResourceCount("Pearls"));
            _level.ModifyResourceCount(pearls, -20);
            Assert.Equal(0, profile.GetPersistentResourceCount("Pearls"));
        }

        [Fact]
        public void FreezeBonusesBlockTheChangesTheyFreeze()
        {
            Resource rum = Resource("Rum");
            Resource fish = Resource("Fish");
            _level = CreateLevel(Limited(_gold, 50, 1000), Limited(_wood, 50, 1000), Limited(rum, 50, 1000), Limited(fish, 50, 1000));
            LevelResourceFreezeBonus freezeAll = Asset<LevelResourceFreezeBonus>("Freeze", ("_freezeBonusType", LevelResourceFreezeBonusType.FreezeAll),
                ("_resources", new List<Resource> { rum }));
            _level.AddBonus(Asset<LevelResourceFreezeBonus>("No loss", ("_freezeBonusType", LevelResourceFreezeBonusType.FreezeDecrease),
                ("_resources", new List<Resource> { _gold })));
            _level.AddBonus(Asset<LevelResourceFreezeBonus>("No gain", ("_freezeBonusType", LevelResourceFreezeBonusType.FreezeIncrease),
                ("_resources", new List<Resource> { _wood })));
            _level.AddBonus(freezeAll);

            // Each resource gets -10 and then +15 from 50. Gold is blocked only on loss, giving
            // 65. Wood is blocked only on gain, giving 40. Rum is frozen completely and stays at
            // 50. Fish is free and ends at 55.
            foreach (Resource resource in new[] { _gold, _wood, rum, fish })
            {
                _level.ModifyResourceCount(resource, -10);
                _level.ModifyResourceCount(resource, 15);
            }
            Assert.Equal(new float[] { 65, 40, 50, 55 }, new[] { _gold, _wood, rum, fish }.Select(_level.GetResourceCount));

            // Removing the freeze lets rum fall to 40.
            _level.RemoveBonus(freezeAll);
            _level.ModifyResourceCount(rum, -10);
            Assert.Equal(40, _level.GetResourceCount(rum));
        }

        [Fact]
        public void AResourceValueTriggerCompletesWhenTheCountPassesItsComparer()
        {
            _level = CreateLevel(Limited(_gold, 10, 1000), Limited(_wood, 100, 1000));
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<TriggerHandlerEvent>(e => events.Add(e.EventSubtype.ToString()));
            ITriggerHandler goldHandler = ResourceTrigger(_gold, "GreaterOrEqual", 50).GetHandler();
            ITriggerHandler woodHandler = ResourceTrigger(_wood, "Less", 150).GetHandler();

            // Wood 100 < 150 already holds at Start, so that handler completes at once. Gold 10 ≥
            // 50 does not.
            goldHandler.Start();
            woodHandler.Start();
            Assert.Equal(new[] { "TriggerHandlerComplete" }, events);
            Assert.True(woodHandler.IsComplete);
            events.Clear();
            // Wood rising to 200 sends no cancel for the handler that already completed, and gold
            // at 40 is still short.
            _level.ModifyResourceCount(_wood, 100);
            _level.ModifyResourceCount(_gold, 30);
            Assert.Empty(events);

            // Gold reaching 50 completes the gold handler.
            _level.ModifyResourceCount(_gold, 10);

            Assert.Equal(new[] { "TriggerHandlerComplete" }, events);
            Assert.True(goldHandler.IsComplete);
        }

        [Fact]
        public void J12_TheLevelClockRunsOnlyWhileStartedAndNotPausedAtTheBonusSpeed()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000));
            List<LevelEventType> events = new List<LevelEventType>();
            EventManager.Instance.AddEventListener<LevelEvent>(e => events.Add(e.EventSubtype));

            UnityHost.RunFor(1f);
            Assert.Equal(0, _level.CurrentLevelTime);
            _level.Started = true;
            UnityHost.RunFor(1f);
            Assert.Equal(1f, _level.CurrentLevelTime, 3);

            _level.Paused = true;
            Assert.Equal(0, Time.timeScale);
            Assert.True(AudioListener.pause);
            UnityHost.RunFor(1f);
            Assert.Equal(1f, _level.CurrentLevelTime, 3);
            _level.Paused = false;
            Assert.Equal(1, Time.timeScale);
            Assert.False(AudioListener.pause);

            _level.AddBonus(Asset<LevelTimeSpeedBonus>("Slow time", ("_speedModifier", 2f)));
            UnityHost.RunFor(1f);
            Assert.Equal(3f, _level.CurrentLevelTime, 3);
            Assert.Equal(new[] { LevelEventType.LevelStarted, LevelEventType.LevelPaused, LevelEventType.LevelUnPaused }, events);
        }

        [Fact]
        public void TheLevelCompletesWhenAllGoalsAreCompleteAndACancelledGoalMustCompleteAgain()
        {
            global::Level.LevelGoal goldGoal = Goal(ResourceTrigger(_gold, "GreaterOrEqual", 50), ResourceTrigger(_gold, "Less", 50));
            global::Level.LevelGoal woodGoal = Goal(ResourceTrigger(_wood, "GreaterOrEqual", 5));
            _level = CreateLevel(Asset<PiratesLevelConfig>("LevelConfig",
                ("_onLevelResources", new List<LimitedResourceValue> { Limited(_gold, 0, 1000), Limited(_wood, 0, 1000) }),
                ("_winConditions", new List<global::Level.LevelGoal> { goldGoal, woodGoal })));
            _level.Started = true;
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<LevelConditionEvent>(e => events.Add($"{e.EventSubtype} {(e.Target == goldGoal ? "gold" : "wood")}"));
            EventManager.Instance.AddEventListener<LevelEvent>(e => events.Add(e.EventSubtype.ToString()));

            // Trace: gold 50 completes the goal, 40 cancels it, wood 5 completes the wood goal,
            // and gold back at 50 completes gold again. LevelComplete is reported before that last
            // gold Complete event.
            _level.ModifyResourceCount(_gold, 50);
            _level.ModifyResourceCount(_gold, -10);
            Assert.False(goldGoal.IsComplete);
            _level.ModifyResourceCount(_wood, 5);
            Assert.False(_level.Complete);
            _level.ModifyResourceCount(_gold, 10);

            Assert.True(_level.Complete);
            Assert.Equal(new[] { "Complete gold", "CancelComplete gold", "Complete wood", "LevelComplete", "Complete gold" }, events);
            float time = _level.CurrentLevelTime;
            // Once the level is complete, the clock stops.
            UnityHost.RunFor(1f);
            Assert.Equal(time, _level.CurrentLevelTime);
            PiratesLevelConfig config = (PiratesLevelConfig)_level.LevelConfig;
            UnityEngine.Object.Destroy(_level.gameObject);
            UnityHost.Frame();
            // A new level from the same config completes again, so goal progress lives in the
            // level and not in the shared assets.
            _level = CreateLevel(config);
            _level.ModifyResourceCount(_gold, 50);
            _level.ModifyResourceCount(_wood, 5);
            Assert.Equal(2, events.Count(e => e == "LevelComplete"));
        }

        [Fact]
        public void PiratesLevelGoalTriggerSavesTheStarsAndTheGoldToTheProfile()
        {
            Resource allGold = Resource("AllGold", true);
            Resource goldAchieves = Resource("GoldAchieves", true);
            // The level ends at 1000 wood and the goal trigger fires at 100 gold. Three stars are
            // given up to 3 s and one star from 10 s.
            _level = CreateLevel(Asset<PiratesLevelConfig>("LevelConfig",
                ("_onLevelResources", new List<LimitedResourceValue> { Limited(_gold, 0, 1000), Limited(_wood, 0, 1000) }),
                ("_levelEndTrigger", ResourceTrigger(_wood, "GreaterOrEqual", 1000)), ("_levelGoalTrigger", ResourceTrigger(_gold, "GreaterOrEqual", 100)),
                ("gold", allGold), ("goldAchieves", goldAchieves), ("_threeStarsTime", 3f), ("_oneStarTime", 10f)));
            // resourceLevel names the persistent count where the stars are saved.
            UnityHost.SetField(_level, "resourceLevel", Resource("Level1", true));
            GameObject winMenu = new GameObject("WinMenu");
            Add<global::Level.WinMenuLevel>(winMenu, ("_window", new GameObject("WinPanel")));
            GameObject market = new GameObject("Market");
            // The win menu, the market and the win particles are created because reaching the goal
            // calls on them.
            Add<Markert.MarketManager>(market, ("_window", new GameObject("MarketPanel")), ("buttonMarket", new GameObject("MarketButton").AddComponent<Button>()));
            Add<ParticalWin>(new GameObject("ParticalWin"), ("partical", new GameObject("WinParticles").AddComponent<ParticleSystem>()));
            PiratesPlayerProfile profile = Profile;
            profile.SavePersistentResourceCount("Level1", 1);
            profile.SavePersistentResourceCount("AllGold", 500);
            profile.SavePersistentResourceCount("GoldAchieves", 200);
            _level.Started = true;
            // 5 s of level time lies between the 3 s and 10 s marks, and the saved count becomes
            // 2.
            UnityHost.RunFor(5f);

            // Reaching the goal stops the level, adds the level's 100 gold to both persistent gold
            // counts (500 → 600 and 200 → 300), and writes the profile file.
            _level.ModifyResourceCount(_gold, 100);

            Assert.False(_level.Started);
            Assert.Equal(2, profile.GetPersistentResourceCount("Level1"));
            Assert.Equal(600, profile.GetPersistentResourceCount("AllGold"));
            Assert.Equal(300, profile.GetPersistentResourceCount("GoldAchieves"));
            Assert.True(File.Exists(Path.Combine(ProfileManager.ProfilesPath, ".profile")));
            Assert.NotNull(GameObject.Find("WinParticles(Clone)"));
            // Destroying the ParticalWin object also removes the particle copy it spawned.
            UnityEngine.Object.Destroy(GameObject.Find("ParticalWin"));
            UnityHost.Frame();
            Assert.Null(GameObject.Find("WinParticles(Clone)"));
        }

        [Fact]
        public void J19_WithTheCheatFileTheLevelKeysAndCheatWindowWork()
        {
            string streamingAssets = Directory.CreateTempSubdirectory("cheats").FullName;
            // An empty PirateCheat.txt in the streaming assets folder is enough to turn the cheats
            // on.
            File.WriteAllText(Path.Combine(streamingAssets, "PirateCheat.txt"), "");
            UnityHost.StreamingAssetsPath = streamingAssets;
            try
            {
                _level = CreateLevel(Limited(_gold, 10, 1000), Limited(_wood, 0, 1000));
                Assert.True(Cheats.Enabled);
                UnityHost.Frame();

                PressKeyThenFrame(KeyCode.C);
                // C adds 1000 to every on-level resource: gold 10 → 1010 and wood 0 → 1000.
                Assert.Equal(new float[] { 1010, 1000 }, new[] { _gold, _wood }.Select(_level.GetResourceCount));
                PressKeyThenFrame(KeyCode.T);
                Assert.True(UnityEngine.Object.FindObjectOfType<TimingDebugger>().ShowInfo);
                // S switches the time scale to 3, and pressing it again sets it back to 1.
                PressKeyThenFrame(KeyCode.S);
                Assert.Equal(3, Time.timeScale);
                PressKeyThenFrame(KeyCode.S);
                Assert.Equal(1, Time.timeScale);

                // W opens the cheat window, whose buttons add 1000 again and set the time scale to
                // 3. Once the window is closed, its buttons do nothing.
                PressKeyThenFrame(KeyCode.W);
                UnityHost.PressGuiButton("Add 1000 for all");
                UnityHost.PressGuiButton("Fast");
                UnityHost.Frame();
                Assert.Equal(2010, _level.GetResourceCount(_gold));
                Assert.Equal(3, Time.timeScale);
                UnityHost.PressGuiButton("Close");
                UnityHost.Frame();
                UnityHost.PressGuiButton("Add 1000 for all");
                UnityHost.Frame();
                Assert.Equal(2010, _level.GetResourceCount(_gold));

                // While the level is paused, the C key adds nothing.
                _level.Paused = true;
                PressKeyThenFrame(KeyCode.C);
                Assert.Equal(2010, _level.GetResourceCount(_gold));
            }
            finally
            {
                // Cheats.Enabled is static and would stay on for later tests, so it is reset even
                // when an assertion fails.
                Cheats.Enabled = false;
                Directory.Delete(streamingAssets, true);
            }
        }

        [Fact]
        public void WithoutTheCheatFileTheCheatKeysDoNothing()
        {
            string streamingAssets = Directory.CreateTempSubdirectory("no-cheats").FullName;
            UnityHost.StreamingAssetsPath = streamingAssets;
            _level = CreateLevel(Limited(_gold, 10, 1000));
            UnityHost.Frame();

            // Without the file, no key or GUI button changes gold or the time scale.
            PressKeyThenFrame(KeyCode.C);
            PressKeyThenFrame(KeyCode.S);
            UnityHost.PressGuiButton("Add 1000 for all");
            PressKeyThenFrame(KeyCode.W);

            Assert.False(Cheats.Enabled);
            Assert.Equal(10, _level.GetResourceCount(_gold));
            Assert.Equal(1, Time.timeScale);
            Directory.Delete(streamingAssets, true);
        }

        /// <summary>
        /// The cheats act on a key release, and the frame lets the level read it.
        /// </summary>
        private static void PressKeyThenFrame(KeyCode key)
        {
            UnityHost.ReleaseKey(key);
            UnityHost.Frame();
        }

        [Fact]
        public void J18_SortersOrderRenderersByY()
        {
            // The parts are placed at y = 1, 3 and 2. Each has a root and a child on LevelObjects,
            // plus a child on Default with order 77 that the sorter leaves alone.
            GameObject[] parts = new[] { 1f, 3f, 2f }.Select(y => SortableObject(y)).ToArray();
            GameObject ySorted = Inactive("Palm", new Vector2(0, 1.5f));
            SpriteRenderer[] palmRenderers = { AddSpriteRenderer(ySorted, "Default"), AddSpriteRenderer(new GameObject("Leaves"), "Default"), AddSpriteRenderer(new GameObject("Shadow"), "Shadows") };
            palmRenderers[1].transform.SetParent(ySorted.transform, false);
            palmRenderers[2].transform.SetParent(ySorted.transform, false);
            // The palm is sorted at its position plus (0,-0.5). The shadow is ignored and keeps
            // its layer and order.
            Add<SimpleYSorter>(ySorted, ("_sortingLayer", "LevelObjects"), ("_sortingPoint", new Vector3(0, -0.5f, 0)),
                ("_ignoreRenderers", new List<Renderer> { palmRenderers[2] }));
            ySorted.SetActive(true);

            UnityHost.RunFor(0.2f);
            // Lower y draws in front. The part at y = 3 gets 0,1, the one at 2 gets 2,3, and the
            // one at 1 gets 4,5, while the Default renderers stay at 77.
            Assert.Equal(new[] { 4, 5, 77, 0, 1, 77, 2, 3, 77 }, parts.SelectMany(p => p.GetComponentsInChildren<Renderer>()).Select(r => r.sortingOrder));
            Assert.Equal(new[] { "LevelObjects", "LevelObjects", "Shadows" }, palmRenderers.Select(r => r.sortingLayerName));
            // The palm's point is y = 1.5 - 0.5 = 1, giving orders -100 and -99, which fits order
            // = -100 × y with each following renderer one higher.
            Assert.Equal(new[] { -100, -99, 0 }, palmRenderers.Select(r => r.sortingOrder));

            parts[0].transform.position = new Vector2(0, 5);
            ySorted.transform.position = new Vector2(0, -1);
            UnityHost.RunFor(0.2f);
            Assert.Equal(new[] { 0, 1, 77, 2, 3, 77, 4, 5, 77 }, parts.SelectMany(p => p.GetComponentsInChildren<Renderer>()).Select(r => r.sortingOrder));
            // After the move the point is -1 - 0.5 = -1.5, which gives 150 and 151.
            Assert.Equal(new[] { 150, 151, 0 }, palmRenderers.Select(r => r.sortingOrder));
            parts[2].transform.position = new Vector2(0, 3);
            // Two parts at the same y compare as equal.
            Assert.Equal(0, parts[1].GetComponent<SortablePart>().CompareTo(parts[2].GetComponent<SortablePart>()));
        }

        private static GameObject SortableObject(float y)
        {
            GameObject gameObject = Inactive("House", new Vector2(0, y));
            AddSpriteRenderer(gameObject, "LevelObjects");
            foreach (string layer in new[] { "LevelObjects", "Default" })
            {
                GameObject child = new GameObject(layer);
                child.transform.SetParent(gameObject.transform, false);
                AddSpriteRenderer(child, layer).sortingOrder = layer == "Default" ? 77 : 0;
            }
            gameObject.AddComponent<SortablePart>();
            gameObject.SetActive(true);
            return gameObject;
        }

        private static SpriteRenderer AddSpriteRenderer(GameObject gameObject, string sortingLayer)
        {
            SpriteRenderer renderer = gameObject.AddComponent<SpriteRenderer>();
            renderer.sortingLayerName = sortingLayer;
            return renderer;
        }

        [Fact]
        public void LevelCameraCenterGeneratorMaskAndBackgroundSetUpTheLevelScene()
        {
            UnityHost.SetScreenResolution(1024, 768);
            _level = CreateLevel(Limited(_gold, 0, 1000));
            Camera.main.transform.position = new Vector3(0, 2, -10);
            Add<LevelCameraCenter>(Inactive("CameraCenter", Vector2.zero), ("_cameraOffset", 0.5f)).gameObject.SetActive(true);
            // On a 1024 × 768 screen with offset 0.5, the camera's x is set to 10/9, while y and z
            // are kept.
            Assert.Equal(10f / 9f, Camera.main.transform.position.x, 4);
            Assert.Equal(new Vector2(2, -10), new Vector2(Camera.main.transform.position.y, Camera.main.transform.position.z));

            GameObject mask = Inactive("Mask", Vector2.zero);
            SpriteMask spriteMask = mask.AddComponent<SpriteMask>();
            mask.AddComponent(typeof(LevelObject).Assembly.GetType("Belmera.Game.LevelObject.GeneratorMask"));
            mask.SetActive(true);
            // The generator mask builds a 300 × 300 all-white texture for its sprite.
            Assert.Equal((300, 300), (spriteMask.sprite.texture.width, spriteMask.sprite.texture.height));
            Assert.All(UnityHost.GetField<Color[]>(spriteMask.sprite.texture, "m_Pixels"), color => Assert.Equal(Color.white, color));

            Background background = new GameObject("Background").AddComponent<Background>();
            background.transform.position = Camera.main.transform.position;
            // The background's collider is a trigger. With the mouse at the screen centre, the
            // background is the only target that receives level mouse events.
            Assert.True(background.BoxCollider2D.isTrigger);
            List<IOnLevelMouseHandler> overs = new List<IOnLevelMouseHandler>();
            EventManager.Instance.AddEventListener<LevelMouseEvent>(e => overs.Add(e.Target));
            UnityHost.SetMousePosition(new Vector3(512, 384, 0));
            UnityHost.Frame();
            Assert.Same(background, overs.Single());
        }
    }
}
