using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Visibility;
using Belmera.Game.LevelObject.Components.VisibilityArea;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Tags;
using UnityEngine;
using Xunit;
using static Game.Tests.LevelScene;

namespace Game.Tests
{
    public partial class LevelCoreTests
    {
        private static List<string> RecordEvents<TEvent>(Func<TEvent, string> describe)
        {
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<TEvent>(e => events.Add(describe(e)));
            return events;
        }

        private static TagCollection LevelObjectTags(params string[] tags) => Data<TagCollection>(("_tags", tags.ToList()));

        private static LevelObjectTrigger AnimationEndTrigger(TriggerWithLevelObjectType targetType, params string[] tags) =>
            Trigger<LevelObjectTrigger>(LevelObjectEventType.AnimationEnd, targetType, ("_targetTags", LevelObjectTags(tags)));

        private static TriggeredStateTransition OnOwnAnimationEnd(string targetState, Vector3 offset = default, GameObject prefab = null) =>
            Transition(AnimationEndTrigger(TriggerWithLevelObjectType.TriggerOwner), To(targetState, offset, prefab));

        private static LevelObject CreateStatedObject(string name, Vector2 position, string[] tags, string currentState, params LevelObjectState[] states)
        {
            GameObject gameObject = Inactive(name, position);
            LevelObject levelObject = Object(gameObject, currentState, states);
            UnityHost.SetField(levelObject, "_tagCollection", LevelObjectTags(tags));
            gameObject.SetActive(true);
            return levelObject;
        }

        private static AffectedLevelObject Affected(LevelObject levelObject, params string[] states) =>
            Data<AffectedLevelObject>(("_targetGameObject", levelObject.gameObject), ("_levelObjectStatesList", StatesList(states)));

        [Fact]
        public void J05_ATriggeredTransitionMovesTheObjectToItsNextStateAndPlaysItsAnimatorState()
        {
            GameObject gameObject = Inactive("Hut", new Vector2(2, 3));
            GameObject view = new GameObject("View");
            view.transform.SetParent(gameObject.transform, false);
            Animator animator = Add<Animator>(view, ("_states", new List<string> { "Idle", "Built" }));
            LevelObject hut = Object(gameObject, "Idle", State("Idle", OnOwnAnimationEnd("Built", new Vector3(1, 0, 0))), State("Built"));
            List<string> events = RecordEvents<LevelObjectEvent>(e => $"{e.EventSubtype} {e.Target.CurrentStateName}");
            gameObject.SetActive(true);
            UnityHost.Frame();

            hut.AnimationEnd();

            Assert.Equal("Built", hut.CurrentStateName);
            Assert.Equal(new Vector2(3, 3), (Vector2)hut.transform.position);
            Assert.Equal("Built", UnityHost.GetField<string>(animator, "_stateName"));
            Assert.Equal(new[] { "StateChanged Idle", "Enabled Idle", "AnimationEnd Idle", "StateChanged Built" }, events);
        }

        [Fact]
        public void J05_ATransitionToAPrefabReplacesTheObjectAndAnEmptyTargetStateDestroysIt()
        {
            GameObject prefab = new GameObject("Ship");
            prefab.transform.SetParent(Inactive("Prefabs", Vector2.zero).transform, false);
            Object(prefab, "Small", State("Small"), State("Big", OnOwnAnimationEnd("")));
            GameObject harbour = new GameObject("Harbour");
            LevelObject boat = CreateStatedObject("Boat", new Vector2(4, 1), new string[0], "Wreck", State("Wreck", OnOwnAnimationEnd("Big", new Vector3(0, 2, 0), prefab)));
            boat.transform.SetParent(harbour.transform, true);
            UnityHost.Frame();
            List<string> events = RecordEvents<LevelObjectEvent>(e => $"{e.EventSubtype} {e.Target.name}");

            boat.AnimationEnd();
            UnityHost.Frame();

            Assert.True(boat == null);
            LevelObject ship = harbour.GetComponentInChildren<LevelObject>();
            Assert.Equal("Big", ship.CurrentStateName);
            Assert.Equal(new Vector2(4, 3), (Vector2)ship.transform.position);
            ship.AnimationEnd();
            UnityHost.Frame();
            Assert.True(ship == null);
            Assert.Equal(0, harbour.transform.childCount);
            Assert.Equal(new[] { "Disabled Boat", "Disabled Ship(Clone)" }, events.Where(e => e.StartsWith("Disabled")));
        }

