using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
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

        public static TTrigger Trigger<TTrigger>(object eventType, TriggerWithLevelObjectType targetType, params (string field, object value)[] fields)
            where TTrigger : BaseTrigger, new()
        {
            TTrigger trigger = Asset<TTrigger>(typeof(TTrigger).Name, fields);
            UnityHost.SetField(trigger, "_eventType", eventType);
            UnityHost.SetField(trigger, "_targetType", targetType);
            return trigger;
        }
    }
}
