/*
 * Builds level one from code at runtime. Populate creates the resources and tasks, fills the
 * config (SetGoal adds the goal, stars and alert groups), and creates the level and road graph. It
 * then hands each building to its own Create method, followed by the totems, tooltips, abilities,
 * briefing and HUD. The static fields carry gold, sugar, rum, the shared FlyResource and the
 * Prefabs root from Populate to those methods, so every helper must run after Populate has set
 * them. States are declared by name, and the runner, worker, producer and bonus settings refer
 * back to those exact names.
 */
using System.Collections.Generic;
using System.Linq;
using Ability;
using Belmera.Common.Audio;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Tags;
using Colonial;
using MoveCamera;
using ContextMenu;
using Level;
using TMPro;
using Totems;
using UnityEngine;
using UnityEngine.UI;
using static Example.LevelScene;
using static Example.Scenes;

namespace Example
{
    // The map's first level: a camp that hires colonists, a sawmill, a gold mine behind rubble, a plantation with a task menu, a distillery
    // with a start/stop button, a tavern short of rum, a hut under the ban and darkness totems, the slowing and fear totems, the ability
    // buttons, tooltips and the briefing that starts the level. Colonists walk a road along the bottom with a branch up to the mine.
    public static class Level1Scene
    {
        /// <summary>
        /// Assigned at the start of Populate and read by the helpers below; since they are static,
        /// each Populate call replaces them.
        /// </summary>
        private static Resource _gold;
        private static Resource _sugar;
        private static Resource _rum;
        private static FlyResource _flyResource;
        private static Transform _prefabs;

        public static void Populate()
        {
            _gold = Resource("Gold");
            Resource wood = Resource("Wood");
            _sugar = Resource("Sugar");
            _rum = Resource("Rum");
            WorkerResource colonist = Worker("Colonist");
            Resource shard = Resource("MosaicShard");
            // Costs per task: chop 5 gold, clear 10, harvest 10 and replant 20, each plus one
            // colonist. Hire takes 20 gold alone, the same 20 its button in CreateCamp shows as
            // Cost(_gold, -20).
            Task chop = Task("Chop", "Task_chop", Cost(_gold, 5), Cost(colonist, 1));
            Task clear = Task("Clear", "Task_clear", Cost(_gold, 10), Cost(colonist, 1));
            Task harvest = Task("Harvest", "Task_harvest", Cost(colonist, 1), Cost(_gold, 10));
            Task replant = Task("Replant", "Task_replant", Cost(colonist, 1), Cost(_gold, 20));
            Task hire = Task("Hire", "Task_hire", Cost(_gold, 20));
            // Each tuple becomes Limited(resource, 60 for gold and 0 otherwise, its number), so
            // gold gets (60, 60), wood (0, 6) and the shard (0, 1). The order gold, wood, sugar,
            // rum, colonist, shard is relied on: SetGoal picks resources by index, and CreateHud
            // takes index 1 as wood.
            PiratesLevelConfig config = Asset<PiratesLevelConfig>("Level_1", ("_levelPrefixKey", "UI_level"), ("_levelNum", "1"),
                ("_onLevelResources", new[] { (_gold, 60), (wood, 6), (_sugar, 8), (_rum, 15), (colonist, 0), (shard, 1) }.Select(resource => Limited(resource.Item1, resource.Item1 == _gold ? 60 : 0, resource.Item2)).ToList()),
                ("_restrictedTasks", new List<Task> { harvest, replant }));
            // SetGoal reads OnLevelResources, so it must come after the config is created; it runs
            // before CreateLevel receives the config.
            SetGoal(config, chop, harvest);
            CreateLevel(config);
            Camera.main.orthographicSize = 6f;
            // Points 0 to 2 run along y = -2 from x = -8 to 8, then points 3 and 4 climb x = 8 up
            // to y = 4. The edges chain them in order, so the mine's branch hangs off point 2 and
            // the camp's Base point sits on point 0.
            CreateGraph(new[] { new Vector2(-8, -2), new Vector2(0, -2), new Vector2(8, -2), new Vector2(8, 0), new Vector2(8, 4) }, (0, 1), (1, 2), (2, 3), (3, 4));
            // Must come before any Prefab call, which parents new templates under this object.
            _prefabs = Inactive("Prefabs", Vector2.zero).transform;
            UnityHost.SetField(new GameObject("ParentPath"), "m_Tag", "ParentPath");
            Add<BlockedPathDrawer>(new GameObject("BlockedPathDrawer"), ("_blockedIcon", Step("BlockedStep")), ("_crossIcon", Step("Cross")), ("_freeIcon", Step("FreeStep")));
            // Only the bare component for now, so buildings can take the reference; CreateTopPanel
            // later fills in its coin prefab and timings on the same object.
            _flyResource = new GameObject("FlyResource").AddComponent<FlyResource>();
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;

            // The colonist template comes first because the camp spawns copies of it.
            LevelObject colonistPrefab = CreateColonist(colonist, replant);
            LevelObject camp = CreateCamp(colonist, colonistPrefab.gameObject, hire, canvas);
            Add<ContextMenu.ContextMenu>(new GameObject("ContextMenu"), ("baseTag", "Base"), ("countTaskNotPath", 0));
            // A point height of -3.5 puts the sawmill's work point at (-5, -2), on the road
            // between points 0 and 1.
            LevelObject sawmill = Worked("Sawmill", new Vector2(-5, 1.5f), -3.5f, chop, 3f, Value(wood, 5));
            // The bar is named SawmillBar; CreateTopPanel looks it up by that name later.
            Add<WorkProgreeBarFilling>(Bar("SawmillBar", sawmill.transform, out Image sawmillFill), ("filling", sawmillFill), ("flyResource", _flyResource));
            Add<AddLevelObjectCaskBack>(sawmill.gameObject, ("flyResource", _flyResource));
            // Activated only after its components are added; the other buildings follow the same
            // order.
            sawmill.gameObject.SetActive(true);
            CreateRubbleAndMine(clear, colonist, shard);
            // The hut is at (-6, -4.5), with its point 2.5 higher at (-6, -2) on the road. Repair
            // costs one colonist and takes 2 seconds.
            LevelObject hut = Worked("Hut", new Vector2(-6, -4.5f), 2.5f, Task("Repair", "Task_repair", Cost(colonist, 1)), 2f);
            // The hut lists ban and darkness; those totems stand at (-7.5, -4.5) and (-4.5, -4.5)
            // with radius 2, each 1.5 from the hut.
            Add<Impact>(hut.gameObject, ("totemsImpact", new List<Totems.Totems> { Totems.Totems.TotemBan, Totems.Totems.TotemDarkness }));
            hut.gameObject.SetActive(true);
            LevelObject plantation = CreatePlantation(harvest, replant, colonist);
            LevelObject distillery = CreateDistillery(colonist);
            CreateTavern();
            // Radii: the deceleration totem at y = -3.6 with radius 1.6 just reaches the road at y
            // = -2. The fear totem at x = 9.5 with radius 2 spans the branch at x = 8 from about y
            // = 1.7 to 4.3.
            Totem<TotemBan>("BanTotem", new Vector2(-7.5f, -4.5f), 2, "Totem_ban");
            Totem<TotemDarkness>("DarknessTotem", new Vector2(-4.5f, -4.5f), 2, "Totem_darkness");
            Totem<TotemDeceleration>("DecelerationTotem", new Vector2(-1, -3.6f), 1.6f, "Totem_deceleration");
            Totem<TotemFear>("FearTotem", new Vector2(9.5f, 3), 2, "Totem_fear");

            CreateTooltips(canvas, _prefabs, harvest, replant, hire);
            Add<UIFollowManager>(Child("Arrows", canvas).gameObject, ("uiFollow", CreateFollowArrow()));
            // The order of targets matters: CreateAbilities reads index 0 as the colonist
            // template, 1 as the camp, 2 as the sawmill, 3 as the plantation and 4 as the
            // distillery.
            CreateAbilities(canvas, colonistPrefab, camp, sawmill, plantation, distillery);
            CreateBriefing(canvas);
            // CreateHud runs last because its helpers find SawmillBar and ColonialCamp by name,
            // which needs both to be built and active.
            CreateHud(config, canvas, sawmill, plantation);
        }