        [Fact]
        public void J05_TriggersTargetTheirOwnerAnyObjectOrAnObjectWithOneOfTheirTags()
        {
            LevelObject owner = CreateStatedObject("Owner", Vector2.zero, new string[0], "Wait", State("Wait", OnOwnAnimationEnd("Done")), State("Done"));
            LevelObject any = CreateStatedObject("Any", Vector2.zero, new string[0], "Wait",
                State("Wait", Transition(AnimationEndTrigger(TriggerWithLevelObjectType.Any), To("Done"))), State("Done"));
            LevelObject tagged = CreateStatedObject("Tagged", Vector2.zero, new string[0], "Wait",
                State("Wait", Transition(AnimationEndTrigger(TriggerWithLevelObjectType.LevelObjectWithTags, "House", "Farm"), To("Done"))), State("Done"));
            LevelObject rock = CreateStatedObject("Rock", Vector2.zero, new[] { "Rock" }, "Idle", State("Idle"));
            LevelObject house = CreateStatedObject("House", Vector2.zero, new[] { "House", "Old" }, "Idle", State("Idle"));
            UnityHost.Frame();

            rock.AnimationEnd();
            Assert.Equal(new[] { "Wait", "Done", "Wait" }, new[] { owner, any, tagged }.Select(o => o.CurrentStateName));
            house.AnimationEnd();
            Assert.Equal(new[] { "Wait", "Done", "Done" }, new[] { owner, any, tagged }.Select(o => o.CurrentStateName));
            owner.AnimationEnd();
            Assert.Equal("Done", owner.CurrentStateName);
        }

        [Fact]
        public void J05_AnOnExitStateTriggerFiresWhenATaggedObjectLeavesThoseStates()
        {
            LevelObjectStateTrigger trigger = Trigger<LevelObjectStateTrigger>(LevelObjectEventType.StateChanged, TriggerWithLevelObjectType.LevelObjectWithTags,
                ("_targetTags", LevelObjectTags("House")), ("_targetLevelObjectState", StatesList("Burning")), ("_onExitFromThatStates", true));
            LevelObject watcher = CreateStatedObject("Watcher", Vector2.zero, new string[0], "Worried", State("Worried", Transition(trigger, To("Relieved"))), State("Relieved"));
            LevelObject shed = CreateStatedObject("Shed", Vector2.zero, new[] { "Shed" }, "Idle",
                State("Idle", OnOwnAnimationEnd("Burning")), State("Burning", OnOwnAnimationEnd("Ashes")), State("Ashes"));
            LevelObject house = CreateStatedObject("House", Vector2.zero, new[] { "House" }, "Idle",
                State("Idle", OnOwnAnimationEnd("Burning")), State("Burning", OnOwnAnimationEnd("Ashes")), State("Ashes"));
            UnityHost.Frame();

            shed.AnimationEnd();
            shed.AnimationEnd();
            house.AnimationEnd();
            Assert.Equal("Worried", watcher.CurrentStateName);
            house.AnimationEnd();

            Assert.Equal("Ashes", house.CurrentStateName);
            Assert.Equal("Relieved", watcher.CurrentStateName);
        }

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

