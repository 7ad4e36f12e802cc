/*
 * Static builders that assemble a level scene in code. They cover level assets (resources,
 * workers, tasks and costs), the PiratesLevel object with its config, and a nav graph of vertices
 * and edges. They also build level objects with states and triggered transitions, their work,
 * runner and worker components, and the HUD windows: briefing, goals, tooltips, market, pause, win
 * and tutorial. Most game objects are created inactive with Inactive, given their components with
 * (field, value) pairs through Add, Asset and Data, and only then activated. CreateMarket looks up
 * the PiratesLevel already in the scene, so CreateLevel has to run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Tags;
using ContextMenu;
using Level;
using Level.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static Example.Scenes;

namespace Example
{
    // Builds what a level scene and its assets hold: the level with its config, the nav graph, level objects and their states.
    public static class LevelScene
    {
        /// <summary>
        /// The sprite comes from Sprite called with the resource's own name, so a resource named
        /// Gold also uses a sprite named Gold.
        /// </summary>
        public static Resource Resource(string name, bool persistent = false) => Asset<Resource>(name, ("_persistent", persistent), ("spriteResource", Sprite(name)));

        /// <summary>
        /// With no extra arguments, params gives an empty array, so the worker gets an empty
        /// _alsoCanActAs list rather than null.
        /// </summary>
        public static WorkerResource Worker(string name, params WorkerResource[] alsoCanActAs) =>
            Asset<WorkerResource>(name, ("_alsoCanActAs", alsoCanActAs.ToList()), ("spriteResource", Sprite(name)));

        public static ResourceValue Value(Resource resource, float amount) =>
            Data<ResourceValue>(("_resource", resource), ("_amount", amount));

        /// <summary>
        /// The limit argument is stored in the _entryPrice field.
        /// </summary>
        public static LimitedResourceValue Limited(Resource resource, float amount, int limit) =>
            Data<LimitedResourceValue>(("_resource", resource), ("_amount", amount), ("_entryPrice", limit));

        public static TaskCost Cost(Resource resource, int count) =>
            Data<TaskCost>(("_resource", resource), ("_resourceCount", count));

        /// <summary>
        /// Costs are kept as a list in _taskCostsNew. A call such as Task("Build", cost) picks this
        /// overload, and Task("Build", "text", cost) picks the one with a description.
        /// </summary>
        public static Task Task(string name, params TaskCost[] costs) =>
            Asset<Task>(name, ("_taskCostsNew", costs.ToList()));

        public static Task Task(string name, string description, params TaskCost[] costs) =>
            Asset<Task>(name, ("_taskCostsNew", costs.ToList()), ("_taskDescription", description));

        /// <summary>
        /// Wraps the resources in a config asset named LevelConfig. CreateMarket later names the
        /// level resource after this config, giving Resource_LevelConfig.
        /// </summary>
        public static PiratesLevel CreateLevel(params LimitedResourceValue[] resources) =>
            CreateLevel(Asset<PiratesLevelConfig>("LevelConfig", ("_onLevelResources", resources.ToList())));

        public static PiratesLevel CreateLevel(PiratesLevelConfig config)
        {
            MainCamera(0);
            // Unity UI delivers clicks to buttons only through an EventSystem in the scene.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // The level stays inactive while PiratesLevel is added with its config, so the
            // component's Awake and OnEnable run only on SetActive(true), with _levelConfig
            // already set.
            GameObject level = Inactive("Level", Vector2.zero);
            PiratesLevel piratesLevel = Add<PiratesLevel>(level, ("_levelConfig", config));
            level.SetActive(true);
            return piratesLevel;
        }

        /// <summary>
        /// Makes one edge per (vertex1, vertex2) pair. Each edge holds its two vertex indices, its
        /// length as the distance between them, and the indices of every other edge sharing a
        /// vertex. For vertices (0,0), (3,4), (3,0) and edges (0,1), (1,2): edge 0 has length 5 and
        /// related edges {1}, and edge 1 has length 4 and related edges {0}. A vertex index outside
        /// the array makes the length lookup throw.
        /// </summary>
        public static NavGraph CreateGraph(Vector2[] vertices, params (int vertex1, int vertex2)[] edges)
        {
            // Edge is a non-public nested type, so it is found by name, and the array is made with
            // that element type so it can go into the graph's _edges field.
            Type edgeType = typeof(NavGraph).GetNestedType("Edge", System.Reflection.BindingFlags.NonPublic);
            Array edgeArray = Array.CreateInstance(edgeType, edges.Length);
            for (int i = 0; i < edges.Length; i++)
            {
                object edge = UnityHost.New(edgeType);
                UnityHost.SetField(edge, "_vertex1", edges[i].vertex1);
                UnityHost.SetField(edge, "_vertex2", edges[i].vertex2);
                UnityHost.SetField(edge, "_length", Vector2.Distance(vertices[edges[i].vertex1], vertices[edges[i].vertex2]));
                // Every other edge is compared with this one, skipping j == i. Each index appears
                // at most once, even when both ends match.
                UnityHost.SetField(edge, "_relatedEdges", Enumerable.Range(0, edges.Length)
                    .Where(j => j != i && new[] { edges[j].vertex1, edges[j].vertex2 }.Intersect(new[] { edges[i].vertex1, edges[i].vertex2 }).Any())
                    .ToArray());
                edgeArray.SetValue(edge, i);
            }
            // Same order as in CreateLevel: the fields are in place before the graph object is
            // activated.
            GameObject graph = Inactive("NavGraph", Vector2.zero);
            NavGraph navGraph = Add<NavGraph>(graph, ("_vertices", vertices), ("_edges", edgeArray));
            graph.SetActive(true);
            return navGraph;
        }

        /// <summary>
        /// The object is deactivated before any component is added, so a component's Awake waits
        /// until the caller calls SetActive(true). Building and Colonist return their objects still
        /// inactive.
        /// </summary>
        public static GameObject Inactive(string name, Vector2 position)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            gameObject.transform.position = position;
            return gameObject;
        }

        /// <summary>
        /// SetParent with false keeps local values, so localPosition is measured from the owner.
        /// The point's own components wake only when the owner is active.
        /// </summary>
        public static NavGraphPoint Point(GameObject owner, Vector2 localPosition, float radius, bool obstacle = false)
        {
            GameObject point = new GameObject(owner.name + " point");
            point.transform.SetParent(owner.transform, false);
            point.transform.localPosition = localPosition;
            return Add<NavGraphPoint>(point, ("_radius", radius), ("_obstacle", obstacle));
        }

        public static LevelObject Object(GameObject gameObject, string currentState, params LevelObjectState[] states) =>
            Add<LevelObject>(gameObject, ("_currentStateName", currentState), ("_states", states.ToList()));

        /// <summary>
        /// The state name is also used as the animator state name. A null task list becomes an
        /// empty one, which is what the transitions-only overload passes.
        /// </summary>
        public static LevelObjectState State(string name, List<Task> tasks, params TriggeredStateTransition[] transitions) =>
            Data<LevelObjectState>(("_name", name), ("_animatorStateName", name), ("_tasks", tasks ?? new List<Task>()),
                ("_stateTransitions", transitions.ToList()));

        public static LevelObjectState State(string name, params TriggeredStateTransition[] transitions) => State(name, null, transitions);

        public static TriggeredStateTransition Transition(BaseTrigger trigger, params StateTransitionDescription[] targets) =>
            Data<TriggeredStateTransition>(("_trigger", trigger), ("_states", targets.ToList()));

        public static StateTransitionDescription To(string targetState, Vector3 offset = default, GameObject prefab = null) =>
            Data<StateTransitionDescription>(("_targetStateName", targetState), ("_transformOffset", offset), ("_targetLevelObject", prefab));

        public static LevelObjectStatesList StatesList(params string[] names) =>
            Data<LevelObjectStatesList>(("_levelObjectStateNames", names.ToList()));

        /// <summary>
        /// The given fields go through Data first, and _levelObjectStatesList and _stateType are
        /// set afterwards, so those two always take the arguments' values even if fields names them
        /// too.
        /// </summary>
        public static TState ComponentState<TState>(object stateType, string[] levelObjectStates, params (string field, object value)[] fields)
        {
            TState state = Data<TState>(fields);
            UnityHost.SetField(state, "_levelObjectStatesList", StatesList(levelObjectStates));
            UnityHost.SetField(state, "_stateType", stateType);
            return state;
        }

        // What a work state gives each of its workers: one list of resource values a worker.
        public static object ForWorkers(params ResourceValue[] values)
        {
            // ResourcesForWorker is non-public, so the List<ResourcesForWorker> is made with
            // MakeGenericType and filled through IList. Only one entry is added, and it carries
            // every value passed: ForWorkers(Value(gold, 2), Value(sugar, 1)) gives a one-item
            // list whose entry holds both values.
            Type type = typeof(Belmera.Game.LevelObject.Components.Work.WorkComponentState).GetNestedType("ResourcesForWorker", System.Reflection.BindingFlags.NonPublic);
            System.Collections.IList forWorkers = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            object forWorker = UnityHost.New(type);
            UnityHost.SetField(forWorker, "_resourceValues", values.ToList());
            forWorkers.Add(forWorker);
            return forWorkers;
        }

        public static TagCollection Tags(params string[] tags) => Data<TagCollection>(("_tags", tags.ToList()));

        /// <summary>
        /// The fill child is named by replacing Bar with Fill, so HealthBar gives HealthFill. A
        /// name without Bar gives both objects the same name. Both images start disabled.
        /// </summary>
        public static GameObject Bar(string name, Transform parent, out Image filling)
        {
            GameObject bar = Child(name, parent);
            bar.AddComponent<Image>().enabled = false;
            filling = Child(name.Replace("Bar", "Fill"), bar.transform).AddComponent<Image>();
            filling.enabled = false;
            return bar;
        }

        // The colonists' camp, with the waypoint tagged Base below it that they come home to.
        public static GameObject Camp(Vector2 position)
        {
            GameObject camp = Inactive("Camp", position);
            UnityHost.SetField(camp, "m_Tag", "ColonialCamp");
            // The waypoint sits 2 units below the camp with radius 0.5 and carries the Base tag,
            // which Colonist can take as its homeTag.
            UnityHost.SetField(Point(camp, new Vector2(0, -2), 0.5f).gameObject, "m_Tag", "Base");
            camp.SetActive(true);
            return camp;
        }

        // An inactive building tagged with its name, clicked to queue its one task, worked by one colonist at a point below it; once
        // the task is done the building goes from Idle to Worked or back, where the task can be worked again.
        public static LevelObject Building(string name, Vector2 position, Task task, float workTime, params ResourceValue[] forWorker)
        {
            // Both states share this one trigger, set to TaskComplete with _possibleTasks holding
            // only this task.
            TaskTrigger done = Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, TriggerWithLevelObjectType.TriggerOwner, ("_possibleTasks", new List<Task> { task }));
            string[] states = { "Idle", "Worked" };
            // Idle and Worked each list the task and move to the other on completion, so
            // successive completions go Idle, Worked, Idle. The work point is 1.5 units below the
            // building.
            LevelObject building = Building(name, position, -1.5f, "Idle", states.Select(state => State(state, new List<Task> { task },
                Transition(done, To(state == "Idle" ? "Worked" : "Idle")))).ToArray());
            Work(building, states, workTime, forWorker);
            return building;
        }

        // An inactive level object tagged with its name, with a box collider, a work point at the given height below it and, if a state
        // has one task, the click that queues it.
        public static LevelObject Building(string name, Vector2 position, float pointY, string currentState, params LevelObjectState[] states)
        {
            GameObject gameObject = Inactive(name, position);
            LevelObject levelObject = Object(gameObject, currentState, states);
            // The tag collection holds only the object's name, for example Tags("Mill") for a
            // building named Mill.
            Add<LevelObject>(gameObject, ("_tagCollection", Tags(name)));
            gameObject.AddComponent<BoxCollider2D>();
            // Passing float.NaN as pointY builds no work point. Any other value puts a 0.5-radius
            // point that far along y, with negative values below the object.
            if (!float.IsNaN(pointY))
            {
                Point(gameObject, new Vector2(0, pointY), 0.5f);
            }
            // The context menu is added when at least one state has exactly one task. If every
            // state has zero or several tasks, the object gets none.
            if (states.Any(state => state.Tasks.Count == 1))
            {
                Add<ContextMenuObject>(gameObject, ("countTask", 2));
            }
            return levelObject;
        }

        // One work state a level object state: a work state works once each time it is entered.
        public static void Work(LevelObject levelObject, string[] states, float workTime, params ResourceValue[] forWorker) =>
            Add<WorkComponent>(levelObject.gameObject, ("_componentStates", states.Select(state => ComponentState<WorkComponentState>(WorkStateType.WorkStartsWithOneWorker,
                new[] { state }, ("_workTime", workTime), ("_resourceValuesForWorkers", ForWorkers(forWorker)))).ToList()));

        // An inactive colonist: idle, running to and working at a task, then idle again or, given a home waypoint's tag, running home first.
        public static LevelObject Colonist(string name, Vector2 position, WorkerResource resource, string homeTag = null)
        {
            GameObject gameObject = Inactive(name, position);
            // Local helper for owner-targeted worker triggers. Each call makes a new trigger
            // asset.
            WorkerComponentTrigger worker(WorkerComponentEventType eventType) => Trigger<WorkerComponentTrigger>(eventType, TriggerWithLevelObjectType.TriggerOwner);
            // Idle goes to Run_To_Task when a task is received. In Run_To_Task, completion leads
            // to Idle, or to Run_To_Base when homeTag is given, and cancellation always leads back
            // to Idle. Run_To_Base returns to Idle when running completes.
            LevelObject colonist = Object(gameObject, "Idle",
                State("Idle", Transition(worker(WorkerComponentEventType.TaskRecieved), To("Run_To_Task"))),
                State("Run_To_Task", Transition(worker(WorkerComponentEventType.TaskComplete), To(homeTag == null ? "Idle" : "Run_To_Base")),
                    Transition(worker(WorkerComponentEventType.TaskCancelled), To("Idle"))),
                State("Run_To_Base", Transition(Trigger<RunnerComponentTrigger>(RunnerComponentEventType.CompleteRunning, TriggerWithLevelObjectType.TriggerOwner), To("Idle"))));
            Add<LevelObject>(gameObject, ("_tagCollection", Tags("Colonist")));
            gameObject.AddComponent<CircleCollider2D>().radius = 0.2f;
            // One speed parameter of 4, and three runner states mapped one to one onto Idle,
            // Run_To_Task and Run_To_Base. The last uses homeTag as its waypoint tag.
            Add<RunnerComponent>(gameObject, ("_speedParameters", new List<RunnerComponentStateSpeedParameter> { Data<RunnerComponentStateSpeedParameter>(("_speed", 4f)) }),
                ("_componentStates", new List<RunnerComponentState>
                {
                    ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Idle" }),
                    ComponentState<RunnerComponentState>(RunnerStateType.Task, new[] { "Run_To_Task" }),
                    ComponentState<RunnerComponentState>(RunnerStateType.TaggedWaypoint, new[] { "Run_To_Base" }, ("_targetWaypointTag", homeTag))
                }));
            // The worker state is Active only in Idle and Run_To_Task, not in Run_To_Base. It
            // carries the given worker resource.
            Add<WorkerComponent>(gameObject, ("_componentStates", new List<WorkerComponentState>
            {
                ComponentState<WorkerComponentState>(WorkerComponentStateType.Active, new[] { "Idle", "Run_To_Task" }, ("_resource", resource))
            }));
            return colonist;
        }

        // The briefing shows the level's title; its Go closes it and starts the level.
        public static void CreateBriefing(Transform canvas)
        {
            GameObject window = Child("Briefing", canvas);
            Transform panel = Child("BriefingPanel", window.transform).transform;
            // The title and its shadow are two separate texts on the panel. Opening and closing
            // both use Linear curves.
            Briefing briefing = Add<Briefing>(window, ("_window", panel.gameObject), ("curveOpen", Linear()), ("curveClose", Linear()),
                ("textNamePanel", Text("LevelTitle", panel)), ("textNamePanelShad", Text("LevelTitleShadow", panel)));
            Button("BriefingGo", panel, briefing.Close);
        }

        /// <summary>
        /// The asset is named after the trigger type, for example TaskTrigger. The extra fields are
        /// set first and _eventType and _targetType last, so fields cannot override those two.
        /// eventType is an object because callers pass different enums: TaskManagerEventType,
        /// WorkerComponentEventType or RunnerComponentEventType.
        /// </summary>
        public static TTrigger Trigger<TTrigger>(object eventType, TriggerWithLevelObjectType targetType, params (string field, object value)[] fields)
            where TTrigger : BaseTrigger, new()
        {
            TTrigger trigger = Asset<TTrigger>(typeof(TTrigger).Name, fields);
            UnityHost.SetField(trigger, "_eventType", eventType);
            UnityHost.SetField(trigger, "_targetType", targetType);
            return trigger;
        }

        public static Button ImageButton(string name, Transform parent, Sprite sprite)
        {
            // The button starts with a no-op click, and its Image is then passed in as
            // m_TargetGraphic. Callers attach behaviour through components such as MarketButton or
            // ClickToPause.
            Button button = Button(name, parent, () => { });
            Image image = button.gameObject.AddComponent<Image>();
            image.sprite = sprite;
            return Add<Button>(button.gameObject, ("m_TargetGraphic", image));
        }

        // The goals on the HUD, one a win condition, each marked open or done.
        public static void CreateGoals(Transform canvas, Transform prefabs)
        {
            // The goal template is built under prefabs, not the canvas. The container receives it
            // as _levelGoal and uses the Goals object on the canvas as _container. GoalDone is the
            // completed sprite and GoalOpen the cancel sprite.
            GameObject goal = Child("Goal", prefabs);
            Add<LevelGoalUI>(goal, ("description", Text("GoalText", goal.transform)), ("condition", Text("GoalCount", goal.transform)),
                ("goalImage", Child("GoalImage", goal.transform).AddComponent<Image>()), ("imageIcon", Child("GoalMark", goal.transform).AddComponent<Image>()),
                ("spriteComplete", Sprite("GoalDone")), ("spriteCancel", Sprite("GoalOpen")));
            GameObject goals = Child("Goals", canvas);
            Add<LevelGoalsContainer>(goals, ("_levelGoal", goal), ("_container", goals.transform));
        }

        // The object tooltip (task, costs and income, or no path / no resources) and the task buttons' tooltip, with their rows.
        public static void CreateTooltips(Transform canvas, Transform prefabs, params Task[] tasks)
        {
            GameObject row = Child("ToolTipRow", prefabs);
            TextMeshProUGUI text = Text("RowText", row.transform);
            Image image = Child("RowImage", row.transform).AddComponent<Image>();
            // This one row container is passed both to Tooltip and to ToolTipBuildings.
            ToolTipContainer container = Add<ToolTipContainer>(row, ("text", text), ("image", image));
            Image back = Child("Tooltip", canvas).AddComponent<Image>();
            // The object tooltip's background starts inactive.
            back.gameObject.SetActive(false);
            Add<Tooltip>(new GameObject("Tooltips"), ("toolTipContainer", container), ("imageBack", back), ("normalBack", Sprite("TooltipBack")),
                ("noResourceBack", Sprite("NoResourceBack")), ("colorNormal", Color.white), ("colorGreen", Color.green),
                ("keyLocalizationNotPath", "Tooltip_no_path"), ("keyLocalizationNotResource", "Tooltip_no_resources"));
            // One Container per task. Each has the same income entry, a count of 4 with the Sugar
            // sprite, plus the Tooltip_costs and Tooltip_income keys.
            BuildingToolTip config = Asset<BuildingToolTip>("BuildingToolTip", ("listContainer", tasks.Select(task => Data<Container>(("task", task),
                ("listAddResource", new List<ContainerResource> { Data<ContainerResource>(("sprite", Sprite("Sugar")), ("count", 4)) }),
                ("resourceDemand", "Tooltip_costs"), ("resourceIncome", "Tooltip_income"))).ToList()));
            Image buildingBack = Child("TaskTooltip", canvas).AddComponent<Image>();
            Add<ToolTipBuildings>(buildingBack.gameObject, ("keyLocalizationNotResource", "Tooltip_no_resources"), ("spriteNormal", Sprite("TooltipBack")),
                ("spriteNoResource", Sprite("NoResourceBack")), ("colorNormal", Color.white), ("colorGreen", Color.green), ("configBuilding", config),
                ("toolTipContainer", container), ("targetName", Text("TaskTooltipName", buildingBack.transform)), ("parentNormal", buildingBack),
                ("animationCurveOpen", Linear()), ("animationCurveClose", Linear()));
        }

        // The market sells its goods at a price that falls with each unit sold; the sell-all button shows the prices unit by unit.
        public static void CreateMarket(Transform canvas, Transform prefabs, Resource gold, params (Resource resource, Markert.Markert kind)[] goods)
        {
            // A PiratesLevel made by CreateLevel must already exist. Otherwise FindObjectOfType
            // returns null and the next line throws.
            PiratesLevel level = UnityEngine.Object.FindObjectOfType<PiratesLevel>();
            // Gives the level a resource named after its config, such as Resource_LevelConfig, and
            // a shop with caps and exit prices of 10 and 2 for raw, 8 and 4 for process, and 6 and
            // 6 for ware goods.
            Add<PiratesLevel>(level.gameObject, ("resourceLevel", Resource("Resource_" + level.LevelConfig.name)), ("resourceShop",
                Asset<ResourceShop>("ResourceShop", ("rawCap", 10), ("rawExitPrice", 2), ("processCap", 8), ("processExitPrice", 4), ("wareCap", 6), ("wareExitPrice", 6))));
            Button marketButton = ImageButton("MarketButton", canvas, Sprite("Market"));
            marketButton.gameObject.AddComponent<MarketButton>();
            Markert.MarketManager market = Window<Markert.MarketManager>("Market", canvas, out Transform panel);
            // Each good gets a container named after its resource, holding a sell-all and a
            // sell-one button with a price text each. The sell-one button goes in as buy and the
            // sell-all button as buyAll. For a resource named Fish, the key becomes Market_fish.
            foreach ((Resource resource, Markert.Markert kind) in goods)
            {
                GameObject container = Child(resource.name + "Market", panel);
                Button sellAll = Button("SellAll" + resource.name, container.transform, () => { });
                Text("SellAll" + resource.name + "Price", sellAll.transform);
                sellAll.gameObject.AddComponent<ButtonClickSound>();
                sellAll.gameObject.AddComponent<DeteckButtonAllMarket>();
                Button sellOne = Button("Sell" + resource.name, container.transform, () => { });
                Text("Sell" + resource.name + "Price", sellOne.transform);
                Add<Markert.MarketContainer>(container, ("keyName", "Market_" + resource.name.ToLower()), ("markert", kind), ("resourceGold", gold), ("resource", resource),
                    ("iconImage", Child(resource.name + "MarketIcon", container.transform).AddComponent<Image>()), ("nameText", Text(resource.name + "MarketName", container.transform)),
                    ("countResourceText", Text(resource.name + "MarketCount", container.transform)), ("buy", sellOne), ("buyAll", sellAll));
            }
            // The manager's container list starts empty here.
            Add<Markert.MarketManager>(market.gameObject, ("buttonMarket", marketButton), ("listMarketContainer", new List<Markert.MarketContainer>()));
            Button("MarketClose", panel, market.Close);

            // The price row template has a background image that starts disabled, a unit text and
            // a value text.
            GameObject row = Child("PriceRow", prefabs);
            Image rowBack = row.AddComponent<Image>();
            rowBack.enabled = false;
            Add<Container_ToolTip_Market>(row, ("image_BackGround", rowBack), ("textOneCount", Text("PriceUnit", row.transform)), ("textLastCount", Text("PriceValue", row.transform)));
            // A separate template row whose only text shows three dots. It goes to the tooltip as
            // textThree.
            TextMeshProUGUI dots = Text("PriceDots", Child("PriceDotsRow", prefabs).transform);
            dots.text = "...";
            Image tooltip = Child("MarketTooltip", canvas).AddComponent<Image>();
            tooltip.gameObject.SetActive(false);
            Add<ToolTip_Market>(Child("MarketTooltips", canvas), ("imageToolTip", tooltip), ("_containerToolTipMarket", row.GetComponent<Container_ToolTip_Market>()),
                ("imageStrip", Child("PriceLine", prefabs).AddComponent<Image>()), ("textThree", dots));
        }

        // Pause with the tutorial switch whose change asks to restart, the exit to the map, and the win menu with its stars and confetti.
        public static void CreatePanels(Transform canvas, Transform prefabs, Resource gold)
        {
            Button pause = ImageButton("PauseButton", canvas, Sprite("Pause"));
            pause.gameObject.AddComponent<ButtonClickSound>();
            pause.gameObject.AddComponent<ClickToPause>();
            PausePanel pausePanel = Window<PausePanel>("Pause", canvas, out Transform panel);
            Button("PauseContinue", panel, pausePanel.Close);
            // The restart window is built before the tutorial switch because the switch takes it
            // as restartPanel. RestartLevel calls RestartScene and RestartCancel calls
            // CancelTutor.
            RestartPanel restart = Window<RestartPanel>("Restart", canvas, out Transform restartPanel);
            Button("RestartLevel", restartPanel, restart.RestartScene);
            Button("RestartCancel", restartPanel, restart.CancelTutor);
            GameObject tutorial = Child("TutorialSwitch", panel);
            Child("TutorialSwitchKnob", tutorial.transform).AddComponent<Button>();
            // Here scenesNotRestartTutor is an empty array, unlike the main menu switch, which
            // lists the MainMenu scene.
            Add<Option.CalculateTutorial>(tutorial, ("open", Child("On", tutorial.transform).transform), ("close", Child("Off", tutorial.transform).transform),
                ("scenesNotRestartTutor", new SceneField[0]), ("restartPanel", restart));
            // The exit window loads LevelMap. It opens from the pause panel's PauseExit button and
            // also serves the win menu's WinToMap button.
            ExitToScenePanel exit = Window<ExitToScenePanel>("Exit", canvas, out Transform exitPanel);
            Add<ExitToScenePanel>(exit.gameObject, ("sceneLoading", Scene(Scenes.LevelMap)));
            Button("PauseExit", panel, exit.Show);
            Button("ExitToMap", exitPanel, exit.LoadingScene);
            Button("ExitCancel", exitPanel, exit.Close);

            WinMenuLevel win = Window<WinMenuLevel>("WinMenu", canvas, out Transform winPanel);
            // The three stars, WinStar1 to WinStar3, share the Star sprite and start hidden. The
            // restart button's click is a no-op.
            Add<WinMenuLevel>(win.gameObject, ("resourceGold", gold), ("textMesh", Text("WinGold", winPanel)), ("buttRestartlvl", Button("WinRestart", winPanel, () => { })),
                ("animationStar", Linear()), ("listImageStar", Enumerable.Range(1, 3).Select(i =>
                {
                    Image image = Child("WinStar" + i, winPanel).AddComponent<Image>();
                    image.sprite = Sprite("Star");
                    image.gameObject.SetActive(false);
                    return image;
                }).ToList()));
            Button("WinToMap", winPanel, exit.LoadingScene);
            // The confetti particle system lives under prefabs and is paired with a Fanfare audio
            // asset.
            Add<ParticalWin>(new GameObject("ParticalWin"), ("partical", Child("Confetti", prefabs).AddComponent<ParticleSystem>()),
                ("audioToWinPartical", Asset<AudioData>("Fanfare", ("_clip", Clip("fanfare")))));
        }

        // A level's tutorial: its text panels above and below with their buttons, which close it, and two arrows.
        public static T TutorialPanels<T>(Transform canvas) where T : TutorialUI_Base
        {
            GameObject tutorial = Child("Tutorial", canvas);
            Image down = Child("TutorialDown", tutorial.transform).AddComponent<Image>();
            Text("TutorialDownText", down.transform);
            Image up = Child("TutorialUp", tutorial.transform).AddComponent<Image>();
            Text("TutorialUpText", up.transform);
            // Two arrows, TutorialArrow1 and TutorialArrow2, each with an Animator and an Arrow.
            for (int i = 1; i <= 2; i++)
            {
                GameObject arrow = Child("TutorialArrow" + i, tutorial.transform);
                arrow.AddComponent<Animator>();
                arrow.AddComponent<Arrow>();
            }
            // T is added first so its HideTutorial can be bound to both OK buttons. The following
            // Add<T> then passes the panels and those buttons.
            T tutorialUI = tutorial.AddComponent<T>();
            return Add<T>(tutorial, ("panelTextDown", down), ("panelTextUp", up),
                ("buttonPanelTextDown", Button("TutorialDownOk", down.transform, tutorialUI.HideTutorial)),
                ("buttonPanelTextUp", Button("TutorialUpOk", up.transform, tutorialUI.HideTutorial)));
        }
    }
}