        /// <summary>
        /// New templates go under _prefabs with their local coordinates kept, so they are inactive
        /// whenever _prefabs is.
        /// </summary>
        private static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.transform.SetParent(_prefabs, false);
            return prefab;
        }

        /// <summary>
        /// A sprite template whose sprite and object share one name, such as BlockedStep.
        /// </summary>
        private static GameObject Step(string name) => Add<SpriteRenderer>(Prefab(name), ("m_Sprite", Sprite(name))).gameObject;

        // A building whose one task takes it from Idle to Worked and back, with its work point at the given height below it.
        private static LevelObject Worked(string name, Vector2 position, float pointY, Task task, float workTime, params ResourceValue[] forWorker)
        {
            LevelObject building = LevelScene.Building(name, position, task, workTime, forWorker);
            // Moves the first NavGraphPoint found, inactive ones included, to x 0 and the given y.
            // Building must have made at least one point, or the [0] index throws.
            building.GetComponentsInChildren<NavGraphPoint>(true)[0].transform.localPosition = new Vector3(0, pointY, 0);
            return building;
        }

        /// <summary>
        /// Every worker trigger uses TriggerOwner, unlike the replant TaskTrigger in
        /// CreateColonist, which uses Any.
        /// </summary>
        private static WorkerComponentTrigger WorkerTrigger(WorkerComponentEventType eventType) =>
            Trigger<WorkerComponentTrigger>(eventType, TriggerWithLevelObjectType.TriggerOwner);

