/*
 * Builds the second level's scene in one pass. Populate first makes the resource, task and trigger
 * assets and packs them into the config handed to CreateLevel. It then places the world objects:
 * background, camp, road, buildings and colonists. Last comes the canvas UI and the achievement
 * objects. Some later steps look objects up by name, so the order of creation matters.
 */
using System.Collections.Generic;
using System.Linq;
using Achieves;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using ContextMenu;
using Level;
using Level.Dialogs;
using Level.Tutorial;
using MoveCamera;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.LevelScene;
using static Example.Scenes;

namespace Example
{
    // The map's second level: two colonists, a sawmill and a fishing hut on a road, the briefing, a talk of three dialogs (the
    // governor at the start, his mate's and his own reply queued behind him), then the tutorial that leaves only the sawmill
    // clickable until its task is done; a chop and a catch win it; the market, pause and win menu of the level's HUD; also the collector
    // levels' unlock and an achievement that pops up when the plantation's tasks done in the first level reach its goal.
    public static class Level2Scene
    {
        public static void Populate()
        {
            Resource gold = Resource("Gold");
            Resource wood = Resource("Wood");
            WorkerResource colonist = Worker("Colonist");
            // Fires when dialog 0 is shown; the second and third dialogs both wait on it, while
            // the first dialog has no trigger.
            DialogTrigger firstShown = Asset<DialogTrigger>("FirstDialogShown", ("_eventType", DialogEventType.Show), ("_dialogIndex", 0));
            Task chop = Task("Chop", "Task_chop", Cost(gold, 5), Cost(colonist, 1));
            Task fish = Task("Fish", "Task_fish", Cost(colonist, 1));
            // This one trigger object is reused in the config as win condition, goal trigger and
            // end trigger, so reaching its count of 2 drives all three.
            TaskTrigger goal = Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, TriggerWithLevelObjectType.Any, ("_possibleTasks", new List<Task> { chop, fish }),
                ("_neededCount", 2));
            // Star thresholds rise from 60 for three stars to 120 for one. The tutorial waits for
            // the hide of dialog index 2, the third entry of _dialogs (the governor's reply), so
            // it starts only after the whole talk is closed. The allGold and achievesGold names
            // are the ones the map's gold total and gold counter read.
            PiratesLevelConfig config = Asset<PiratesLevelConfig>("Level_2", ("_levelPrefixKey", "UI_level"), ("_levelNum", "2"),
                ("_threeStarsTime", 60f), ("_twoStarsTime", 90f), ("_oneStarTime", 120f), ("gold", Resource("allGold")), ("goldAchieves", Resource("achievesGold")),
                ("_winConditions", new List<LevelGoal> { Data<LevelGoal>(("_trigger", goal), ("goalDescription", "Goal_chop_fish"), ("goalSprite", Sprite("Wood"))) }),
                ("_levelGoalTrigger", goal), ("_levelEndTrigger", goal),
                ("_onLevelResources", new List<LimitedResourceValue> { Limited(gold, 40, 1000), Limited(wood, 0, 6), Limited(colonist, 0, 1000) }),
                ("_dialogs", new List<Dialog> { Dialog("Dialog_governor", null), Dialog("Dialog_mate", firstShown), Dialog("Dialog_governor_reply", firstShown) }),
                ("_tutorials", new List<Level.Tutorial.Tutorial> { Data<Level.Tutorial.Tutorial>(("_trigger", Asset<DialogTrigger>("LastDialogClosed",
                    ("_eventType", DialogEventType.Hide), ("_dialogIndex", 2))), ("positionTextPanel", PositionTextPanel.Down), ("_text", "Tutorial_sawmill"),
                    ("_tagCollection", Tags("Sawmill")), ("positionAnimationArrow", PositionAnimationArrow.Down)) }));
            CreateLevel(config);
            // The collider size is written straight into the serialized m_Size field, giving a 20
            // by 12 area.
            UnityHost.SetField(Add<Background>(new GameObject("Background")).BoxCollider2D, "m_Size", new Vector2(20, 12));
            Camp(new Vector2(-6, 0));
            Add<ToMoveCamera>(Camera.main.gameObject, ("percentScreen", 0.02f), ("speedMove", 4f), ("moveToBaseCurve", Linear()));
            // Three road points at x -6, 0 and 6 on y -2, joined 0–1 and 1–2 into one line; the
            // camp, sawmill and hut sit along it in that order, and Colonist1 starts exactly on
            // point 0.
            CreateGraph(new[] { new Vector2(-6, -2), new Vector2(0, -2), new Vector2(6, -2) }, (0, 1), (1, 2));
            Add<ContextMenu.ContextMenu>(new GameObject("ContextMenu"), ("baseTag", "Base"), ("countTaskNotPath", 0));
            Building("Sawmill", new Vector2(0, -0.5f), chop, 2f, Value(wood, 5)).gameObject.SetActive(true);
            Building("FishingHut", new Vector2(5, -0.5f), fish, 2f, Value(gold, 10)).gameObject.SetActive(true);
            // The names Colonist1 and Colonist2 are looked up again by GameObject.Find further
            // down, so they must stay in step with that list.
            Colonist("Colonist1", new Vector2(-6, -2), colonist).gameObject.SetActive(true);
            Colonist("Colonist2", new Vector2(-5, -2), colonist).gameObject.SetActive(true);