            PointAt(0.2f, 0);
            UnityHost.Frame();
            UnityHost.PressMouseButton(0);
            UnityHost.Frame();
            UnityHost.ReleaseMouseButton(0);
            UnityHost.Frame();
            PointAt(-0.4f, 0);
            UnityHost.Frame();
            UnityHost.SetUiUnderPointer(new GameObject("Button"));
            PointAt(0.2f, 0);
            UnityHost.PressMouseButton(0);
            UnityHost.Frame();

            Assert.Equal(new[] { "MouseOver Worker", "MouseDown Worker", "MouseUp Worker", "MouseOut Worker", "MouseOver House" }, events);
        }

        [Fact]
        public void J13_TheLevelRegistersEnabledObjectsAndFindsThemByAllTheGivenTags()
        {
            _level = CreateLevel();
            LevelObject mill = CreateStatedObject("Mill", Vector2.zero, new[] { "Building", "Mill" }, "Idle", State("Idle"));
            LevelObject hut = CreateStatedObject("Hut", Vector2.zero, new[] { "Building" }, "Idle", State("Idle"));
            LevelObject worker = CreateStatedObject("Worker", Vector2.zero, new[] { "Worker" }, "Idle", State("Idle"));
            Assert.Empty(_level.LevelObjects);
            UnityHost.Frame();

            Assert.Equal(new HashSet<LevelObject> { mill, hut, worker }, _level.LevelObjects);
            Assert.Equal(2, _level.GetLevelObjectsCountByTags(new[] { "Building" }));
            Assert.Same(mill, _level.GetLevelObjectByTags(new[] { "Mill", "Building" }));
            Assert.Null(_level.GetLevelObjectByTags(new[] { "Worker", "Building" }));
            List<LevelObject> found = new List<LevelObject> { worker };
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
            UnityHost.RunFor(5f);

            haste.Activate();
            Assert.Equal(new Bonus[] { haste }, _level.GetBonuses<Bonus>());
            UnityHost.RunFor(1.9f);
            Assert.Equal(new[] { haste }, _level.GetBonuses<WorkSpeedBonus>());
            UnityHost.RunFor(0.2f);
            Assert.Empty(_level.GetBonuses<Bonus>());
            Assert.Equal(new[] { "Activate Haste", "Deactivate Haste" }, events);

            float levelTime = _level.CurrentLevelTime;
            Asset<LevelTimeBonus>("Hourglass", ("_bonusTime", 3f)).Activate();
            Assert.Equal(levelTime - 3f, _level.CurrentLevelTime, 3);
            Assert.Empty(_level.GetBonuses<Bonus>());
            Asset<LevelTimeBonus>("BigHourglass", ("_bonusTime", 100f)).Activate();
            Assert.Equal(0f, _level.CurrentLevelTime);
        }

