/*
 * Builds the expedition scene from code in one pass. It first makes the resources, the Search task
 * and its trigger, and the level config, then the level, camp, road, ruins and colonists, and last
 * the canvas with the gold indicator, timer, win menu and briefing. The finds trigger is a single
 * instance, so the same third Search completion serves as win condition, goal and end of level.
 * The coin and win particle templates are created under an inactive Prefabs object.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Expedition;
using Level;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.LevelScene;
using static Example.Scenes;

namespace Example
{
    // The map's expedition: two colonists search the ruins up the road and carry the gold home to the camp, where it flies to the
    // panel; three finds end the expedition, or else its timer does, and the win menu keeps the finds for the map.
    public static class ExpeditionScene
    {
        public static void Populate()
        {
            Resource gold = Resource("Gold");
            WorkerResource colonist = Worker("Colonist");
            Task search = Task("Search", Cost(colonist, 1));
            // Built before the config because the config holds this one instance in three fields.
            TaskTrigger finds = Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, TriggerWithLevelObjectType.Any,
                ("_possibleTasks", new List<Task> { search }), ("_neededCount", 3));
            PiratesLevelConfig config = Asset<PiratesLevelConfig>("Expedition_1", ("_levelPrefixKey", "UI_map_expedition"), ("_levelNum", "1"),
                ("_threeStarsTime", 20f), ("_twoStarsTime", 30f), ("_oneStarTime", 40f),
                ("_onLevelResources", new List<LimitedResourceValue> { Limited(gold, 0, 1000), Limited(colonist, 0, 1000) }),
                ("_winConditions", new List<LevelGoal> { Data<LevelGoal>(("_trigger", finds)) }), ("_levelGoalTrigger", finds), ("_levelEndTrigger", finds),
                ("winExpeditionResource", Resource("Expedition_1_Collected", true)));
            CreateLevel(config);
            Camp(new Vector2(-6, 0));
            // A single straight road: point 0 at (-6, -2) under the camp and point 1 at (6, -2)
            // near the ruins at x = 5, joined by the one edge (0, 1).
            CreateGraph(new[] { new Vector2(-6, -2), new Vector2(6, -2) }, (0, 1));
            Add<ContextMenu.ContextMenu>(new GameObject("ContextMenu"), ("baseTag", "Base"), ("countTaskNotPath", 0));
            Transform prefabs = Inactive("Prefabs", Vector2.zero).transform;
            GameObject coin = Child("Coin", prefabs);
            Child("CoinSprite", coin.transform).AddComponent<SpriteRenderer>();
            // The Coin component is added and configured inside the call, so FlyResource receives
            // a finished template.
            FlyResource flyResource = Add<FlyResource>(new GameObject("FlyResource"), ("coinPrefab", Add<Coin>(coin, ("curveScale", Linear()), ("curveMove", Linear()))),
                ("moveTime", 0.5f), ("getRadiusTime", 0.2f));
            // The ruins stand at (5, -0.5), are worked with Search for 2 seconds, and take
            // Value(gold, 10) as their worker value.
            LevelObject ruins = Building("Ruins", new Vector2(5, -0.5f), search, 2f, Value(gold, 10));
            GameObject bar = Child("RuinsBar", ruins.transform);
            // The bar's own image is hidden; only the RuinsFill child image is handed over as the
            // filling.
            bar.AddComponent<Image>().enabled = false;
            Add<WorkProgreeBarFilling>(bar, ("isExpedition", true), ("filling", Child("RuinsFill", bar.transform).AddComponent<Image>()), ("flyResource", flyResource));
            // Activated only after the bar is attached, so the ruins wake with all their
            // components in place.
            ruins.gameObject.SetActive(true);
            // One trigger for any object that completes a run, shared by both colonists.
            RunnerComponentTrigger cameHome = Trigger<RunnerComponentTrigger>(RunnerComponentEventType.CompleteRunning, TriggerWithLevelObjectType.Any);
            for (int i = 1; i <= 2; i++)
            {
                // i = 1 and 2 give Colonist1 at (-6, -2) and Colonist2 at (-5, -2), on the road
                // beside the camp. Base is the same tag the context menu takes as baseTag.
                LevelObject expeditionColonist = Colonist("Colonist" + i, new Vector2(-7 + i, -2), colonist, "Base");
                Add<ColonistExpeditionSaveResource>(expeditionColonist.gameObject, ("triggerCompleteRun", cameHome));
                expeditionColonist.gameObject.SetActive(true);
            }
            GameObject particles = Child("WinParticles", prefabs);
            particles.AddComponent<ParticleSystem>();
            Add<ParticalWin>(new GameObject("ParticalWin"), ("partical", particles.GetComponent<ParticleSystem>()));

            // The canvas is created after the world objects; CreateWinMenu and CreateBriefing then
            // add to it.
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            GameObject indicator = Child("GoldIndicator", canvas);
            Add<ResourceIndicatorExpedition>(indicator, ("resource", gold), ("curve", Linear()), ("imageIcon", Child("GoldIcon", indicator.transform).AddComponent<Image>()),
                ("textCountResource", Text("GoldCount", indicator.transform)));
            Image time = Child("ExpeditionTime", canvas).AddComponent<Image>();
            Add<TimeExpedition>(time.gameObject, ("progressBar", time));
            CreateWinMenu(canvas, gold);
            CreateBriefing(canvas);
        }

        // The win menu: the gold earned, added to the player's gold and the gold achievement; its button leads back to the map.
        private static void CreateWinMenu(Transform canvas, Resource gold)
        {
            GameObject menu = Child("WinMenu", canvas);
            Transform panel = Child("WinMenuPanel", menu.transform).transform;
            // The restart button is given an empty click handler here.
            Add<WinMenuExpedition>(menu, ("_window", panel.gameObject), ("curveOpen", Linear()), ("curveClose", Linear()),
                ("textNamePanel", Text("WinTitle", panel)), ("textNamePanelShad", Text("WinTitleShadow", panel)),
                ("textCountGold", Text("WinGold", panel)), ("resourceGold", gold), ("allGold", Resource("allGold", true)),
                ("achievesGold", Resource("achievesGold", true)), ("buttonRestart", Button("WinRestart", panel, () => { })));
            // The same exit-panel pattern as the comics scene: a second Add on the same object
            // passes the ExitToMapPanel child as _window.
            ExitToScenePanel exit = Add<ExitToScenePanel>(Child("ExitToMap", canvas), ("sceneLoading", Scene(Scenes.LevelMap)), ("curveOpen", Linear()),
                ("curveClose", Linear()));
            Add<ExitToScenePanel>(exit.gameObject, ("_window", Child("ExitToMapPanel", exit.transform)));
            // WinToMap sits in the win panel and calls the exit panel's LoadingScene.
            Button("WinToMap", panel, exit.LoadingScene);
        }
    }
}