            new GameObject("CollectorUnlock").AddComponent<ResourceUnloced_lvl>();
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            CreateDialogs(canvas);
            TutorialPanels<TutorialUI_lvl_13>(canvas);
            CreateBriefing(canvas);
            // An inactive holder for the templates used by the tooltips, market, goals and panels
            // built below.
            Transform prefabs = Inactive("Prefabs", Vector2.zero).transform;
            CreateTooltips(canvas, prefabs);
            // Gold is passed as its own argument, and wood is the one resource listed for the
            // market, with the Raw kind.
            CreateMarket(canvas, prefabs, gold, (wood, Markert.Markert.Raw));
            CreateGoals(canvas, prefabs);
            CreatePanels(canvas, prefabs, gold);
            // GameObject.Find only returns active objects, so this has to run after both colonists
            // were activated above; a missing name gives null and the GetComponent call then
            // throws.
            Add<TextCountColonist>(Child("ColonistsIdle", canvas), ("listColonist", new[] { "Colonist1", "Colonist2" }.Select(name => GameObject.Find(name).GetComponent<LevelObject>()).ToList()))
                .gameObject.AddComponent<TextMeshProUGUI>();
            GameObject popup = Child("AchievementPopup", canvas);
            Child("AchievementAnimation", popup.transform).AddComponent<Animator>();
            Add<AchievesUnloced>(popup, ("icon", Child("AchievementIcon", popup.transform).AddComponent<Image>()),
                ("textHeading", Text("AchievementHeading", popup.transform)),
                ("textDescription", Text("AchievementDescription", popup.transform)));
            // A count of 1 over the Plantation_tasks resource unlocks Achieve_Enterpriser; these
            // are the same names the map's Enterpriser trophy watches and unlocks.
            Add<BaseAchieves>(new GameObject("EnterpriserAchievement"), ("countToCompleteAchieves", 1),
                ("listResourceAchieves", new List<Resource> { Asset<Resource>("Plantation_tasks") }), ("spriteAchieves", Sprite("EnterpriserTrophy")),
                ("resourceUnlocked", Asset<Resource>("Achieve_Enterpriser")), ("keyLocalizationHeading", "Achieve_Enterpriser"),
                ("keyLocalizationDescription", "Achieve_Enterpriser_desc"));
        }

        /// <summary>
        /// Each dialog's sprite uses the same key as its text, so every dialog key needs a matching
        /// sprite.
        /// </summary>
        private static Dialog Dialog(string text, DialogTrigger trigger) =>
            Data<Dialog>(("_text", text), ("_image", Sprite(text)), ("_trigger", trigger));

        // The dialog window: the speaker's picture, the text and the button that closes it.
        private static void CreateDialogs(Transform canvas)
        {
            GameObject dialogs = Child("Dialogs", canvas);
            GameObject window = Child("DialogWindow", dialogs.transform);
            Text("DialogText", window.transform);
            // The next button gets an empty click handler here and is passed to DialogsUI as
            // hideButton.
            Add<DialogsUI>(dialogs, ("dialogImages", Child("DialogImage", window.transform).AddComponent<Image>()), ("window", window),
                ("hideButton", Button("DialogNext", window.transform, () => { })), ("curveOpenClose", Linear()));
        }
    }
}
