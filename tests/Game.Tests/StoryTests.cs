/*
 * Plays the game's story features through its own UI: the comics reader and its pages, one-time
 * comics that scene switches or resource thresholds trigger, level dialogs, tutorials that limit
 * which objects react, and the timed expedition. Each test starts the game, presses buttons or
 * world objects by name, changes scenes, and polls state with RunUntil under simulated time.
 * Persistent resource counts on the profile serve as switches and records: tests set them to
 * trigger comics or tutorials and read them back to check progress. Helpers such as Shown,
 * Interactable and Clickable look objects up by name, so they see only active objects.
 */
using System.Linq;
using Belmera.Common.Profiles;
using Example;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Comics, dialogs, tutorials and the expedition, reached by the game's own switches.
    public class StoryTests : GameTest
    {
        /// <summary>
        /// An expression-bodied property, so each access reads Instance again and follows the level
        /// of the current scene.
        /// </summary>
        private static Belmera.Game.Level.Level Level => Belmera.Game.Level.Level.Instance;

        /// <summary>
        /// GameObject.Find returns null for missing or inactive objects, so an inactive button
        /// throws NullReferenceException here rather than returning false.
        /// </summary>
        private static bool Interactable(string name) => GameObject.Find(name).GetComponent<Button>().interactable;

        [Fact]
        public void J45_TheComicsReaderPagesThroughAndLeadsOnToTheMap()
        {
            StartGame();
            Click("Play");
            // Play leads to the comics reader first, not straight to the map.
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Comics, 1f));
            UnityHost.RunFor(0.1f);
            Assert.Equal("The governor's letter: the colony needs a new captain.", Text("ComicsText"));
            // On the first page both Back and Exit are disabled.
            Assert.False(Interactable("ComicsBack") || Interactable("ComicsExit"));

            // Skip jumps to the last page, where Next is disabled; Back then steps one page back.
            Click("ComicsSkip");
            Assert.Equal("Raise the colony again, captain, and the sea is yours!", Text("ComicsText"));
            Assert.False(Interactable("ComicsNext"));
            Click("ComicsBack");
            Assert.Equal("Storms have scattered the fleet across the islands.", Text("ComicsText"));
            Click("ComicsExit");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 1f));
        }

        [Fact]
        public void J45_OneTimeComicsShowOnceBeforeTheirLevelAndMapComicsOnceTheirThresholdIsReached()
        {
            StartGame();
            // Switching through the game's SceneSwitcher to Collector1 lands on Comics2 first and
            // sets Comics_Warfare to 100.
            SceneSwitcher(Scenes.Collector1);
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Comics2, 2f));
            Assert.Equal(100, Profile.GetPersistentResourceCount("Comics_Warfare"));
            // The second visit stays on Collector1, so the comic shows only once.
            SwitchTo(Scenes.Collector1);
            UnityHost.RunFor(1f);
            Assert.Equal(Scenes.Collector1, SceneManager.GetActiveScene().name);

            // 1000 allGold is enough to trigger the map comic on the next switch to LevelMap, and
            // only on that one.
            Profile.SavePersistentResourceCount("allGold", 1000);
            SceneSwitcher(Scenes.LevelMap);
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Comics, 2f));
            SwitchTo(Scenes.LevelMap);
            UnityHost.RunFor(1f);
            Assert.Equal(Scenes.LevelMap, SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Inactive objects are not found, so a hidden window counts as not shown.
        /// </summary>
        private static bool Shown(string name) => GameObject.Find(name) != null;

        /// <summary>
        /// When tutorial is true, the options TutorialSwitch is toggled before opening Level2; the
        /// briefing is then dismissed so the dialogs start.
        /// </summary>
        private static void OpenLevel2(bool tutorial)
        {
            StartGame();
            if (tutorial)
            {
                Click("SettingsButton");
                Click("TutorialSwitch");
                Click("CloseOptions");
            }
            SwitchTo(Scenes.Level2);
            Click("BriefingGo");
        }

        [Fact]
        public void J44_DialogsShowOneAfterAnotherWhenTheirConditionsAreMetAndTheLevelGoesOnAfterThem()
        {
            OpenLevel2(false);
            Assert.Equal("Welcome to the bay, captain. The colony needs timber before the rains.", Text("DialogText"));
            // The level stays paused while the dialogs are open and starts only after the third is
            // closed.
            Assert.False(Level.Started);
            Click("DialogNext");
            Assert.Equal("Aye, and the lads are idle. Point them at the woods!", Text("DialogText"));
            Assert.Equal("Dialog_mate", GameObject.Find("DialogImage").GetComponent<Image>().sprite.name);
            Click("DialogNext");
            Assert.Equal("Then see to the sawmill first.", Text("DialogText"));
            Click("DialogNext");
            Assert.False(Shown("DialogWindow"));
            Assert.True(Level.Started);
        }

        /// <summary>
        /// The default of 3 closes all of Level2's dialogs; J46 closes 2 so it can check that the
        /// tutorial appears only after the last one.
        /// </summary>
        private static void CloseDialogs(int count = 3)
        {
            for (int i = 0; i < count; i++)
            {
                Click("DialogNext");
            }
        }

        /// <summary>
        /// An object counts as clickable when its Collider2D is enabled; the tutorial turns
        /// colliders off for objects outside its task.
        /// </summary>
        private static bool Clickable(string name) => GameObject.Find(name).GetComponent<Collider2D>().enabled;

        [Fact]
        public void J46_ATutorialShowsItsPanelAndArrowRestrictsTheObjectsAndHidesWhenItsTaskIsDone()
        {
            OpenLevel2(true);
            CloseDialogs(2);
            Assert.False(Shown("TutorialDown"));
            Click("DialogNext");
            Assert.Equal("Click the sawmill: a colonist will chop wood there.", Text("TutorialDownText"));
            Assert.True(Shown("TutorialArrow1") && !Shown("TutorialArrow2") && Clickable("Sawmill"));
            Assert.False(Clickable("FishingHut") || Clickable("Colonist1"));
            Assert.True(Level.Started);

            ClickOn("Sawmill");
            Assert.True(UnityHost.RunUntil(() => !Shown("TutorialDown"), 10f));
            // Finishing the task leaves 5 of the level's second on-level resource (index 1), and
            // the restrictions are lifted.
            Assert.Equal(5, Level.GetResourceCount(Level.LevelConfig.OnLevelResources[1].Resource));
            Assert.False(Shown("TutorialArrow1"));
            Assert.True(Clickable("FishingHut") && Clickable("Colonist1"));
        }

        [Fact]
        public void J46_TheBattleTutorialPointsAtTheHullAndHoldsTheIncidentsUntilItIsClosed()
        {
            // Setting the tutorial count before the game starts turns tutorials on without the
            // options switch.
            Profile.SavePersistentResourceCount("tutorial", 1);
            StartGame();
            SwitchTo(Scenes.SeaBattle1);
            Click("StartBattle");
            Assert.True(UnityHost.RunUntil(() => Shown("TutorialDown"), 20f));
            Assert.Equal("The enemy has hit the hull! Keep an eye on the hull indicator.", Text("TutorialDownText"));
            // While the battle tutorial shows, enemy generation is stopped and the level is
            // paused.
            Assert.True(Shown("TutorialArrow1") && SeaBattle.GenerationActionToGraph.isStopGeneration && !Level.Started);

            Click("TutorialDownOk");
            Assert.False(Shown("TutorialDown") || Shown("TutorialArrow1") || SeaBattle.GenerationActionToGraph.isStopGeneration);
            Assert.True(Level.Started);
        }

        [Fact]
        public void WithTheTutorialSwitchOffNoTutorialShowsAndEveryObjectStaysClickable()
        {
            OpenLevel2(false);
            CloseDialogs();
            Assert.False(Shown("TutorialDown") || Shown("TutorialArrow1"));
            Assert.True(Clickable("FishingHut") && Level.Started);
        }

        [Fact]
        public void J47_ColonistsCarryTheirFindsHomeToThePanelAndTheTimerEndsTheExpedition()
        {
            StartGame();
            SwitchTo(Scenes.Expedition1);
            Click("BriefingGo");
            // Each of the two trips must send a colonist back to base, spawn exactly one coin
            // there, and raise the gold text to 10 and then 20 (10 + trip * 10).
            for (int trip = 0; trip < 2; trip++)
            {
                ClickOn("Ruins");
                Assert.True(UnityHost.RunUntil(() => Level.LevelObjects.Any(o => o.CurrentStateName == "Run_To_Base"), 10f), "trip " + trip);
                // The coin must not exist yet when the colonist starts running home, only after it
                // arrives.
                Assert.Null(GameObject.Find("Coin(Clone)"));
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("Coin(Clone)") != null, 10f));
                Assert.Single(Object.FindObjectsOfType<Coin>(), coin => coin.name == "Coin(Clone)");
                Assert.True(UnityHost.RunUntil(() => Text("GoldCount") == (10 + trip * 10).ToString(), 2f));
            }

            // The expedition timer ends the level within 40 seconds; both finds are stored in
            // Expedition_1_Collected.
            Assert.True(UnityHost.RunUntil(() => Window.CurrentWindow != null, 40f));
            Assert.Equal("WinMenu", Window.CurrentWindow.name);
            Assert.Equal(2, Profile.GetPersistentResourceCount("Expedition_1_Collected"));
            Click("WinToMap");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 2f));
        }

        [Fact]
        public void J40_J47_TheExpeditionsWinMenuShowsItsTitleAndRestartsIt()
        {
            StartGame();
            SwitchTo(Scenes.Expedition1);
            Click("BriefingGo");
            // The win menu appears when the timer runs out even if nothing was collected.
            Assert.True(UnityHost.RunUntil(() => Window.CurrentWindow?.name == "WinMenu", 40f));
            Assert.Equal("Expedition 1", Text("WinTitle"));
            Click("WinRestart");
            Assert.True(UnityHost.RunUntil(() => Window.CurrentWindow?.name == "Briefing", 2f));
            Click("BriefingGo");
            ClickOn("Ruins");
            // Gold counts from zero again after the restart, so the first find shows 10.
            Assert.True(UnityHost.RunUntil(() => Text("GoldCount") == "10", 10f));
        }

        /// <summary>
        /// The full name is needed because inside this class the simple name SceneSwitcher refers
        /// to this method.
        /// </summary>
        private static void SceneSwitcher(string sceneName) => Belmera.Common.SceneManagement.SceneSwitcher.Instance.SwitchScene(sceneName);
    }
}