        // A colonist: idle, running to and working at its task, fleeing to the camp when scared, or hexed, which befalls those on a task when a replanting of the
        // cursed cane is ordered; it works only when idle or on a task.
        private static LevelObject CreateColonist(WorkerResource colonist, Task replant)
        {
            GameObject prefab = Prefab("Colonist");
            // Starts in Idle. Run_To_Task goes back to Idle on TaskComplete or TaskCancelled, or
            // goes to Hex when any object queues a replant; Hex ends the same two ways. None of
            // these transitions enters Run_To_Base_Fear. Its name goes to CheckToFear_Colonist
            // below, just as Hex's name goes to CheckColonistHex.
            LevelObject levelObject = Object(prefab, "Idle",
                State("Idle", Transition(WorkerTrigger(WorkerComponentEventType.TaskRecieved), To("Run_To_Task"))),
                State("Run_To_Task", Transition(WorkerTrigger(WorkerComponentEventType.TaskComplete), To("Idle")),
                    Transition(WorkerTrigger(WorkerComponentEventType.TaskCancelled), To("Idle")), Transition(Trigger<TaskTrigger>(TaskManagerEventType.TaskQueued, TriggerWithLevelObjectType.Any, ("_possibleTasks", new List<Task> { replant })), To("Hex"))),
                State("Run_To_Base_Fear", Transition(Trigger<RunnerComponentTrigger>(RunnerComponentEventType.CompleteRunning, TriggerWithLevelObjectType.TriggerOwner), To("Idle"))),
                State("Hex", Transition(WorkerTrigger(WorkerComponentEventType.TaskCancelled), To("Idle")), Transition(WorkerTrigger(WorkerComponentEventType.TaskComplete), To("Idle"))));
            // The Colonist tag is what the camp's colonistOut trigger matches, so enabling a
            // spawned colonist sends the camp back to Idle.
            Add<LevelObject>(prefab, ("_tagCollection", Tags("Colonist")), ("countPriority", 0));
            prefab.AddComponent<CircleCollider2D>().radius = 0.2f;
            // Speed 4. Run_To_Task and Hex both run to the task, and Run_To_Base_Fear runs to the
            // waypoint tagged Base, which is the camp point set in CreateCamp.
            Add<RunnerComponent>(prefab, ("_speedParameters", new List<RunnerComponentStateSpeedParameter> { Data<RunnerComponentStateSpeedParameter>(("_speed", 4f)) }),
                ("_componentStates", new List<RunnerComponentState>
                {
                    ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Idle" }),
                    ComponentState<RunnerComponentState>(RunnerStateType.Task, new[] { "Run_To_Task", "Hex" }),
                    ComponentState<RunnerComponentState>(RunnerStateType.TaggedWaypoint, new[] { "Run_To_Base_Fear" }, ("_targetWaypointTag", "Base"))
                }));
            Add<WorkerComponent>(prefab, ("_componentStates", new List<WorkerComponentState>
            {
                ComponentState<WorkerComponentState>(WorkerComponentStateType.Active, new[] { "Idle", "Run_To_Task", "Hex" }, ("_resource", colonist))
            }));
            // The colonist lists the deceleration and fear totems, the ones placed by the road and
            // the branch.
            Add<Impact>(prefab, ("totemsImpact", new List<Totems.Totems> { Totems.Totems.TotemDeceleration, Totems.Totems.TotemFear }));
            Add<CheckColonistHex>(prefab, ("nameState", "Hex"));
            GameObject fearIcon = Child("FearIcon", prefab.transform);
            Image fear = fearIcon.AddComponent<Image>();
            fear.sprite = Sprite("Fear");
            Add<CheckToFear_Colonist>(prefab, ("nameState", "Run_To_Base_Fear"), ("imageIconFear", fear));
            fearIcon.SetActive(false);
            return levelObject;
        }

        // The ring of task buttons that opens over a building: the ring image, then the buttons, placed at their points when it opens.
        private static void Menu(LevelObject building, int tasks, params Button[] buttons)
        {
            GameObject menu = Child(building.name + "Menu", building.transform);
            GameObject buttonsObject = Child(building.name + "Buttons", menu.transform);
            // Point x is i - (n - 1) / 2 at height 1, so one button sits at 0 and two sit at -0.5
            // and 0.5. ToArray runs the lambda at once, so every button is reparented and scaled
            // to zero before the container is hidden.
            Transform[] points = buttons.Select((button, i) =>
            {
                button.transform.SetParent(buttonsObject.transform, false);
                button.transform.localScale = Vector3.zero;
                Transform point = Child(button.name + "Point", menu.transform).transform;
                point.localPosition = new Vector3(i - (buttons.Length - 1) * 0.5f, 1, 0);
                return point;
            }).ToArray();
            buttonsObject.SetActive(false);
            Add<AnimationButtonBuildings>(menu, ("openCurve", Linear()), ("taskBuildings", buttonsObject), ("points", points),
                ("listGameObjectButton", buttons.Select(button => button.gameObject).ToList()),
                ("imageCircle", Child(building.name + "Ring", menu.transform).AddComponent<Image>()));
            // The task count given here is 1 for the camp and 2 for the plantation, the number of
            // its buttons.
            Add<ManadgerItem_UI>(building.gameObject, ("countTaskToOpenButton", tasks));
        }

