using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Tags;
using ContextMenu;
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
        public static Resource Resource(string name, bool persistent = false) => Asset<Resource>(name, ("_persistent", persistent));

        public static WorkerResource Worker(string name, params WorkerResource[] alsoCanActAs) =>
            Asset<WorkerResource>(name, ("_alsoCanActAs", alsoCanActAs.ToList()));

        public static ResourceValue Value(Resource resource, float amount) =>
            Data<ResourceValue>(("_resource", resource), ("_amount", amount));

        public static LimitedResourceValue Limited(Resource resource, float amount, int limit) =>
            Data<LimitedResourceValue>(("_resource", resource), ("_amount", amount), ("_entryPrice", limit));

        public static TaskCost Cost(Resource resource, int count) =>
            Data<TaskCost>(("_resource", resource), ("_resourceCount", count));

        public static Task Task(string name, params TaskCost[] costs) =>
            Asset<Task>(name, ("_taskCostsNew", costs.ToList()));

        public static PiratesLevel CreateLevel(params LimitedResourceValue[] resources) =>
            CreateLevel(Asset<PiratesLevelConfig>("LevelConfig", ("_onLevelResources", resources.ToList())));

        public static PiratesLevel CreateLevel(PiratesLevelConfig config)
        {
            GameObject camera = new GameObject("Main Camera");
            UnityHost.SetField(camera, "m_Tag", "MainCamera");
            camera.AddComponent<Camera>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject level = Inactive("Level", Vector2.zero);
            PiratesLevel piratesLevel = Add<PiratesLevel>(level, ("_levelConfig", config));
            level.SetActive(true);
            return piratesLevel;
        }

        public static NavGraph CreateGraph(Vector2[] vertices, params (int vertex1, int vertex2)[] edges)
        {
            Type edgeType = typeof(NavGraph).GetNestedType("Edge", System.Reflection.BindingFlags.NonPublic);
            Array edgeArray = Array.CreateInstance(edgeType, edges.Length);
            for (int i = 0; i < edges.Length; i++)
            {
                object edge = UnityHost.New(edgeType);
                UnityHost.SetField(edge, "_vertex1", edges[i].vertex1);
                UnityHost.SetField(edge, "_vertex2", edges[i].vertex2);
                UnityHost.SetField(edge, "_length", Vector2.Distance(vertices[edges[i].vertex1], vertices[edges[i].vertex2]));
                UnityHost.SetField(edge, "_relatedEdges", Enumerable.Range(0, edges.Length)
                    .Where(j => j != i && new[] { edges[j].vertex1, edges[j].vertex2 }.Intersect(new[] { edges[i].vertex1, edges[i].vertex2 }).Any())
                    .ToArray());
                edgeArray.SetValue(edge, i);
            }
            GameObject graph = Inactive("NavGraph", Vector2.zero);
            NavGraph navGraph = Add<NavGraph>(graph, ("_vertices", vertices), ("_edges", edgeArray));
            graph.SetActive(true);
            return navGraph;
        }

        public static GameObject Inactive(string name, Vector2 position)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            gameObject.transform.position = position;
            return gameObject;
        }

        public static NavGraphPoint Point(GameObject owner, Vector2 localPosition, float radius, bool obstacle = false)
        {
            GameObject point = new GameObject(owner.name + " point");
            point.transform.SetParent(owner.transform, false);
            point.transform.localPosition = localPosition;
            return Add<NavGraphPoint>(point, ("_radius", radius), ("_obstacle", obstacle));
        }

        public static LevelObject Object(GameObject gameObject, string currentState, params LevelObjectState[] states) =>
            Add<LevelObject>(gameObject, ("_currentStateName", currentState), ("_states", states.ToList()));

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
            Type type = typeof(Belmera.Game.LevelObject.Components.Work.WorkComponentState).GetNestedType("ResourcesForWorker", System.Reflection.BindingFlags.NonPublic);
            System.Collections.IList forWorkers = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            object forWorker = UnityHost.New(type);
            UnityHost.SetField(forWorker, "_resourceValues", values.ToList());
            forWorkers.Add(forWorker);
            return forWorkers;
        }

        public static TagCollection Tags(params string[] tags) => Data<TagCollection>(("_tags", tags.ToList()));

        // The colonists' camp, with the waypoint tagged Base below it that they come home to.
        public static GameObject Camp(Vector2 position)
        {
            GameObject camp = Inactive("Camp", position);
            UnityHost.SetField(camp, "m_Tag", "ColonialCamp");
            UnityHost.SetField(Point(camp, new Vector2(0, -2), 0.5f).gameObject, "m_Tag", "Base");
            camp.SetActive(true);
            return camp;
        }

        // An inactive building tagged with its name, clicked to queue its one task, worked by one colonist at a point below it; once
        // the task is done the building goes from Idle to Worked or back, where the task can be worked again.
        public static LevelObject Building(string name, Vector2 position, Task task, float workTime, params ResourceValue[] forWorker)
        {
            GameObject gameObject = Inactive(name, position);
            TaskTrigger done = Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, TriggerWithLevelObjectType.TriggerOwner, ("_possibleTasks", new List<Task> { task }));
            string[] states = { "Idle", "Worked" };
            LevelObject building = Object(gameObject, "Idle", states.Select(state => State(state, new List<Task> { task },
                Transition(done, To(state == "Idle" ? "Worked" : "Idle")))).ToArray());
            Add<LevelObject>(gameObject, ("_tagCollection", Tags(name)));
            gameObject.AddComponent<BoxCollider2D>();
            Point(gameObject, new Vector2(0, -1.5f), 0.5f);
            Add<ContextMenuObject>(gameObject, ("countTask", 2));
            Add<WorkComponent>(gameObject, ("_componentStates", states.Select(state => ComponentState<WorkComponentState>(WorkStateType.WorkStartsWithOneWorker,
                new[] { state }, ("_workTime", workTime), ("_resourceValuesForWorkers", ForWorkers(forWorker)))).ToList()));
            return building;
        }

        // An inactive colonist: idle, running to and working at a task, then idle again or, given a home waypoint's tag, running home first.
        public static LevelObject Colonist(string name, Vector2 position, WorkerResource resource, string homeTag = null)
        {
            GameObject gameObject = Inactive(name, position);
            WorkerComponentTrigger worker(WorkerComponentEventType eventType) => Trigger<WorkerComponentTrigger>(eventType, TriggerWithLevelObjectType.TriggerOwner);
            LevelObject colonist = Object(gameObject, "Idle",
                State("Idle", Transition(worker(WorkerComponentEventType.TaskRecieved), To("Run_To_Task"))),
                State("Run_To_Task", Transition(worker(WorkerComponentEventType.TaskComplete), To(homeTag == null ? "Idle" : "Run_To_Base")),
                    Transition(worker(WorkerComponentEventType.TaskCancelled), To("Idle"))),
                State("Run_To_Base", Transition(Trigger<RunnerComponentTrigger>(RunnerComponentEventType.CompleteRunning, TriggerWithLevelObjectType.TriggerOwner), To("Idle"))));
            Add<LevelObject>(gameObject, ("_tagCollection", Tags("Colonist")));
            gameObject.AddComponent<CircleCollider2D>().radius = 0.2f;
            Add<RunnerComponent>(gameObject, ("_speedParameters", new List<RunnerComponentStateSpeedParameter> { Data<RunnerComponentStateSpeedParameter>(("_speed", 4f)) }),
                ("_componentStates", new List<RunnerComponentState>
                {
                    ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Idle" }),
                    ComponentState<RunnerComponentState>(RunnerStateType.Task, new[] { "Run_To_Task" }),
                    ComponentState<RunnerComponentState>(RunnerStateType.TaggedWaypoint, new[] { "Run_To_Base" }, ("_targetWaypointTag", homeTag))
                }));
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
            Briefing briefing = Add<Briefing>(window, ("_window", panel.gameObject), ("curveOpen", Linear()), ("curveClose", Linear()),
                ("textNamePanel", Child("LevelTitle", panel).AddComponent<TMPro.TextMeshProUGUI>()), ("textNamePanelShad", Child("LevelTitleShadow", panel).AddComponent<TMPro.TextMeshProUGUI>()));
            Button("BriefingGo", panel, briefing.Close);
        }

        public static TTrigger Trigger<TTrigger>(object eventType, TriggerWithLevelObjectType targetType, params (string field, object value)[] fields)
            where TTrigger : BaseTrigger, new()
        {
            TTrigger trigger = Asset<TTrigger>(typeof(TTrigger).Name, fields);
            UnityHost.SetField(trigger, "_eventType", eventType);
            UnityHost.SetField(trigger, "_targetType", targetType);
            return trigger;
        }

        // A level's tutorial: its text panels above and below with their buttons, which close it, and two arrows.
        public static T TutorialPanels<T>(Transform canvas) where T : TutorialUI_Base
        {
            GameObject tutorial = Child("Tutorial", canvas);
            Image down = Child("TutorialDown", tutorial.transform).AddComponent<Image>();
            Child("TutorialDownText", down.transform).AddComponent<TextMeshProUGUI>();
            Image up = Child("TutorialUp", tutorial.transform).AddComponent<Image>();
            Child("TutorialUpText", up.transform).AddComponent<TextMeshProUGUI>();
            for (int i = 1; i <= 2; i++)
            {
                GameObject arrow = Child("TutorialArrow" + i, tutorial.transform);
                arrow.AddComponent<Animator>();
                arrow.AddComponent<Arrow>();
            }
            T tutorialUI = tutorial.AddComponent<T>();
            return Add<T>(tutorial, ("panelTextDown", down), ("panelTextUp", up),
                ("buttonPanelTextDown", Button("TutorialDownOk", down.transform, tutorialUI.HideTutorial)),
                ("buttonPanelTextUp", Button("TutorialUpOk", up.transform, tutorialUI.HideTutorial)));
        }
    }
}