        [Fact]
        public void J14_SpeedAndResourceBonusesSpeedUpTheWalkAndTheWorkAndMultiplyTheYield()
        {
            CreateLevelWithGraph();
            Task task = LevelScene.Task("Chop", Cost(_colonist, 1));
            LevelObject worker = CreateWorker("Worker", new Vector2(0, 0));
            LevelObject building = CreateBuilding("Sawmill", new Vector2(10, 10), task, WorkStateType.WorkStartsWithOneWorker, 2f, Value(_wood, 5));
            _level.Started = true;
            UnityHost.Frame();
            Asset<RunnerSpeedBonus>("Run", ("_duration", 100f), ("_speedModifier", 2f), ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(worker, "Run") })).Activate();
            Asset<WorkerSpeedBonus>("Strong", ("_duration", 100f), ("_speedModifier", 1.5f), ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(worker, "Idle", "Run") })).Activate();
            Asset<WorkSpeedBonus>("Saws", ("_duration", 100f), ("_speedModifier", 2f), ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(building, "Idle") })).Activate();
            Asset<WorkResourcesBonus>("Harvest", ("_duration", 100f), ("_resourceCountModifier", 3f), ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(building, "Idle") })).Activate();
            Dictionary<WorkComponentEventType, float> times = new Dictionary<WorkComponentEventType, float>();
            EventManager.Instance.AddEventListener<WorkComponentEvent>(e => times.TryAdd(e.EventSubtype, Time.time));
            float queued = Time.time;

            TaskManager.Instance.AddTask(building, task);

            Assert.True(UnityHost.RunUntil(() => times.ContainsKey(WorkComponentEventType.WorkComplete), 5f));
            Assert.InRange(times[WorkComponentEventType.WorkStart] - queued, 1.6f, 1.9f);
            Assert.InRange(times[WorkComponentEventType.WorkComplete] - times[WorkComponentEventType.WorkStart], 0.6f, 0.85f);
            Assert.Equal(15, _level.GetResourceCount(_wood));
        }

        private LevelObject CreateProducer(string name, Resource resource)
        {
            GameObject gameObject = Inactive(name, Vector2.zero);
            LevelObject levelObject = Object(gameObject, "Work", State("Work"));
            Add<ResourceValueProducerComponent>(gameObject, ("_componentStates", new List<ResourceValueProducerComponentState>
            {
                ComponentState<ResourceValueProducerComponentState>(BaseProducerComponentStateType.Continuous, new[] { "Work" },
                    ("_time", 1f), ("_resourceValues", new List<ResourceValue> { Value(resource, 1) }))
            }));
            gameObject.SetActive(true);
            return levelObject;
        }

        [Fact]
        public void J14_ALevelObjectBonusAffectsOnlyTheObjectWithTheSameTagsInOneOfItsStates()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000), Limited(_wood, 0, 1000));
            _level.Started = true;
            LevelObject mine = CreateProducer("Mine", _gold);
            LevelObject sawmill = CreateProducer("Sawmill", _wood);
            UnityHost.Frame();
            ResourceValueProducerSpeedBonus rush = Asset<ResourceValueProducerSpeedBonus>("Rush", ("_duration", 1.2f), ("_speedModifier", 4f),
                ("_affectedLevelObjects", new List<AffectedLevelObject> { Affected(mine, "Work"), Affected(sawmill, "Rest") }));

            rush.Activate();
            UnityHost.RunFor(1.2f);

            Assert.InRange(_level.GetResourceCount(_gold), 3, 5);
            Assert.Equal(1, _level.GetResourceCount(_wood));
            float gold = _level.GetResourceCount(_gold);
            UnityHost.RunFor(0.9f);
            Assert.InRange(_level.GetResourceCount(_gold) - gold, 0, 1);
        }

        [Fact]
        public void J16_AStatePlaysItsSoundsAndLeavingItStopsTheLoopingAndInterruptableOnes()
        {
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

            Assert.Equal(new[] { 0.6f }, sawmill.GetComponents<AudioSource>().Select(source => source.volume));
        }

        private static HashSet<VisibilityAreaComponent> AreasOn(VisibilityComponent visibility) =>
            UnityHost.GetField<HashSet<VisibilityAreaComponent>>(visibility, "_areas");

        [Fact]
        public void J17_AVisibilityAreaAddsItselfToTheVisibilityComponentsInsideItsAreasWhileItsStateLasts()
        {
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
            List<string> events = RecordEvents<VisibilityAreComponentEvent>(e => e.EventSubtype.ToString());
            gameObject.SetActive(true);
            UnityHost.RunFor(0.1f);
            Assert.Equal(new[] { area }, AreasOn(near));
            Assert.Empty(AreasOn(far));

            gameObject.transform.position = new Vector3(5, 0, 0);
            UnityHost.Frame();
            Assert.Empty(AreasOn(near));
            Assert.Equal(new[] { area }, AreasOn(far));
            lighthouse.AnimationEnd();

            Assert.Empty(AreasOn(far));
            Assert.Equal(new[] { "Activate", "Diactivate" }, events);
        }
    }
}