        // The camp: it spawns a colonist in state Spawn_Colonist and goes back to Idle once the colonist is out; its menu hires one for gold.
        private static LevelObject CreateCamp(WorkerResource colonist, GameObject colonistPrefab, Task hire, Transform canvas)
        {
            // Matches the Enabled event of objects tagged Colonist, as the colonist template is.
            LevelObjectTrigger colonistOut = Trigger<LevelObjectTrigger>(LevelObjectEventType.Enabled, TriggerWithLevelObjectType.LevelObjectWithTags,
                ("_targetTags", Tags("Colonist")));
            // Idle offers the hire task; no transition built here leads into Spawn_Colonist, only
            // out of it.
            LevelObject camp = Building("ColonialCamp", new Vector2(-8, 0), float.NaN, "Idle", State("Idle", new List<Task> { hire }),
                State("Spawn_Colonist", Transition(colonistOut, To("Idle"))));
            // The camp's point at local (0, -2) lies at (-8, -2) in the world, graph point 0. Its
            // Base tag is the target of the Run_To_Base_Fear runner state and the context menu's
            // baseTag.
            UnityHost.SetField(Point(camp.gameObject, new Vector2(0, -2), 0.5f).gameObject, "m_Tag", "Base");
            // In Spawn_Colonist the camp produces the colonist template once, with _time 2.
            Add<ObjectProducerComponent>(camp.gameObject, ("_componentStates", new List<ObjectProducerComponentState>
            {
                ComponentState<ObjectProducerComponentState>(BaseProducerComponentStateType.OneTimeProducing, new[] { "Spawn_Colonist" }, ("_time", 2f), ("_prefab", colonistPrefab))
            }));
            Add<ColonialManager>(camp.gameObject, ("countStartColonist", 2));
            Button hireButton = ImageButton("HireColonist", camp.transform, null);
            // The price is Cost(_gold, -20), the negative of hire's 20-gold cost, for one
            // colonist.
            Add<ColonialButton_UI>(hireButton.gameObject, ("resourceGold_lvl_Value", Cost(_gold, -20)), ("textMeshPro", Text("HirePrice", hireButton.transform)),
                ("countColonist", 1), ("task", hire));
            Menu(camp, 1, hireButton);
            // Two bars: the camp panel with colonist counts, and the progress of the colonist
            // being produced.
            GameObject panel = Bar("CampPanel", camp.transform, out Image campFill);
            Add<ColonialCamp_ObjectProducer_UI>(panel, ("resourceColonist", colonist), ("filling", campFill),
                ("textCountColonist", Text("ColonistCount", panel.transform)), ("textCountColonist_Plus", Text("ColonistsComing", panel.transform)));
            Add<ObjectProducerProgresBar>(Bar("ColonistBar", camp.transform, out Image colonistFill), ("filling", colonistFill));
            camp.gameObject.SetActive(true);
            return camp;
        }

        // Rubble lies at the foot of the mine's branch: an obstacle until a colonist clears it, which removes it from the level and finds a mosaic shard. It lies in the nav
        // graph's hierarchy, so the graph is still there when a scene that unloads takes the obstacle away. The mine pays gold each second of its six-second dig.
        private static void CreateRubbleAndMine(Task clear, WorkerResource colonist, Resource shard)
        {
            TaskTrigger cleared = Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, TriggerWithLevelObjectType.TriggerOwner,
                ("_possibleTasks", new List<Task> { clear }));
            LevelObject rubble = Building("Rubble", new Vector2(8, -1), float.NaN, "Idle", State("Idle", new List<Task> { clear }, Transition(cleared, To(""))));
            Point(rubble.gameObject, Vector2.zero, 0.5f, true);
            // worldPositionStays true keeps the rubble at (8, -1) under its new parent.
            // FindObjectOfType needs the graph made by CreateGraph, so that call must already have
            // run.
            rubble.transform.SetParent(UnityEngine.Object.FindObjectOfType<NavGraph>().transform, true);
            Work(rubble, new[] { "Idle" }, 2f, Value(shard, 1));
            Add<Mosaic.PieceOfMosaic>(new GameObject("MosaicShard"), ("mosaic", Mosaic.Mosaic.Part1), ("metaResourceMosaic", shard));
            // The work point at (-1, -1) from (8, -1) lies at (7, -2), on the road just before
            // point 2.
            Add<WorkComponent>(rubble.gameObject, ("_workPoints", new[] { Point(rubble.gameObject, new Vector2(-1, -1), 0.5f) }));
            rubble.gameObject.SetActive(true);
            // Dig costs 5 gold and a colonist and lasts 6 seconds; the point at -1 puts the worker
            // at (8, 3.5), just under graph point 4.
            LevelObject mine = Worked("GoldMine", new Vector2(8, 4.5f), -1f, Task("Dig", "Task_dig", Cost(_gold, 5), Cost(colonist, 1)), 6f);
            // At 5 gold each second over the 6-second dig, a full dig yields 30 gold against its
            // 5-gold cost.
            Add<ResourceToWork>(mine.gameObject, ("resourceValue", Value(_gold, 5)), ("timeToResource", 1f));
            mine.gameObject.SetActive(true);
        }

        // The plantation opens a menu of two tasks with their prices; a check mark shows while one of them is queued.
        private static LevelObject CreatePlantation(Task harvest, Task replant, WorkerResource colonist)
        {
            TaskTrigger done = Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, TriggerWithLevelObjectType.TriggerOwner, ("_possibleTasks", new List<Task> { harvest, replant }));
            // Each completed harvest or replant flips Idle to Worked and back. Both states offer
            // both tasks, so the state records only whether the number of completions is odd or
            // even.
            LevelObject plantation = Building("Plantation", new Vector2(2, 1.5f), -3.5f, "Idle", State("Idle", new List<Task> { harvest, replant }, Transition(done, To("Worked"))),
                State("Worked", new List<Task> { harvest, replant }, Transition(done, To("Idle"))));
            Work(plantation, new[] { "Idle", "Worked" }, 3f, Value(_sugar, 4));
            Button[] buttons = new[] { harvest, replant }.Select(task =>
            {
                // Names follow the task name: Harvest gives HarvestButton with sprite Harvest and
                // a HarvestPrice text.
                Button button = ImageButton(task.name + "Button", plantation.transform, Sprite(task.name));
                Text(task.name + "Price", button.transform);
                Add<ItemTasksBuildings>(button.gameObject, ("task", task));
                return button;
            }).ToArray();
            // Only the first button, harvest, gets TutorialButtonBuildings.
            buttons[0].gameObject.AddComponent<TutorialButtonBuildings>();
            Menu(plantation, 2, buttons);
            Image checkMark = Child("PlantationCheck", plantation.transform).AddComponent<Image>();
            checkMark.enabled = false;
            Add<CheckMark>(checkMark.gameObject, ("checkMark", checkMark), ("tasksToCheckMark", new[] { harvest, replant }),
                ("countToAchieves", 10), ("resourceAchieves", Resource("Plantation_tasks", true)));
            Add<AddLevelObjectCaskBack>(plantation.gameObject, ("flyResource", _flyResource));
            plantation.gameObject.SetActive(true);
            return plantation;
        }

        // The distillery turns sugar into rum while working and stalls without sugar; its button stops it, and restarts it by sending a colonist to tend the still,
        // whose spirit then looks towards him.
        private static LevelObject CreateDistillery(WorkerResource colonist)
        {
            // Batches returns Stop, Working and Working_Repeat. The distillery starts in Stop, and
            // no transition built here leaves Stop; StartStopProducer keeps Working as its saved
            // state.
            LevelObject distillery = Building("Distillery", new Vector2(5, 1.5f), -3.5f, "Stop", Batches("Working", "Working_Repeat", State("Stop")));
            Work(distillery, new[] { "Stop", "Working", "Working_Repeat" }, 1f);
            // Working takes 1 sugar in 0.25 seconds and Working_Repeat makes 1 rum in 1.5, so a
            // full 1.75-second cycle turns one sugar into one rum.
            Producer(distillery, ("Working", Value(_sugar, -1)), ("Working_Repeat", Value(_rum, 1)), 1.5f);
            // One Tend task is shared by the start/stop button and the spirit's animation.
            Task tend = Task("Tend", "Task_tend", Cost(colonist, 1));
            Add<StartStopProducer>(ImageButton("DistilleryStartStop", distillery.transform, Sprite("Start")).gameObject,
                ("task", tend), ("saveNameState", "Working"), ("spriteStart", Sprite("Start")), ("spriteStop", Sprite("Stop")));
            GameObject spirit = Child("StillSpirit", distillery.transform);
            spirit.AddComponent<Animator>();
            Add<Magical_Orientation_Animation>(spirit, ("task", tend));
            ProducerBar(distillery, _rum);
            distillery.gameObject.SetActive(true);
            return distillery;
        }

        // The tavern sells rum for gold every quarter of a second; with no rum it stalls and stops, an arrow points to it, and it works again when rum comes.
        private static void CreateTavern()
        {
            // Here take is Working_Repeat and make is Working, the reverse of the distillery, and
            // the tavern starts in its take state. The Stop transition is added to the take state
            // only, and Stop itself has no exit built here.
            LevelObject tavern = Building("Tavern", new Vector2(5, -4.5f), float.NaN, "Working_Repeat", Batches("Working_Repeat", "Working", State("Stop"),
                Transition(Trigger<ResourceValueProducerComponentTrigger>(ResourceValueProducerComponentEventType.Stop, TriggerWithLevelObjectType.TriggerOwner), To("Stop"))));
            // Taking 1 rum lasts 0.25 seconds and making 2 gold lasts 0.5, so each rum sold takes
            // one 0.75-second cycle.
            Producer(tavern, ("Working_Repeat", Value(_rum, -1)), ("Working", Value(_gold, 2)), 0.5f);
            ProducerBar(tavern, _rum);
            // Watches rum, the resource the tavern consumes.
            Add<ManadgerItem_UI>(tavern.gameObject, ("listResourceChange", new List<Resource> { _rum }));
            tavern.gameObject.SetActive(true);
        }

        // A producer takes its input in one state, quick enough for its bar to check the input first (or stall), and makes its goods in the other; each goes on to the other.
        private static LevelObjectState[] Batches(string take, string make, LevelObjectState stop, params TriggeredStateTransition[] stall)
        {
            ResourceValueProducerComponentTrigger produced = Trigger<ResourceValueProducerComponentTrigger>(ResourceValueProducerComponentEventType.Produced,
                TriggerWithLevelObjectType.TriggerOwner);
            // Produced moves take to make and make back to take. Stall transitions come after it
            // on the take state; for the tavern that gives [Produced to Working, Stop to Stop].
            // The stop state comes first in the returned array.
            return new[] { stop, State(take, stall.Prepend(Transition(produced, To(make))).ToArray()), State(make, Transition(produced, To(take))) };
        }

        /// <summary>
        /// The take state always lasts 0.25 seconds and the make state the given time. Each is one
        /// OneTimeProducing state with one resource value; for the tavern these are
        /// (Working_Repeat, -1 rum, 0.25) and (Working, +2 gold, 0.5).
        /// </summary>
        private static void Producer(LevelObject building, (string state, ResourceValue value) take, (string state, ResourceValue value) make, float time) =>
            Add<ResourceValueProducerComponent>(building.gameObject, ("_componentStates", new[] { (take, 0.25f), (make, time) }.Select(batch =>
                ComponentState<ResourceValueProducerComponentState>(BaseProducerComponentStateType.OneTimeProducing, new[] { batch.Item1.state }, ("_time", batch.Item2),
                    ("_resourceValues", new List<ResourceValue> { batch.Item1.value }))).ToList()));

        private static void ProducerBar(LevelObject building, Resource icon)
        {
            GameObject bar = Bar(building.name + "Bar", building.transform, out Image filling);
            Image imageIcon = Child(building.name + "Icon", bar.transform).AddComponent<Image>();
            // The icon sprite is the resource's name, so Rum for both producers here.
            imageIcon.sprite = Sprite(icon.name);
            Add<ProducerResourceProgresBar>(bar, ("flyResource", _flyResource), ("imageIcon", imageIcon), ("startSprite", Sprite("Producing")),
                ("stopSprite", Sprite("Stalled")), ("filling", filling));
        }

        private static void Totem<T>(string name, Vector2 position, float radius, string nameKey) where T : BaseTotem
        {
            LevelObject totem = Building(name, position, float.NaN, "Idle", State("Idle"), State("Sleep"));
            // radiusImpact is the radius passed in; the glow is a child particle system named
            // after the totem.
            Add<T>(totem.gameObject, ("radiusImpact", radius), ("galaxy", Child(name + "Glow", totem.transform).AddComponent<ParticleSystem>()));
            Add<ToolTipComponent_Object>(totem.gameObject, ("nameKey", nameKey));
            totem.gameObject.SetActive(true);
        }

        private static UIFollow CreateFollowArrow()
        {
            GameObject arrow = Prefab("FollowArrow");
            // Adding RectTransform to a plain GameObject replaces its Transform, which makes the
            // template a UI object.
            arrow.AddComponent<RectTransform>();
            Image back = Child("FollowBack", arrow.transform).AddComponent<Image>();
            // The cursor image is on the arrow itself; the back image holds the icon as its child.
            return Add<UIFollow>(arrow, ("percentMax", 0.9f), ("percentMin", 0.1f), ("distance", 50f), ("imageCursor", arrow.AddComponent<Image>()),
                ("imageBackIcon", back), ("imageIcon", Child("FollowIcon", back.transform).AddComponent<Image>()));
        }

        // Three ability buttons: colonists run faster, gold back for each worked building, faster production and hiring.
        private static void CreateAbilities(Transform canvas, params LevelObject[] targets)
        {
            GameObject abilities = Child("Abilities", canvas);
            abilities.AddComponent<ManagerAbility>();
            // By index: FullSail gives the colonist modifier 2 in Run_To_Task, and CashBack gives
            // the sawmill and plantation 1.5 in Idle. PlanOverfulfilment gives the distillery 2 in
            // both production states and the camp 2 in Spawn_Colonist.
            Ability<InFullSail>("FullSail", abilities.transform, Boost<RunnerSpeedBonus>("FullSailBonus", 2f, (targets[0], "Run_To_Task")));
            // The CashBack component is added again to set resourceGoldLevel, which Ability does
            // not pass.
            Add<CashBack>(Ability<CashBack>("CashBack", abilities.transform, Boost<WorkSpeedBonus>("CashBackBonus", 1.5f, (targets[2], "Idle"), (targets[3], "Idle"))).gameObject,
                ("resourceGoldLevel", _gold));
            Ability<PlanOverfulfilment>("PlanOverfulfilment", abilities.transform, Boost<ResourceValueProducerSpeedBonus>("ProductionBonus", 2f, (targets[4], "Working"), (targets[4], "Working_Repeat")),
                Boost<ObjectProducerSpeedBonus>("HiringBonus", 2f, (targets[1], "Spawn_Colonist")));
        }

        /// <summary>
        /// Every bonus lasts _duration 10 at the given _speedModifier and names one state per
        /// affected entry, so an object with two states, like the distillery, appears twice.
        /// </summary>
        private static T Boost<T>(string name, float speed, params (LevelObject target, string state)[] targets) where T : SpeedBonus, new() =>
            Asset<T>(name, ("_duration", 10f), ("_speedModifier", speed), ("_affectedLevelObjects", targets.Select(target => Data<AffectedLevelObject>(
                ("_targetGameObject", target.target.gameObject), ("_levelObjectStatesList", StatesList(target.state)))).ToList()));

        private static T Ability<T>(string name, Transform parent, params Bonus[] bonuses) where T : BaseAbility
        {
            Button button = ImageButton(name, parent, Sprite(name));
            Image filling = Child(name + "Fill", button.transform).AddComponent<Image>();
            return Add<T>(button.gameObject, ("bonus", bonuses.ToList()), ("activateBonus", Sprite(name + "Active")), ("filling", filling));
        }

        // The level's goal, chopping wood and harvesting the cane, both wins it and ends it; the stars burn at their times; the top panel's groups, each with
        // alerts that light after two changes in a row past their bounds.
        private static void SetGoal(PiratesLevelConfig config, params Task[] tasks)
        {
            // Needs 2 completions, by any object, of the given tasks: chop and harvest.
            TaskTrigger harvested = Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, TriggerWithLevelObjectType.Any, ("_possibleTasks", tasks.ToList()), ("_neededCount", 2));
            // With Populate's order, resources is gold, wood, sugar, rum, colonist, shard, so the
            // groups are (gold, colonist, wood) and (sugar, rum, gold).
            Resource[] resources = config.OnLevelResources.Select(resource => resource.Resource).ToArray();
            foreach ((string field, object value) in new (string, object)[] { ("_threeStarsTime", 30f), ("_twoStarsTime", 45f), ("_oneStarTime", 60f),
                ("_winConditions", new List<LevelGoal> { Data<LevelGoal>(("_trigger", harvested), ("goalDescription", "Goal_harvest"), ("goalSprite", Sprite("Wood"))) }),
                ("_levelGoalTrigger", harvested), ("_levelEndTrigger", harvested), ("gold", Resource("allGold")), ("goldAchieves", Resource("achievesGold")),
                ("_acceptabilityResources", new List<AcceptabilityResource> { Group(resources[0], resources[4], resources[1]), Group(resources[2], resources[3], resources[0]) }) })
            {
                // Each field is written by name onto the config, so the names must match its
                // serialized fields.
                UnityHost.SetField(config, field, value);
            }
        }

        private static AcceptabilityResource Group(Resource low, Resource middle, Resource high) =>
            Data<AcceptabilityResource>(("lowResourceTrigger", Tier<LowResourceTrigger>("Low", low)), ("middleResourceTrigger", Tier<MiddleResourceTrigger>("Middle", middle)),
                ("highResourceTrigger", Tier<HighResourceTrigger>("High", high)));

        /// <summary>
        /// Field names get the tier suffix, for example resourceLow. The start alert uses
        /// comparison 2, Less, against 50 for Gold and 1 otherwise. The stop alert uses 5,
        /// GreaterOrEqual, against 100 for Gold and 5 otherwise. So gold starts under 50 and stops
        /// at 100 or more.
        /// </summary>
        private static T Tier<T>(string tier, Resource resource) =>
            Data<T>(("resource" + tier, resource), ("startTriggerResource" + tier, Alert(resource, 2, resource.name == "Gold" ? 50 : 1)),
                ("stopTriggerResource" + tier, Alert(resource, 5, resource.name == "Gold" ? 100 : 5)));

        /// <summary>
        /// The trigger asset is named after the resource plus Alert, with _neededCount 2.
        /// </summary>
        private static LevelCondition Alert(Resource resource, int comparison, float value) =>
            Data<LevelCondition>(("_trigger", Asset<ResourceValueTrigger>(resource.name + "Alert", ("_resource", resource), ("_neededCount", 2),
                ("_resourceCount", Data<ValueComparer>(("_comparison", comparison), ("_value", value))))));

        // The HUD: the top panel with its groups and flying coins, the market, the goals, the timer, the level number, pause, restart, exit and
        // the win menu; the camera that scrolls over the background, a hidden object, highlights and decorations. The interface comes last in the
        // hierarchy, so that it is torn down after the buildings that call on it when they go.
        private static void CreateHud(PiratesLevelConfig config, Transform canvas, LevelObject sawmill, LevelObject plantation)
        {
            Resource wood = config.OnLevelResources[1].Resource;
            CreateTopPanel(canvas, sawmill);
            // Wood and sugar are marked Raw and rum Ware; gold is passed separately.
            CreateMarket(canvas, _prefabs, _gold, (wood, Markert.Markert.Raw), (_sugar, Markert.Markert.Raw), (_rum, Markert.Markert.Ware));
            CreateGoals(canvas, _prefabs);
            GameObject star = Prefab("Star");
            star.AddComponent<Image>().sprite = Sprite("Star");
            star.AddComponent<Animator>();
            // The timer's fill is a sibling under the canvas, and the star template sits under
            // Prefabs.
            Add<LevelTime>(Child("Timer", canvas), ("progressBar", Child("TimerFill", canvas).AddComponent<Image>()), ("starPrefab", star),
                ("sound_10", Asset<AudioData>("Hurry", ("_clip", Clip("hurry")))), ("sound_star_burn", Asset<AudioData>("StarBurn", ("_clip", Clip("star_burn")))));
            GameObject number = Child("LevelNumber", canvas);
            Add<LevelNumberText>(number, ("_prefix", Text("LevelPrefix", number.transform)), ("_number", Text("LevelNum", number.transform)));
            CreatePanels(canvas, _prefabs, _gold);
            Add<ToMoveCamera>(Camera.main.gameObject, ("percentScreen", 0.02f), ("speedMove", 4f), ("moveToBaseCurve", Linear()));
            CreateFinds(canvas, sawmill, plantation);
            canvas.SetAsLastSibling();
        }

        // One group of three indicators a config entry, each over a background that alerts; coins fly to them; the button folds them up.
        private static void CreateTopPanel(Transform canvas, LevelObject sawmill)
        {
            // The group template holds three indicators in the order Low, Middle, High, the same
            // tiers each AcceptabilityResource names.
            GameObject group = Prefab("ResourceGroup");
            group.AddComponent<RectTransform>();
            foreach (string tier in new[] { "Low", "Middle", "High" })
            {
                GameObject indicator = Child(tier + "Resource", group.transform);
                indicator.AddComponent<Image>();
                indicator.AddComponent<CheckBackEvent>();
                Add<ResourceIndicator>(indicator, ("curve", Linear()), ("imageIcon", Child(tier + "Icon", indicator.transform).AddComponent<Image>()),
                    ("textCountResource", Text(tier + "Count", indicator.transform)));
            }
            Add<ResourceContainer>(group, ("listResourceIndicator", new List<ResourceIndicator>()));
            GameObject panel = Child("TopPanel", canvas);
            Add<TopPanel.ResourceManager>(panel, ("resourceContainer", group.GetComponent<ResourceContainer>()), ("parent", Child("ResourceGroups", panel.transform).transform),
                ("idle", Sprite("Idle")), ("low", Sprite("Low")), ("middle", Sprite("Middle")), ("high", Sprite("High")));
            GameObject buttons = Child("ResourceButtons", panel.transform);
            // The buttons sit 60 units below the panel; expand starts hidden, so collapse is the
            // one shown first.
            buttons.transform.localPosition = new Vector3(0, -60, 0);
            Button expand = Button("ExpandResources", buttons.transform, () => { });
            expand.gameObject.SetActive(false);
            Add<TopPanel.ContainerButton>(buttons, ("buttCloseContainer", Button("CollapseResources", buttons.transform, () => { })), ("buttOpenContainer", expand));

            GameObject coin = Prefab("Coin");
            Add<Coin>(coin, ("curveScale", Linear()), ("curveMove", Linear()));
            coin.AddComponent<SpriteRenderer>();
            // Completes the FlyResource created bare in Populate with the coin template, a 0.5
            // move time and a 0.2 radius time.
            Add<FlyResource>(_flyResource.gameObject, ("coinPrefab", coin.GetComponent<Coin>()), ("moveTime", 0.5f), ("getRadiusTime", 0.2f));
            // GameObject.Find only returns active objects, so this relies on the sawmill and its
            // bar being active. The bar gets a second FlyResource, built on the sawmill itself
            // with the same coin and timings.
            Add<WorkProgreeBarFilling>(GameObject.Find("SawmillBar"), ("flyResource", Add<FlyResource>(sawmill.gameObject, ("coinPrefab", coin.GetComponent<Coin>()),
                ("moveTime", 0.5f), ("getRadiusTime", 0.2f))));
        }

        // The camera's bounds, a parrot hidden at the far end with its popup and counter, highlights on two buildings, a palm in front that
        // takes the mouse, parrots of a random colour and a tinted tree.
        private static void CreateFinds(Transform canvas, LevelObject sawmill, LevelObject plantation)
        {
            GameObject background = new GameObject("Background");
            UnityHost.SetField(background, "m_Tag", "BackGround");
            // A 28 by 12 box around the origin covers x from -14 to 14 and y from -6 to 6. It
            // encloses the road, the tree at x = -10 and the parrot at x = 11.
            Add<BoxCollider2D>(background, ("m_Size", new Vector2(28, 12)));
            background.AddComponent<Background>();
            // Retags the camp, found by its object name, so the camp must exist and be active.
            UnityHost.SetField(GameObject.Find("ColonialCamp"), "m_Tag", "ColonialCamp");
            Resource found = Resource("HiddenObject", true);

            GameObject popup = Child("HiddenFound", canvas);
            Child("HiddenFoundAnimator", popup.transform).AddComponent<Animator>();
            Add<Achieves.HiddenObjectUnloced>(popup, ("icon", Child("HiddenFoundIcon", popup.transform).AddComponent<Image>()),
                ("textHeading", Text("HiddenFoundTitle", popup.transform)));
            Add<CheckCountHiddenObject>(Child("HiddenCount", canvas), ("resourceCount", found)).gameObject.AddComponent<TextMeshProUGUI>();
            // The parrot stays inactive while its components are set, then is activated at (11,
            // 3.5), past the branch at x = 8.
            GameObject parrot = Inactive("HiddenParrot", new Vector2(11, 3.5f));
            parrot.AddComponent<BoxCollider2D>();
            Add<HiddenObject>(parrot, ("resourcePersisten", found), ("spriteHidden", Sprite("Parrot")), ("keyLocalization", "Hidden_parrot"),
                ("particleSystem", Prefab("Sparkles").AddComponent<ParticleSystem>()), ("audio", Asset<AudioData>("Found", ("_clip", Clip("found")))));
            parrot.SetActive(true);

            // One material serves both highlights and both AdvancedHighlight slots.
            Material highlight = UnityHost.New<Material>();
            UnityHost.SetField(highlight, "m_Name", "Highlight");
            // Each highlighted building gets a child SpriteRenderer.
            new GameObject("SawmillSprite").AddComponent<SpriteRenderer>().transform.SetParent(sawmill.transform, false);
            Add<Highlight>(sawmill.gameObject, ("_highlightMaterial", highlight));
            new GameObject("PlantationSprite").AddComponent<SpriteRenderer>().transform.SetParent(plantation.transform, false);
            Add<AdvancedHighlight>(plantation.gameObject, ("_highlightMaterial", highlight), ("_advancedMaterial", highlight));

            GameObject palm = Inactive("Palm", new Vector2(-2.5f, 3));
            palm.AddComponent<SpriteRenderer>();
            palm.AddComponent<Animator>();
            palm.AddComponent<BoxCollider2D>();
            Add<MouseCurrentObjectOrder>(palm, ("countCurrentObjectOrder", 2));
            palm.AddComponent<AnimationRandomDecoration>();
            palm.SetActive(true);
            GameObject parrots = Inactive("Parrots", new Vector2(-6, 3));
            // The two colour variants are created as the container's children and passed as its
            // list.
            Add<RandomAnimationContainer>(parrots, ("listGameObject", new[] { "RedParrot", "BlueParrot" }.Select(name =>
            {
                GameObject variant = new GameObject(name);
                variant.transform.SetParent(parrots.transform, false);
                variant.AddComponent<SpriteRenderer>();
                return variant;
            }).ToList()));
            parrots.SetActive(true);
            Material tint = UnityHost.New<Material>();
            UnityHost.SetField(tint, "m_Name", "Tree");
            GameObject tree = Inactive("Tree", new Vector2(-10, 2));
            tree.AddComponent<SpriteRenderer>().material = tint;
            // Multiply colour (0.8, 1, 0.8) keeps green and dims red and blue to 80%, at opacity
            // 0.5.
            Add<TreeShader>(tree, ("_multiplyColor", new Color(0.8f, 1f, 0.8f, 1f)), ("_multiplyOpacity", 0.5f));
            tree.SetActive(true);
        }
    }
}
